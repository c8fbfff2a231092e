using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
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
        where TSettings : TIface, IPersistentSettings, IUpdateCheckSettings, new()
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
        /// The program's version: that of the assembly holding the main window.
        /// </summary>
        public static Version Version
        {
            get { return typeof(TForm).Assembly.GetName().Version; }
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
            LicenseManagerApp.Initialize(license, LicenseFileName, oAppInfo.ProductID);
        }

        #region Help

        public static void ShowHelpTopic(Form owner, string strTopic)
        {
            OpenAddress(owner, string.Format(oAppInfo.HelpTopicAddress, strTopic));
        }

        public static void ShowManual()
        {
            OpenAddress(null, oAppInfo.ManualAddress);
        }

        public static void ShowWebsite()
        {
            OpenAddress(null, oAppInfo.WebsiteAddress);
        }

        public static void EmailSupport()
        {
            OpenAddress(null, "mailto:" + oAppInfo.SupportEmail);
        }

        public static void ShowVersionHistory()
        {
            OpenAddress(null, oAppInfo.VersionHistoryAddress);
        }

        public static void ShowAcademicUseRestriction()
        {
            OpenAddress(null, oAppInfo.AcademicUseAddress);
        }

        /// <summary>
        /// Opens the address with the system's handler; when there is none, tells the address.
        /// </summary>
        public static void OpenAddress(IWin32Window owner, string strAddress)
        {
            try
            {
                Process.Start(strAddress);
            }
            catch (Win32Exception ex)
            {
                MessageBox.Show(owner, string.Format("{0} could not be opened ({1}). Please open it yourself.", strAddress, ex.Message), ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        public static void ShowLicenseManager()
        {
            new TLicMgr().DisplayManager();
        }

        /// <summary>
        /// Tells whether a newer version is available. At start (not asked by the user) it runs
        /// only when the settings say so, and speaks only of a newer version.
        /// </summary>
        public static void CheckForUpdates(bool bUserRequested)
        {
            if (!bUserRequested && oSettings.UpdateCheckOption != WebUpdateCheckOptions.AtStartup)
            {
                return;
            }

            string strAnswer = GetUpdateAnswer(bUserRequested);
            if (strAnswer != null)
            {
                MessageBox.Show(strAnswer, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Asks the update service for the newest version (a GET that answers the version number)
        /// and returns what the check tells; null at start when this version is current or the
        /// service could not be reached.
        /// </summary>
        public static string GetUpdateAnswer(bool bUserRequested)
        {
            Version newest;
            try
            {
                using (WebClient client = new WebClient())
                {
                    newest = new Version(client.DownloadString(oSettings.UpdateServiceAddress).Trim());
                }
            }
            catch (Exception ex)
            {
                return bUserRequested ? string.Format("The update service at {0} could not be reached: {1}", oSettings.UpdateServiceAddress, ex.Message) : null;
            }

            if (newest > Version)
            {
                return string.Format("A newer version of {0} is available: version {1}. This is version {2}.", ProductName, newest, Version);
            }

            return bUserRequested ? string.Format("This version of {0} ({1}) is current.", ProductName, Version) : null;
        }

        #endregion
    }
}
