/*
 * Builds a small fixed About dialog in code and fills it with the product name and version taken
 * from static members of the application class. That class is closed over the MBC type arguments.
 * The single OK button serves as both accept and cancel button, so Enter, Escape and a click all
 * close the dialog with OK.
 */
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.MBCWin;

namespace BRASATEC.Forms.MBC
{
    /// <summary>
    /// Shows the product name and version.
    /// </summary>
    public class AboutForm : Form
    {
        public AboutForm()
        {
            // Both reads name the same closed generic type, so the name and version come from the
            // same set of static members.
            string strProduct = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ProductName;
            System.Version version = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.Version;

            this.Text = "About " + strProduct;
            this.ClientSize = new Size(320, 110);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            Label lblProduct = new Label { AutoSize = true, Location = new Point(12, 12) };
            lblProduct.Text = strProduct + "\nVersion " + version;

            Button btnOK = new Button { Text = "OK", Location = new Point(233, 75), DialogResult = DialogResult.OK };

            this.Controls.AddRange(new Control[] { lblProduct, btnOK });
            this.AcceptButton = btnOK;
            // Making OK the cancel button as well means Escape also returns DialogResult.OK.
            this.CancelButton = btnOK;
        }
    }
}
