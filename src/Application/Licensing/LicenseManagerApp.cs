using System.IO;
using System.Windows.Forms;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// Shows the licence state and takes a registration response; the application hands it the
    /// licence, its file and the product ID when it starts.
    /// </summary>
    public static class LicenseManagerApp
    {
        public static ILicenseInfo License { get; private set; }

        public static string LicenseFileName { get; private set; }

        public static string ProductID { get; private set; }

        public static void Initialize(ILicenseInfo license, string strLicenseFile, string strProductID)
        {
            License = license;
            LicenseFileName = strLicenseFile;
            ProductID = strProductID;
        }

        public static void DisplayLicenseManagerForm(IWin32Window owner)
        {
            using (LicenseManagerForm dlg = new LicenseManagerForm())
            {
                dlg.ShowDialog(owner);
            }
        }

        /// <summary>
        /// Saves a response that licenses the product as the licence file and reads the licence
        /// again; any other response is refused and nothing changes.
        /// </summary>
        public static bool Register(RegistrationRequestResponse response)
        {
            if (!LicenseFile.IsLicensed(response, ProductID))
            {
                return false;
            }

            File.WriteAllText(LicenseFileName, response.ToXmlString());
            License.Load(LicenseFileName, ProductID);
            return true;
        }
    }
}
