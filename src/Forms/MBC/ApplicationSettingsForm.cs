using System;
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Forms.Controls;
using BRASATEC.MBCWin;

namespace BRASATEC.Forms.MBC
{
    /// <summary>
    /// Edits the application settings: the CSV number format, the start-up option, the project
    /// folder, the update check, the data editor font and the optional HB files. OK saves them,
    /// Cancel leaves them as they were.
    /// </summary>
    public class ApplicationSettingsForm : Form
    {
        private readonly IMBCSettings oSettings = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings;

        private CSVCulturePicker pickerCulture;
        private CheckBox chkLoadLastUsed;
        private CheckBox chkCheckForUpdates;
        private TextBox txtProjectFolder;
        private Label lblFont;
        private FlowLayoutPanel panelFiles;

        /// <summary>
        /// The chosen data editor font; this form owns it.
        /// </summary>
        private Font fntDataEditor;

        public ApplicationSettingsForm()
        {
            this.Text = "Preferences";
            this.ClientSize = new Size(440, 340);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            Label lblCulture = new Label { Text = "Number format of CSV data files:", AutoSize = true, Location = new Point(12, 12) };
            this.pickerCulture = new CSVCulturePicker { Name = "pickerCulture", Location = new Point(12, 30), Size = new Size(416, 60) };
            this.pickerCulture.CurrentCulture = this.oSettings.CurrentCulture;

            this.chkLoadLastUsed = new CheckBox { Name = "chkLoadLastUsed", Text = "At start, open the last project (otherwise show the project wizard)", AutoSize = true, Location = new Point(12, 98) };
            this.chkLoadLastUsed.Checked = this.oSettings.StartupOption == StartupOption.LoadLastUsed;

            this.chkCheckForUpdates = new CheckBox { Name = "chkCheckForUpdates", Text = "At start, check for a newer version", AutoSize = true, Location = new Point(12, 122) };
            this.chkCheckForUpdates.Checked = this.oSettings.UpdateCheckOption == WebUpdateCheckOptions.AtStartup;

            Label lblFolder = new Label { Text = "Project folder:", AutoSize = true, Location = new Point(12, 155) };
            this.txtProjectFolder = new TextBox { Name = "txtProjectFolder", Text = this.oSettings.ProjectFolder, Location = new Point(12, 173), Size = new Size(330, 20) };
            Button btnBrowse = new Button { Text = "Browse...", Location = new Point(353, 171) };
            btnBrowse.Click += new EventHandler(this.btnBrowse_Click);

            this.fntDataEditor = this.oSettings.DataEditorFont;
            Label lblFontCaption = new Label { Text = "Data editor font:", AutoSize = true, Location = new Point(12, 208) };
            this.lblFont = new Label { AutoSize = true, Location = new Point(110, 208) };
            this.ShowFont();
            Button btnFont = new Button { Text = "Change...", Location = new Point(353, 203) };
            btnFont.Click += new EventHandler(this.btnFont_Click);

            GroupBox grpFiles = new GroupBox { Text = "Optional HB output files", Location = new Point(12, 238), Size = new Size(416, 50) };
            this.panelFiles = new FlowLayoutPanel { Name = "panelFiles", Dock = DockStyle.Fill };
            IOptionalFiles files = (IOptionalFiles)this.oSettings;
            foreach (string strFile in files.Files)
            {
                this.panelFiles.Controls.Add(new CheckBox { Text = strFile, AutoSize = true, Checked = files.GetFileOption(strFile) });
            }
            grpFiles.Controls.Add(this.panelFiles);

            Button btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(272, 305) };
            btnOK.Click += new EventHandler(this.btnOK_Click);
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(353, 305), DialogResult = DialogResult.Cancel };

            this.Controls.AddRange(new Control[] { lblCulture, this.pickerCulture, this.chkLoadLastUsed, this.chkCheckForUpdates, lblFolder, this.txtProjectFolder, btnBrowse, lblFontCaption, this.lblFont, btnFont, grpFiles, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        private void ShowFont()
        {
            this.lblFont.Text = string.Format("{0}, {1} pt", this.fntDataEditor.Name, this.fntDataEditor.SizeInPoints);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = this.txtProjectFolder.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtProjectFolder.Text = dlg.SelectedPath;
                }
            }
        }

        private void btnFont_Click(object sender, EventArgs e)
        {
            using (FontDialog dlg = new FontDialog { Font = this.fntDataEditor })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.fntDataEditor = dlg.Font;
                    this.ShowFont();
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // No culture is selected when the current one is not a specific culture; it stays.
            if (this.pickerCulture.CurrentCulture != null)
            {
                this.oSettings.CurrentCulture = this.pickerCulture.CurrentCulture;
            }

            this.oSettings.StartupOption = this.chkLoadLastUsed.Checked ? StartupOption.LoadLastUsed : StartupOption.ShowWizard;
            this.oSettings.UpdateCheckOption = this.chkCheckForUpdates.Checked ? WebUpdateCheckOptions.AtStartup : WebUpdateCheckOptions.Never;
            this.oSettings.ProjectFolder = this.txtProjectFolder.Text;
            this.oSettings.DataEditorFont = this.fntDataEditor;

            IOptionalFiles files = (IOptionalFiles)this.oSettings;
            foreach (CheckBox chk in this.panelFiles.Controls)
            {
                files.SetFileOption(chk.Text, chk.Checked);
            }

            this.oSettings.Save();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.fntDataEditor.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
