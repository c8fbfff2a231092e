namespace BRASATEC.Application
{
    /// <summary>
    /// A product's name, licence product ID and the addresses its Help menu opens.
    /// </summary>
    public interface IAppInfo
    {
        string ProductName { get; }

        /// <summary>
        /// The product ID a licence subscription must carry.
        /// </summary>
        string ProductID { get; }

        string WebsiteAddress { get; }
        string ManualAddress { get; }

        /// <summary>
        /// The online help address; {0} is replaced by the topic.
        /// </summary>
        string HelpTopicAddress { get; }

        string VersionHistoryAddress { get; }
        string AcademicUseAddress { get; }
        string SupportEmail { get; }
    }
}
