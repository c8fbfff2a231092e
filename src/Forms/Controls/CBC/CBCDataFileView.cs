/*
 * A WinForms control for choosing how choice data is laid out on disk: legacy CHO/CHS, a single
 * CSV, or a CSV design file with a separate response file. It also picks those files and, for CSV
 * layouts, sets the response type and the none option, writing each choice straight into the
 * ICBCData passed to Initialize. Checking a format radio button stores the file type, relabels and
 * shows or hides the response browser and option group, shrinks or grows the control and raises
 * HeightChanged. A file browser change stores its path and raises DataFileChanged with both paths.
 * Menu clicks pass an existing file path on to the host through events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BRASATEC.Application;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.Controls.CBC
{
    /// <summary>
    /// Holds no file logic of its own: the host subscribes to its events to edit, summarise or
    /// extract files and to re-lay out around the height changes.
    /// </summary>
    public class CBCDataFileView : UserControl
    {
        /// <summary>
        /// Carries the current format with both paths, so a handler sees the complete pair even
        /// when only one of them changed.
        /// </summary>
        public delegate void DataFileChangedHandler(DataFileTypes enumType, string strDataFile, string strResponseFile);
        /// <summary>
        /// Receives the path from the relevant browser, and only once the click handler has found a
        /// non-empty name and an existing file.
        /// </summary>
        public delegate void FileOperationHandler(string strFile);

        /// <summary>
        /// Occurs when the data file info changes (format + data file + response file)
        /// </summary>
        public event DataFileChangedHandler DataFileChanged;

        /// <summary>
        /// Occurs when editing the data file
        /// </summary>
        public event FileOperationHandler EditDataFile;

        /// <summary>
        /// Occurs when editing the response file
        /// </summary>
        public event FileOperationHandler EditResponseFile;

        /// <summary>
        /// Occurs when showing a summary of the data file
        /// </summary>
        public event FileOperationHandler SummaryDataFile;

        /// <summary>
        /// Occurs when extracting demographics to a comma-separated file
        /// to build up a RespondentSupplement
        /// </summary>
        public event FileOperationHandler ExtractDemographics;

        /// <summary>
        /// Occurs when height of control changes
        /// </summary>
        public event HeightChangedHandler HeightChanged;

        /// <summary>
        /// Null until Initialize runs. The format, file-name and option handlers all read or write
        /// it, so Initialize must come before the user can interact.
        /// </summary>
        private ICBCData DataInfo;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton rdLegacyCho;
        private System.Windows.Forms.RadioButton rdSingleCSV;
        private System.Windows.Forms.RadioButton rdDualCSV;
        private System.Windows.Forms.Label lblLayout;
        private FileBrowser browserDataFile;
        private System.Windows.Forms.Label lblDataFile;
        private System.Windows.Forms.Label lblResponseFile;
        private FileBrowser browserResponseFile;
        private System.Windows.Forms.ContextMenuStrip menuData;
        private System.Windows.Forms.ToolStripMenuItem menuDataBrowse;
        private System.Windows.Forms.ToolStripMenuItem menuDataEdit;
        private System.Windows.Forms.ToolStripMenuItem menuDataSummary;
        private System.Windows.Forms.ContextMenuStrip menuResponse;
        private System.Windows.Forms.ToolStripMenuItem menuResponseBrowse;
        private System.Windows.Forms.ToolStripMenuItem menuResponseEdit;
        private GroupPanel groupDataInfo;
        private System.Windows.Forms.ToolStripMenuItem menuDataExtract;
        private System.Windows.Forms.ComboBox cbNoneOption;
        private System.Windows.Forms.Label lblNoneType;
        private System.Windows.Forms.Label lblResponseType;
        private System.Windows.Forms.ComboBox cbResponseType;

        public CBCDataFileView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Checked and SelectedIndex here fires the matching change handlers when the value
        /// actually changes. That runs the format layout and resize logic and writes the same
        /// values back into the data object.
        /// </summary>
        public void Initialize(ICBCData data)
        {
            DataInfo = data;

            // A file type outside these three cases leaves every radio button unchecked, so no
            // layout handler runs and the control keeps its designer size.
            switch (DataInfo.GetFileType())
            {
                case DataFileTypes.LegacyChoice: rdLegacyCho.Checked = true; break;
                case DataFileTypes.SingleCSV: rdSingleCSV.Checked = true; break;
                case DataFileTypes.DualCSV: rdDualCSV.Checked = true; break;
            }

            browserDataFile.FileName = DataInfo.GetDataFile();
            browserResponseFile.FileName = DataInfo.GetRespondentFile();

            // The indexes must match the item order in cbResponseType and cbNoneOption. An
            // unmatched value leaves the current selection as it is.
            switch (DataInfo.GetResponseType())
            {
                case ChoiceTaskResponseType.PerTask: cbResponseType.SelectedIndex = 0; break;
                case ChoiceTaskResponseType.PerConcept: cbResponseType.SelectedIndex = 1; break;
                case ChoiceTaskResponseType.BestWorst: cbResponseType.SelectedIndex = 2; break;
            }

            switch (DataInfo.GetNoneOption())
            {
                case ChoiceTaskNoneOption.NotPresent: cbNoneOption.SelectedIndex = 0; break;
                case ChoiceTaskNoneOption.Present: cbNoneOption.SelectedIndex = 1; break;
                case ChoiceTaskNoneOption.DualResponse: cbNoneOption.SelectedIndex = 2; break;
            }
        }

        #region Form event methods

        #region Data format

        /// <summary>
        /// A radio group raises CheckedChanged on the button being cleared as well as the one being
        /// set. The guard lets only the newly checked button apply its layout.
        /// </summary>
        private void rdLegacyCho_CheckedChanged(Object sender, EventArgs e)
        {
            if (!rdLegacyCho.Checked)
                return;

            DataInfo.SetFileType(DataFileTypes.LegacyChoice);

            // data file
            lblDataFile.Visible = true;
            lblDataFile.Text = "Data file";
            browserDataFile.Visible = true;
            browserDataFile.FileFilter = DataInfo.GetFileFilter(DataFileTypes.LegacyChoice);
            // Summary and demographic extraction are offered only for the legacy format, and only
            // while the browser reports a valid file.
            menuDataEdit.Enabled = browserDataFile.IsValid;
            menuDataSummary.Enabled = browserDataFile.IsValid;
            menuDataExtract.Enabled = browserDataFile.IsValid;

            // response file
            lblResponseFile.Visible = false;
            browserResponseFile.Visible = false;

            // group panel
            groupDataInfo.Visible = false;

            // resize control
            int iHeight = this.Height;
            // For example, the data browser sits at y 96 with height 20, so Bottom is 116 and
            // Height becomes 117. From the designer height of 245, the host receives a change of
            // -128.
            this.Height = browserDataFile.Bottom + 1;
            if (HeightChanged != null)
                HeightChanged(this, this.Height - iHeight);
        }

        private void rdSingleCSV_CheckedChanged(Object sender, EventArgs e)
        {
            if (!rdSingleCSV.Checked)
                return;

            DataInfo.SetFileType(DataFileTypes.SingleCSV);

            // data file
            lblDataFile.Visible = true;
            lblDataFile.Text = "Data file";
            browserDataFile.Visible = true;
            browserDataFile.FileFilter = DataInfo.GetFileFilter(DataFileTypes.SingleCSV);
            menuDataEdit.Enabled = browserDataFile.IsValid;
            // The single CSV layout supports editing only. Summary and extract stay off regardless
            // of the file's validity.
            menuDataSummary.Enabled = false;
            menuDataExtract.Enabled = false;

            // response file
            lblResponseFile.Visible = false;
            browserResponseFile.Visible = false;

            // group panel
            groupDataInfo.Visible = false;

            // resize control
            int iHeight = this.Height;
            this.Height = browserDataFile.Bottom + 1;
            if (HeightChanged != null)
                HeightChanged(this, this.Height - iHeight);
        }

        private void rdDualCSV_CheckedChanged(Object sender, EventArgs e)
        {
            if (!rdDualCSV.Checked)
                return;

            DataInfo.SetFileType(DataFileTypes.DualCSV);

            // data file
            lblDataFile.Visible = true;
            // In the two-file layout the main browser holds the design file, so only its label
            // changes and the same browser and DataInfo data file are reused.
            lblDataFile.Text = "Design file";
            browserDataFile.Visible = true;
            browserDataFile.FileFilter = DataInfo.GetFileFilter(DataFileTypes.DualCSV);
            menuDataEdit.Enabled = browserDataFile.IsValid;
            menuDataSummary.Enabled = false;
            menuDataExtract.Enabled = false;

            // response file
            lblResponseFile.Visible = true;
            browserResponseFile.Visible = true;
            // Replaces the designer's plain CSV filter with whatever the data object supplies for
            // the two-file format.
            browserResponseFile.FileFilter = DataInfo.GetFileFilter(DataFileTypes.DualCSV);
            menuResponseEdit.Enabled = browserResponseFile.IsValid;

            // group panel
            groupDataInfo.Visible = true;
            // With the response browser at y 138 and height 20, Top becomes 163. The group is 80
            // high, so the control ends at 243, which reports -2 against the initial 245.
            groupDataInfo.Top = browserResponseFile.Bottom + 5;

            // resize control
            int iHeight = this.Height;
            this.Height = groupDataInfo.Bottom;
            if (HeightChanged != null)
                HeightChanged(this, this.Height - iHeight);

        }

        #endregion

        #region Data and response files

        /// <summary>
        /// The path is stored before the event fires, so the event carries the new data path
        /// together with the stored respondent path.
        /// </summary>
        private void browserDataFile_FileNameChanged(string strFileName)
        {
            DataInfo.SetDataFile(strFileName);

            if (DataFileChanged != null)
                DataFileChanged(DataInfo.GetFileType(), strFileName, DataInfo.GetRespondentFile());

            menuDataEdit.Enabled = browserDataFile.IsValid;
            // Outside the legacy format these items were switched off by the format handler and
            // stay off here.
            if (rdLegacyCho.Checked)
            {
                menuDataSummary.Enabled = browserDataFile.IsValid;
                menuDataExtract.Enabled = browserDataFile.IsValid;
            }
        }

        private void browserResponseFile_FileNameChanged(string strFileName)
        {
            // DataFileChanged is raised for the response file too, after the new path is stored.
            DataInfo.SetRespondentFile(strFileName);

            if (DataFileChanged != null)
                DataFileChanged(DataInfo.GetFileType(), DataInfo.GetDataFile(), strFileName);

            // Tracks only the browser's own validity. This item is not tied to the format.
            menuResponseEdit.Enabled = browserResponseFile.IsValid;
        }

        private void menuDataBrowse_Click(object sender, EventArgs e)
        {
            browserDataFile.Browse();
        }

        private void menuDataEdit_Click(object sender, EventArgs e)
        {
            // Existence is checked again at click time, since the file may have gone since the
            // menu item was enabled. An empty name or a missing file does nothing.
            String strFile = browserDataFile.FileName;
            if (strFile.Length > 0 && System.IO.File.Exists(strFile))
            {
                if (EditDataFile != null)
                    EditDataFile(strFile);
            }
        }

        private void menuDataSummary_Click(object sender, EventArgs e)
        {
            // Same guard as editing. Summary is forwarded only for a non-empty path to an existing
            // file.
            String strFile = browserDataFile.FileName;
            if (strFile.Length > 0 && System.IO.File.Exists(strFile))
            {
                if (SummaryDataFile != null)
                    SummaryDataFile(strFile);
            }
        }

        private void menuResponseBrowse_Click(object sender, EventArgs e)
        {
            browserResponseFile.Browse();
        }

        private void menuResponseEdit_Click(object sender, EventArgs e)
        {
            // Response file counterpart of the data edit handler, with the same non-empty and
            // exists checks.
            String strFile = browserResponseFile.FileName;
            if (strFile.Length > 0 && System.IO.File.Exists(strFile))
            {
                if (EditResponseFile != null)
                    EditResponseFile(strFile);
            }
        }

        #endregion

        private void menuDataExtract_Click(object sender, EventArgs e)
        {
            // Extraction is forwarded to the host with the data file path, under the same
            // existence guard as the other menu actions.
            String strFile = browserDataFile.FileName;
            if (strFile.Length > 0 && System.IO.File.Exists(strFile))
            {
                if (ExtractDemographics != null)
                    ExtractDemographics(strFile);
            }
        }

        #region Additional Data Info Options

        /// <summary>
        /// Updates the response type (discrete choice, chip allocation, best/worst) in the data info
        /// when a new selection is made.
        /// </summary>
        private void cbResponseType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the legacy format is selected these options are ignored, so DataInfo keeps its
            // previous response type. Index -1 (no selection) matches no case and writes nothing.
            if (rdLegacyCho.Checked)
                return;

            switch (cbResponseType.SelectedIndex)
            {
                case 0:
                    DataInfo.SetResponseType(ChoiceTaskResponseType.PerTask);
                    break;
                case 1:
                    DataInfo.SetResponseType(ChoiceTaskResponseType.PerConcept);
                    break;
                case 2:
                    DataInfo.SetResponseType(ChoiceTaskResponseType.BestWorst);
                    break;
            }
        }

        /// <summary>
        /// Updates the none option type (not present, present, dual response) in the data info
        /// when a new selection is made.
        /// </summary>
        private void cbNoneOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same guard as the response type. The index mapping mirrors the one in Initialize.
            if (rdLegacyCho.Checked)
                return;

            switch (cbNoneOption.SelectedIndex)
            {
                case 0:
                    DataInfo.SetNoneOption(ChoiceTaskNoneOption.NotPresent);
                    break;
                case 1:
                    DataInfo.SetNoneOption(ChoiceTaskNoneOption.Present);
                    break;
                case 2:
                    DataInfo.SetNoneOption(ChoiceTaskNoneOption.DualResponse);
                    break;
            }
        }

        #endregion

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// The components container owns the two context menus created with it, so disposing it
        /// releases them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions set here feed the height arithmetic in the format handlers: the browsers at y
        /// 96 and 138 with height 20, and the option group at height 80.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.rdLegacyCho = new System.Windows.Forms.RadioButton();
            this.rdSingleCSV = new System.Windows.Forms.RadioButton();
            this.rdDualCSV = new System.Windows.Forms.RadioButton();
            this.lblLayout = new System.Windows.Forms.Label();
            this.menuData = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuDataBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDataEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDataSummary = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDataExtract = new System.Windows.Forms.ToolStripMenuItem();
            this.lblDataFile = new System.Windows.Forms.Label();
            this.lblResponseFile = new System.Windows.Forms.Label();
            this.menuResponse = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuResponseBrowse = new System.Windows.Forms.ToolStripMenuItem();
            this.menuResponseEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.groupDataInfo = new GroupPanel();
            this.browserDataFile = new FileBrowser();
            this.browserResponseFile = new FileBrowser();
            this.cbNoneOption = new System.Windows.Forms.ComboBox();
            this.lblNoneType = new System.Windows.Forms.Label();
            this.lblResponseType = new System.Windows.Forms.Label();
            this.cbResponseType = new System.Windows.Forms.ComboBox();
            this.menuData.SuspendLayout();
            this.menuResponse.SuspendLayout();
            this.groupDataInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdLegacyCho
            // 
            this.rdLegacyCho.AutoSize = true;
            this.rdLegacyCho.Location = new System.Drawing.Point(6, 16);
            this.rdLegacyCho.Margin = new System.Windows.Forms.Padding(15, 3, 15, 0);
            this.rdLegacyCho.Name = "rdLegacyCho";
            this.rdLegacyCho.Size = new System.Drawing.Size(154, 17);
            this.rdLegacyCho.TabIndex = 0;
            this.rdLegacyCho.TabStop = true;
            this.rdLegacyCho.Text = "Legacy CHO/CHS layout";
            this.rdLegacyCho.UseVisualStyleBackColor = true;
            this.rdLegacyCho.CheckedChanged += new System.EventHandler(this.rdLegacyCho_CheckedChanged);
            // 
            // rdSingleCSV
            // 
            this.rdSingleCSV.AutoSize = true;
            this.rdSingleCSV.Location = new System.Drawing.Point(6, 36);
            this.rdSingleCSV.Margin = new System.Windows.Forms.Padding(3, 3, 15, 0);
            this.rdSingleCSV.Name = "rdSingleCSV";
            this.rdSingleCSV.Size = new System.Drawing.Size(129, 17);
            this.rdSingleCSV.TabIndex = 1;
            this.rdSingleCSV.TabStop = true;
            this.rdSingleCSV.Text = "CSV layout (single file)";
            this.rdSingleCSV.UseVisualStyleBackColor = true;
            this.rdSingleCSV.CheckedChanged += new System.EventHandler(this.rdSingleCSV_CheckedChanged);
            // 
            // rdDualCSV
            // 
            this.rdDualCSV.AutoSize = true;
            this.rdDualCSV.Location = new System.Drawing.Point(6, 56);
            this.rdDualCSV.Name = "rdDualCSV";
            this.rdDualCSV.Size = new System.Drawing.Size(193, 17);
            this.rdDualCSV.TabIndex = 2;
            this.rdDualCSV.TabStop = true;
            this.rdDualCSV.Text = "CSV layout (design & response files)";
            this.rdDualCSV.UseMnemonic = false;
            this.rdDualCSV.UseVisualStyleBackColor = true;
            this.rdDualCSV.CheckedChanged += new System.EventHandler(this.rdDualCSV_CheckedChanged);
            // 
            // lblLayout
            // 
            this.lblLayout.AutoSize = true;
            this.lblLayout.Location = new System.Drawing.Point(0, 0);
            this.lblLayout.Name = "lblLayout";
            this.lblLayout.Size = new System.Drawing.Size(65, 13);
            this.lblLayout.TabIndex = 3;
            this.lblLayout.Text = "Data format:";
            // 
            // menuData
            // 
            this.menuData.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDataBrowse,
            this.menuDataEdit,
            this.menuDataSummary,
            this.menuDataExtract});
            this.menuData.Name = "menuData";
            this.menuData.Size = new System.Drawing.Size(237, 92);
            // 
            // menuDataBrowse
            // 
            this.menuDataBrowse.Name = "menuDataBrowse";
            this.menuDataBrowse.Size = new System.Drawing.Size(236, 22);
            this.menuDataBrowse.Text = "&Browse...";
            this.menuDataBrowse.Click += new System.EventHandler(this.menuDataBrowse_Click);
            // 
            // menuDataEdit
            // 
            this.menuDataEdit.Name = "menuDataEdit";
            this.menuDataEdit.Size = new System.Drawing.Size(236, 22);
            this.menuDataEdit.Text = "&View/Edit...";
            this.menuDataEdit.Click += new System.EventHandler(this.menuDataEdit_Click);
            // 
            // menuDataSummary
            // 
            this.menuDataSummary.Name = "menuDataSummary";
            this.menuDataSummary.Size = new System.Drawing.Size(236, 22);
            this.menuDataSummary.Text = "&Summary...";
            this.menuDataSummary.Click += new System.EventHandler(this.menuDataSummary_Click);
            // 
            // menuDataExtract
            // 
            this.menuDataExtract.Name = "menuDataExtract";
            this.menuDataExtract.Size = new System.Drawing.Size(236, 22);
            this.menuDataExtract.Text = "&Extract Demographics to CSV...";
            this.menuDataExtract.Click += new System.EventHandler(this.menuDataExtract_Click);
            // 
            // lblDataFile
            // 
            this.lblDataFile.AutoSize = true;
            this.lblDataFile.Location = new System.Drawing.Point(0, 83);
            this.lblDataFile.Name = "lblDataFile";
            this.lblDataFile.Size = new System.Drawing.Size(46, 13);
            this.lblDataFile.TabIndex = 5;
            this.lblDataFile.Text = "Data file";
            // 
            // lblResponseFile
            // 
            this.lblResponseFile.AutoSize = true;
            this.lblResponseFile.Location = new System.Drawing.Point(0, 122);
            this.lblResponseFile.Name = "lblResponseFile";
            this.lblResponseFile.Size = new System.Drawing.Size(71, 13);
            this.lblResponseFile.TabIndex = 7;
            this.lblResponseFile.Text = "Response file";
            // 
            // menuResponse
            // 
            this.menuResponse.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuResponseBrowse,
            this.menuResponseEdit});
            this.menuResponse.Name = "menuAction";
            this.menuResponse.Size = new System.Drawing.Size(134, 48);
            // 
            // menuResponseBrowse
            // 
            this.menuResponseBrowse.Name = "menuResponseBrowse";
            this.menuResponseBrowse.Size = new System.Drawing.Size(133, 22);
            this.menuResponseBrowse.Text = "&Browse...";
            this.menuResponseBrowse.Click += new System.EventHandler(this.menuResponseBrowse_Click);
            // 
            // menuResponseEdit
            // 
            this.menuResponseEdit.Name = "menuResponseEdit";
            this.menuResponseEdit.Size = new System.Drawing.Size(133, 22);
            this.menuResponseEdit.Text = "&View/Edit...";
            this.menuResponseEdit.Click += new System.EventHandler(this.menuResponseEdit_Click);
            // 
            // groupDataInfo
            // 
            this.groupDataInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupDataInfo.BackColor = System.Drawing.SystemColors.Window;
            this.groupDataInfo.Controls.Add(this.cbNoneOption);
            this.groupDataInfo.Controls.Add(this.lblNoneType);
            this.groupDataInfo.Controls.Add(this.lblResponseType);
            this.groupDataInfo.Controls.Add(this.cbResponseType);
            this.groupDataInfo.EndColor = System.Drawing.SystemColors.Window;
            this.groupDataInfo.Location = new System.Drawing.Point(0, 165);
            this.groupDataInfo.Name = "groupDataInfo";
            this.groupDataInfo.ShowClose = false;
            this.groupDataInfo.Size = new System.Drawing.Size(600, 80);
            this.groupDataInfo.StartColor = System.Drawing.SystemColors.Window;
            this.groupDataInfo.TabIndex = 9;
            this.groupDataInfo.TabStop = false;
            this.groupDataInfo.Text = "Additional data file information";
            // 
            // browserDataFile
            // 
            this.browserDataFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserDataFile.BrowseButtonText = "Browse...";
            this.browserDataFile.BrowseDialogTitle = "Select data file";
            this.browserDataFile.ContextMenuStrip = this.menuData;
            this.browserDataFile.DefaultFolder = "";
            this.browserDataFile.ErrorColor = System.Drawing.Color.Red;
            this.browserDataFile.FileFilter = "";
            this.browserDataFile.FileMustExist = true;
            this.browserDataFile.FileName = "";
            this.browserDataFile.FileNotFoundText = "The file does not exist.";
            this.browserDataFile.InvalidCharactersText = "The filename has invalid characters (.";
            this.browserDataFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserDataFile.Location = new System.Drawing.Point(0, 96);
            this.browserDataFile.Margin = new System.Windows.Forms.Padding(0);
            this.browserDataFile.Name = "browserDataFile";
            this.browserDataFile.ShowContextMenuSplit = true;
            this.browserDataFile.Size = new System.Drawing.Size(600, 20);
            this.browserDataFile.TabIndex = 4;
            this.browserDataFile.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserDataFile.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browserDataFile_FileNameChanged);
            // 
            // browserResponseFile
            // 
            this.browserResponseFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browserResponseFile.BrowseButtonText = "Browse...";
            this.browserResponseFile.BrowseDialogTitle = "Select response file";
            this.browserResponseFile.ContextMenuStrip = this.menuResponse;
            this.browserResponseFile.DefaultFolder = "";
            this.browserResponseFile.ErrorColor = System.Drawing.Color.Red;
            this.browserResponseFile.FileFilter = "CSV Files (*.csv)|*.csv";
            this.browserResponseFile.FileMustExist = true;
            this.browserResponseFile.FileName = "";
            this.browserResponseFile.FileNotFoundText = "The file does not exist.";
            this.browserResponseFile.InvalidCharactersText = "The filename has invalid characters (.";
            this.browserResponseFile.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserResponseFile.Location = new System.Drawing.Point(0, 138);
            this.browserResponseFile.Name = "browserResponseFile";
            this.browserResponseFile.ShowContextMenuSplit = true;
            this.browserResponseFile.Size = new System.Drawing.Size(600, 20);
            this.browserResponseFile.TabIndex = 6;
            this.browserResponseFile.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserResponseFile.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browserResponseFile_FileNameChanged);
            // 
            // cbNoneOption
            // 
            this.cbNoneOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNoneOption.FormattingEnabled = true;
            this.cbNoneOption.Items.AddRange(new object[] {
            "A 'none' option is not included",
            "A 'none' option is included",
            "A 'dual response none' option is included"});
            this.cbNoneOption.Location = new System.Drawing.Point(91, 50);
            this.cbNoneOption.Name = "cbNoneOption";
            this.cbNoneOption.Size = new System.Drawing.Size(300, 21);
            this.cbNoneOption.TabIndex = 17;
            this.cbNoneOption.SelectedIndexChanged += new System.EventHandler(this.cbNoneOption_SelectedIndexChanged);
            // 
            // lblNoneType
            // 
            this.lblNoneType.AutoSize = true;
            this.lblNoneType.Location = new System.Drawing.Point(3, 53);
            this.lblNoneType.Name = "lblNoneType";
            this.lblNoneType.Size = new System.Drawing.Size(67, 13);
            this.lblNoneType.TabIndex = 16;
            this.lblNoneType.Text = "None Option";
            // 
            // lblResponseType
            // 
            this.lblResponseType.AutoSize = true;
            this.lblResponseType.Location = new System.Drawing.Point(3, 26);
            this.lblResponseType.Name = "lblResponseType";
            this.lblResponseType.Size = new System.Drawing.Size(82, 13);
            this.lblResponseType.TabIndex = 15;
            this.lblResponseType.Text = "Response Type";
            // 
            // cbResponseType
            // 
            this.cbResponseType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbResponseType.FormattingEnabled = true;
            this.cbResponseType.Items.AddRange(new object[] {
            "Discrete choice (single response per task)",
            "Chip allocation (response for each concept)",
            "Best/Worst (best and worst responses for each task)"});
            this.cbResponseType.Location = new System.Drawing.Point(91, 23);
            this.cbResponseType.Name = "cbResponseType";
            this.cbResponseType.Size = new System.Drawing.Size(300, 21);
            this.cbResponseType.TabIndex = 14;
            this.cbResponseType.SelectedIndexChanged += new System.EventHandler(this.cbResponseType_SelectedIndexChanged);
            // 
            // CBCDataFileView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupDataInfo);
            this.Controls.Add(this.browserDataFile);
            this.Controls.Add(this.lblResponseFile);
            this.Controls.Add(this.browserResponseFile);
            this.Controls.Add(this.lblDataFile);
            this.Controls.Add(this.lblLayout);
            this.Controls.Add(this.rdDualCSV);
            this.Controls.Add(this.rdSingleCSV);
            this.Controls.Add(this.rdLegacyCho);
            this.Name = "CBCDataFileView";
            this.Size = new System.Drawing.Size(600, 245);
            this.menuData.ResumeLayout(false);
            this.menuResponse.ResumeLayout(false);
            this.groupDataInfo.ResumeLayout(false);
            this.groupDataInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
