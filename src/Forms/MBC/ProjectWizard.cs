using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Application;

namespace BRASATEC.Forms.MBC
{
    /// <summary>
    /// Picks a data file (and an optional demographics file) for a new project, or an existing
    /// or recent project to open, and the start-up option.
    /// </summary>
    public class ProjectWizard : Form
    {
        public enum OpenTypes
        {
            New,
            Open
        }

        private readonly RadioButton rbNew = new RadioButton { Text = "Create a new project from a data file", AutoSize = true };
        private readonly RadioButton rbOpen = new RadioButton { Text = "Open an existing project", AutoSize = true };
        private readonly TextBox txtDataFile = new TextBox();
        private readonly TextBox txtDemographicsFile = new TextBox();
        private readonly TextBox txtProject = new TextBox();
        private readonly ListBox lstRecent = new ListBox();
        private readonly CheckBox chkShowWizard = new CheckBox { Text = "Show this dialog when the program starts", AutoSize = true };
        private readonly Panel pnlNew = new Panel();
        private readonly Panel pnlOpen = new Panel();

        public ProjectWizard()
        {
            this.Text = "Open Project";
            this.ClientSize = new Size(520, 390);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            this.rbNew.Location = new Point(12, 12);
            this.pnlNew.SetBounds(24, 36, 490, 64);
            AddFileRow(this.pnlNew, 0, "Data file:", this.txtDataFile, "CSV files (*.csv)|*.csv|All files (*.*)|*.*");
            AddFileRow(this.pnlNew, 32, "Demographics file (optional):", this.txtDemographicsFile, "CSV files (*.csv)|*.csv|All files (*.*)|*.*");

            this.rbOpen.Location = new Point(12, 112);
            this.pnlOpen.SetBounds(24, 136, 490, 180);
            AddFileRow(this.pnlOpen, 0, "Project file:", this.txtProject, "MBC Project (*.mbc)|*.mbc|All files (*.*)|*.*");
            this.pnlOpen.Controls.Add(new Label { Text = "Recent projects:", AutoSize = true, Location = new Point(0, 36) });
            this.lstRecent.SetBounds(0, 56, 480, 120);
            this.lstRecent.HorizontalScrollbar = true;
            this.lstRecent.SelectedIndexChanged += (o, e) =>
            {
                if (this.lstRecent.SelectedItem != null)
                {
                    this.txtProject.Text = (string)this.lstRecent.SelectedItem;
                }
            };
            this.lstRecent.DoubleClick += (o, e) => this.Accept();
            this.pnlOpen.Controls.Add(this.lstRecent);

            this.chkShowWizard.Location = new Point(12, 324);

            Button btnHelp = new Button { Text = "Help", Location = new Point(12, 354) };
            btnHelp.Click += (o, e) => this.OnHelpRequested(new HelpEventArgs(Control.MousePosition));
            Button btnOK = new Button { Text = "OK", Location = new Point(352, 354) };
            btnOK.Click += (o, e) => this.Accept();
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(433, 354), DialogResult = DialogResult.Cancel };

            this.rbNew.CheckedChanged += (o, e) => this.UpdateEnabled();
            this.rbNew.Checked = true;
            this.UpdateEnabled();

            this.Controls.AddRange(new Control[] { this.rbNew, this.pnlNew, this.rbOpen, this.pnlOpen, this.chkShowWizard, btnHelp, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        /// <summary>
        /// The folder the file dialogs start in.
        /// </summary>
        public string DefaultFolder { get; set; }

        /// <summary>
        /// The recent projects listed, newest first.
        /// </summary>
        public string[] RecentFiles
        {
            set
            {
                this.lstRecent.Items.Clear();
                this.lstRecent.Items.AddRange(value ?? new string[0]);
            }
        }

        public StartupOption StartupOption
        {
            get { return this.chkShowWizard.Checked ? StartupOption.ShowWizard : StartupOption.LoadLastUsed; }
            set { this.chkShowWizard.Checked = value == StartupOption.ShowWizard; }
        }

        public OpenTypes OpenType
        {
            get { return this.rbNew.Checked ? OpenTypes.New : OpenTypes.Open; }
        }

        public string DataFile
        {
            get { return this.txtDataFile.Text.Trim(); }
        }

        /// <summary>
        /// The demographics file, or an empty string for none.
        /// </summary>
        public string DemographicsFile
        {
            get { return this.txtDemographicsFile.Text.Trim(); }
        }

        public string ProjectToOpen
        {
            get { return this.txtProject.Text.Trim(); }
        }

        private void AddFileRow(Panel pnl, int y, string strLabel, TextBox txt, string strFilter)
        {
            pnl.Controls.Add(new Label { Text = strLabel, AutoSize = true, Location = new Point(0, y + 4) });
            txt.SetBounds(170, y, 230, 22);
            Button btnBrowse = new Button { Text = "Browse...", Location = new Point(405, y - 1) };
            btnBrowse.Click += (o, e) =>
            {
                using (OpenFileDialog dlg = new OpenFileDialog { Filter = strFilter, InitialDirectory = this.DefaultFolder })
                {
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        txt.Text = dlg.FileName;
                    }
                }
            };
            pnl.Controls.Add(txt);
            pnl.Controls.Add(btnBrowse);
        }

        private void UpdateEnabled()
        {
            this.pnlNew.Enabled = this.rbNew.Checked;
            this.pnlOpen.Enabled = !this.rbNew.Checked;
        }

        /// <summary>
        /// Closes with OK once the files named for the chosen type exist.
        /// </summary>
        private void Accept()
        {
            string strMissing = null;
            if (this.OpenType == OpenTypes.New)
            {
                if (!File.Exists(this.DataFile))
                {
                    strMissing = this.DataFile;
                }
                else if (this.DemographicsFile.Length > 0 && !File.Exists(this.DemographicsFile))
                {
                    strMissing = this.DemographicsFile;
                }
            }
            else if (!File.Exists(this.ProjectToOpen))
            {
                strMissing = this.ProjectToOpen;
            }

            if (strMissing != null)
            {
                MessageBox.Show(this, string.Format("The file '{0}' could not be found.", strMissing), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            this.DialogResult = DialogResult.OK;
        }
    }
}
