namespace BRASATEC.Application
{
    /// <summary>
    /// What the program does at startup. The first member is the default of a first run, when
    /// there is no last project to load.
    /// </summary>
    public enum StartupOption
    {
        ShowWizard,
        LoadLastUsed
    }
}
