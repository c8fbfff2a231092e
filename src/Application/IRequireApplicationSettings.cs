namespace BRASATEC.Application
{
    /// <summary>
    /// An object that is given the application settings.
    /// </summary>
    public interface IRequireApplicationSettings
    {
        IApplicationSettings ApplicationSettings { get; set; }
    }
}
