/*
 * Shows the current licence's type, respondent limit and licence file in a fixed dialog, and lets
 * the user register by hand. The constructor lays out the controls and fills the label through
 * ShowState. The Register button runs ManualRegistrationForm, passes its response to
 * LicenseManagerApp.Register, reports the result and calls ShowState again, so the label shows any
 * newly accepted licence.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// Shows the licence type, its respondent limit and the licence file, and registers by hand.
    /// </summary>
    public class LicenseManagerForm : Form
    {
        private Label lblState;

        public LicenseManagerForm()
        {
            this.Text = "License Information";
            this.ClientSize = new Size(460, 100);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;

            this.lblState = new Label { Location = new Point(12, 12), Size = new Size(436, 50) };

            Button btnRegister = new Button { Text = "Register...", Location = new Point(12, 65), Size = new Size(100, 23) };
            btnRegister.Click += new EventHandler(this.btnRegister_Click);

            Button btnClose = new Button { Text = "Close", Location = new Point(373, 65), DialogResult = DialogResult.OK };

            this.Controls.AddRange(new Control[] { this.lblState, btnRegister, btnClose });
            // The Close button carries DialogResult.OK, so clicking it, pressing Enter or pressing
            // Escape all close the modal dialog.
            this.AcceptButton = btnClose;
            this.CancelButton = btnClose;

            // Runs after the label is created, so the dialog opens already filled.
            this.ShowState();
        }

        private void ShowState()
        {
            ILicenseInfo license = LicenseManagerApp.License;
            // A limit of int.MaxValue reads as no limit; a limit of 50 would show "at most 50".
            int iMax = license.GetLimit("MaxRespondents");

            // A missing licence file gets " (none)" appended after its name.
            this.lblState.Text = string.Format(
                "License: {0}\nRespondents: {1}\nLicense file: {2}{3}",
                license.LicenseType,
                iMax == int.MaxValue ? "no limit" : "at most " + iMax,
                LicenseManagerApp.LicenseFileName,
                File.Exists(LicenseManagerApp.LicenseFileName) ? string.Empty : " (none)");
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            using (ManualRegistrationForm dlg = new ManualRegistrationForm())
            {
                // Cancelling leaves the licence untouched, so the refresh at the end is skipped.
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                RegistrationRequestResponse response = dlg.Response;
                if (LicenseManagerApp.Register(response))
                {
                    MessageBox.Show(this, "The registration was accepted.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // A response that reported success but was not registered is shown as refused;
                    // otherwise the response's own failure text is shown.
                    MessageBox.Show(this, response.Success ? "The registration response was refused: it carries no valid signed licence for this product." : response.FailureResponse, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            this.ShowState();
        }
    }
}
