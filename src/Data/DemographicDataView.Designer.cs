namespace BRASATEC.Data
{
    partial class DemographicDataView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuActions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuActionBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.menuActionEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.browserDemographicFile = new BRASATEC.Forms.Controls.FileBrowser();
            this.lblDescription = new BRASATEC.Forms.Controls.AutoWrapLabel();
            this.menuActionOpenExcel = new System.Windows.Forms.ToolStripMenuItem();
            this.menuActions.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuActions
            // 
            this.menuActions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuActionBrowse,
            this.menuActionEdit,
            this.menuActionOpenExcel});
            this.menuActions.Name = "menuActions";
            this.menuActions.Size = new System.Drawing.Size(257, 92);
            // 
            // menuActionBrowse
            // 
            this.menuActionBrowse.Name = "menuActionBrowse";
            this.menuActionBrowse.Size = new System.Drawing.Size(256, 22);
            this.menuActionBrowse.Text = "&Browse...";
            this.menuActionBrowse.Click += new System.EventHandler(this.menuActionBrowse_Click);
            // 
            // menuActionEdit
            // 
            this.menuActionEdit.Name = "menuActionEdit";
            this.menuActionEdit.Size = new System.Drawing.Size(256, 22);
            this.menuActionEdit.Text = "View/Edit...";
            this.menuActionEdit.Click += new System.EventHandler(this.menuActionEdit_Click);
            // 
            // browserDemographicFile
            // 
            this.browserDemographicFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserDemographicFile.BrowseButtonText = "Browse...";
            this.browserDemographicFile.BrowseDialogTitle = "";
            this.browserDemographicFile.ContextMenuStrip = this.menuActions;
            this.browserDemographicFile.DefaultFolder = "";
            this.browserDemographicFile.ErrorColor = System.Drawing.Color.Red;
            this.browserDemographicFile.FileFilter = "";
            this.browserDemographicFile.FileMustExist = true;
            this.browserDemographicFile.FileName = "";
            this.browserDemographicFile.FileNotFoundText = "The file does not exist.";
            this.browserDemographicFile.InvalidCharactersText = "The filename has invalid characters.";
            this.browserDemographicFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDemographicFile.Location = new System.Drawing.Point(0, 29);
            this.browserDemographicFile.Name = "browserDemographicFile";
            this.browserDemographicFile.ShowContextMenuSplit = true;
            this.browserDemographicFile.Size = new System.Drawing.Size(500, 20);
            this.browserDemographicFile.TabIndex = 1;
            this.browserDemographicFile.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserDemographicFile.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browserDemographicFile_FileNameChanged);
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(0, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(500, 26);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "Demographic data files can be used for respondent filtering or covariate estimation.  The file should be in CSV format, with respondent number in the first column.  A row of labels is allowed.";
            this.lblDescription.SizeChanged += new System.EventHandler(this.lblDescription_SizeChanged);
            // 
            // menuActionOpenExcel
            // 
            this.menuActionOpenExcel.Name = "menuActionOpenExcel";
            this.menuActionOpenExcel.Size = new System.Drawing.Size(256, 22);
            this.menuActionOpenExcel.Text = "&Open in default spreadsheet editor";
            this.menuActionOpenExcel.Click += new System.EventHandler(this.menuActionOpenExcel_Click);
            // 
            // DemographicDataView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.browserDemographicFile);
            this.Name = "DemographicDataView";
            this.Size = new System.Drawing.Size(500, 50);
            this.menuActions.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private BRASATEC.Forms.Controls.AutoWrapLabel lblDescription;
        private BRASATEC.Forms.Controls.FileBrowser browserDemographicFile;
        private System.Windows.Forms.ContextMenuStrip menuActions;
        private System.Windows.Forms.ToolStripMenuItem menuActionBrowse;
        private System.Windows.Forms.ToolStripMenuItem menuActionEdit;
        private System.Windows.Forms.ToolStripMenuItem menuActionOpenExcel;
    }
}
