/*
 * Supplies the product's fixed identity and contact strings through IAppInfo. Every property
 * returns a constant, so nothing here keeps state or needs its members called in any order.
 */
using BRASATEC.Application;

namespace BRASATEC.MBCWin
{
    /// <summary>
    /// The MBC product's name, licence product ID and addresses (placeholders under .example).
    /// </summary>
    public class MBCAppInfo : IAppInfo
    {
        public string ProductName
        {
            get { return "MBC"; }
        }

        /// <summary>
        /// Kept separate from ProductName even though both return the same text.
        /// </summary>
        public string ProductID
        {
            get { return "MBC"; }
        }

        public string WebsiteAddress
        {
            get { return "https://www.mbc.example/"; }
        }

        public string ManualAddress
        {
            get { return "https://www.mbc.example/manual.pdf"; }
        }

        /// <summary>
        /// This is a composite format string. Its {0} must be filled in, for example with
        /// string.Format, before the address is used.
        /// </summary>
        public string HelpTopicAddress
        {
            get { return "https://www.mbc.example/help/{0}.html"; }
        }

        public string VersionHistoryAddress
        {
            get { return "https://www.mbc.example/versions.html"; }
        }

        public string AcademicUseAddress
        {
            get { return "https://www.mbc.example/academic.html"; }
        }

        public string SupportEmail
        {
            get { return "support@mbc.example"; }
        }
    }
}
