namespace BRASATEC.Application
{
    /// <summary>
    /// The severity of an error query entry.
    /// </summary>
    public enum ErrorQueryType
    {
        Information,
        Warning,
        Error
    }
}
