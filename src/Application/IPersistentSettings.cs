namespace BRASATEC.Application
{
    /// <summary>
    /// Settings that are read from and written to the settings file.
    /// </summary>
    public interface IPersistentSettings
    {
        bool Load();
        bool Save();
    }
}
