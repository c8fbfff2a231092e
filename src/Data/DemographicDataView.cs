/*
 * Lets the user pick a demographic file and passes the choice to the IDemographicData given in
 * Initialize, which must run before the file name can change. Each file name change updates the
 * data object and is raised again as DemographicFileChanged. It also enables the View/Edit and
 * spreadsheet menu items only while the browser reports a valid file. Editing is handed to
 * subscribers of EditDemographicFile, and the layout keeps the browser just below the wrapping
 * description label.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Forms.Controls;
using BRASATEC.Data.IO;
using System.Diagnostics;
using System.IO;
using BRASATEC.Application;

namespace BRASATEC.Data
{
    public partial class DemographicDataView : UserControl
    {
        public event FileOperationHandler DemographicFileChanged;
        public event FileOperationHandler EditDemographicFile;

        private IDemographicData DemographicData;
        
        public DemographicDataView()
        {
            InitializeComponent();

            // The browser accepts the same extensions that DemographicFile.FileFilter returns, so
            // a file chosen here passes the extension check in QueryErrors.
            browserDemographicFile.FileFilter = CSVFile.FileFilter;
            // With the designer's 26-pixel label at y 0, the browser moves to 29 and the control
            // height becomes 29 + 20 + 1 = 50.
            browserDemographicFile.Top = lblDescription.Bottom + 3;
            this.Height = this.browserDemographicFile.Bottom + 1;
        }

        /// <summary>
        /// The user's description about the usage of demographic data.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return this.lblDescription.Text; }
            set { this.lblDescription.Text = value; }
        }

        public void Initialize(IDemographicData demographics, string defaultfolder)
        {
            this.DemographicData = demographics;
            this.browserDemographicFile.FileName = this.DemographicData.GetDemographicFile();
            this.browserDemographicFile.DefaultFolder = defaultfolder;
            // Both items follow the browser's validity and are refreshed again whenever the file
            // name changes.
            this.menuActionEdit.Enabled = this.browserDemographicFile.IsValid;
            this.menuActionOpenExcel.Enabled = this.browserDemographicFile.IsValid;
        }

        private void browserDemographicFile_FileNameChanged(string strFileName)
        {
            this.DemographicData.SetDemographicFile(strFileName);
            if (DemographicFileChanged != null)
            {
                DemographicFileChanged(strFileName);
            }
            this.menuActionEdit.Enabled = this.browserDemographicFile.IsValid;
            this.menuActionOpenExcel.Enabled = this.browserDemographicFile.IsValid;
        }

        private void menuActionBrowse_Click(object sender, EventArgs e)
        {
            browserDemographicFile.Browse();
        }

        private void menuActionEdit_Click(object sender, EventArgs e)
        {
            string strFile = browserDemographicFile.FileName;
            // Does nothing for an empty or missing file; the view edits nothing itself and leaves
            // that to the subscribers.
            if (strFile.Length > 0 && File.Exists(strFile))
            {
                if (EditDemographicFile != null)
                {
                    EditDemographicFile(strFile);
                }
            }
        }

        private void menuActionOpenExcel_Click(object sender, EventArgs e)
        {
            string strFile = browserDemographicFile.FileName;
            if (strFile.Length > 0 && File.Exists(strFile))
            {
                // Opens the file with whatever application the shell associates with its
                // extension.
                Process.Start(strFile);
            }
        }

        private void lblDescription_SizeChanged(object sender, EventArgs e)
        {
            // Repeats the constructor's layout when the label rewraps, so a taller description
            // pushes the browser down and makes the control taller.
            this.browserDemographicFile.Top = lblDescription.Bottom + 3;
            this.Height = this.browserDemographicFile.Bottom + 1;
        }
    }
}
