namespace BRASATEC.Forms
{
    /// <summary>
    /// Whose errors the main status strip shows.
    /// </summary>
    public enum ErrorDisplayStatus
    {
        /// <summary>
        /// The program's own error queries.
        /// </summary>
        BRASATEC
    }
}
