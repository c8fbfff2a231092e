namespace BRASATEC.Application
{
    /// <summary>
    /// The settings of the check for a newer version.
    /// </summary>
    public interface IUpdateCheckSettings
    {
        WebUpdateCheckOptions UpdateCheckOption { get; set; }

        /// <summary>
        /// The update service's address; a GET there answers the newest version number.
        /// </summary>
        string UpdateServiceAddress { get; set; }
    }
}
