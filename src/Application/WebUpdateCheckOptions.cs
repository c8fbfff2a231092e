namespace BRASATEC.Application
{
    /// <summary>
    /// When the program looks for a newer version. The first member is the default.
    /// </summary>
    public enum WebUpdateCheckOptions
    {
        Never,
        AtStartup
    }
}
