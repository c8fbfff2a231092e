using System.Windows.Forms;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// Shows the licence manager; no licence manager form exists yet, so it says so.
    /// </summary>
    public static class LicenseManagerApp
    {
        public static void DisplayLicenseManagerForm(IWin32Window owner)
        {
            MessageBox.Show(owner, "The licence manager is not available.", "License Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
