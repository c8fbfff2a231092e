using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Application.Licensing;

namespace BRASATEC.Application
{
    /// <summary>
    /// The program's start and the application-wide state: settings, licence and Help links.
    /// </summary>
    public static class BRASATECApplication<TAppInfo, TLicense, TLicMgr, TIface, TSettings, TForm>
        where TAppInfo : IAppInfo, new()
        where TLicense : ILicenseInfo, new()
        where TLicMgr : ILicenseManager, new()
        where TIface : class, IApplicationSettings
        where TSettings : TIface, IPersistentSettings, new()
        where TForm : Form
    {
        private static readonly TAppInfo oAppInfo = new TAppInfo();

        private static TSettings oSettings;

        /// <summary>
        /// The licence file lies beside the settings file, in the user's application data folder
        /// shared by every version.
        /// </summary>
        public static string LicenseFileName
        {
            get
            {
                return Path.Combine(System.Windows.Forms.Application.UserAppDataPath.Replace(System.Windows.Forms.Application.ProductVersion, string.Empty), "License.xml");
            }
        }

        public static TIface AppSettings
        {
            get { return oSettings; }
        }

        public static TLicense LicenseInfo { get; private set; }

        public static string ProductName
        {
            get { return oAppInfo.ProductName; }
        }

        /// <summary>
        /// Loads the settings and the licence, runs the main window and saves the settings when
        /// it closes. Returns 0, or 1 when the settings could not be saved.
        /// </summary>
        public static int Run(string[] astrArguments, Func<string[], TForm> createForm)
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            Load();

            System.Windows.Forms.Application.Run(createForm(astrArguments));

            return oSettings.Save() ? 0 : 1;
        }

        /// <summary>
        /// Loads the settings and decides the licence; the main window needs both before it shows.
        /// </summary>
        public static void Load()
        {
            TSettings settings = new TSettings();
            settings.Load();
            oSettings = settings;

            TLicense license = new TLicense();
            license.Load(LicenseFileName, oAppInfo.ProductID);
            LicenseInfo = license;
        }

        #region Help

        public static void ShowHelpTopic(Form owner, string strTopic)
        {
            Process.Start(string.Format(oAppInfo.HelpTopicAddress, strTopic));
        }

        public static void ShowManual()
        {
            Process.Start(oAppInfo.ManualAddress);
        }

        public static void ShowWebsite()
        {
            Process.Start(oAppInfo.WebsiteAddress);
        }

        public static void EmailSupport()
        {
            Process.Start("mailto:" + oAppInfo.SupportEmail);
        }

        public static void ShowVersionHistory()
        {
            Process.Start(oAppInfo.VersionHistoryAddress);
        }

        public static void ShowAcademicUseRestriction()
        {
            Process.Start(oAppInfo.AcademicUseAddress);
        }

        public static void ShowLicenseManager()
        {
            new TLicMgr().DisplayManager();
        }

        /// <summary>
        /// No update service is set up yet: the start-up check does nothing, and a check the user
        /// asks for says so.
        /// </summary>
        public static void CheckForUpdates(bool bUserRequested)
        {
            if (bUserRequested)
            {
                MessageBox.Show("Checking for a newer version is not available.", ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        #endregion
    }
}
