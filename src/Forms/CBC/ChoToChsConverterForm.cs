/*
 * Dialog that collects a legacy choice file and a constant-sum CSV response file, then runs the
 * conversion that fills in the responses. The result is written beside the source file with the
 * extension swapped. The form acts as its own progress meter by toggling a status-strip progress
 * bar and its Cancel and Begin links. Begin is enabled only when both browsers hold valid names.
 * After a run, the success or error text is raised through ReportToUser and the form closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data.IO;
using BRASATEC.Data.CBC;
using BRASATEC.Forms.Controls;

using BRASATEC.Forms;

namespace BRASATEC.Forms.CBC
{
    public class ChoToChsConverterForm : System.Windows.Forms.Form, BRASATEC.Application.IProgressMeter
    {
        public delegate void TextReportHandler(string strReport);
        bool bCanceled = false;

        #region Components etc.

        private Label lblDescription;
        private GroupPanel groupSource;
        private FileBrowser browserCho;
        private GroupPanel groupResponse;
        private FileBrowser browserResponse;
        private StatusStrip status;
        private ToolStripProgressBar toolStripProgress;
        private ToolStripStatusLabel toolStripLabelCancel;
        private ToolStripStatusLabel toolStripLabelBegin;
        private System.ComponentModel.IContainer components;

        #endregion

        #region IProgressMeter
        /// <summary>
        /// Shows the bar and hides Begin; the Cancel link appears only if EnableCancel left
        /// cancelling enabled.
        /// </summary>
        void IProgressMeter.Begin() {
            toolStripProgress.Visible    = true;
            toolStripLabelBegin.Visible  = false;
            toolStripLabelCancel.Visible = bCancelEnabled;
        }
        
        void IProgressMeter.End() {
            toolStripProgress.Visible = false;
            toolStripLabelBegin.Visible = true;
            toolStripLabelCancel.Visible = false;
        }

        /// <summary>
        /// Turning visual progress off switches the bar to marquee, which animates without tracking
        /// a position.
        /// </summary>
        void IProgressMeter.EnableVisualProgress(bool bEnable) {
            if (bEnable) toolStripProgress.Style = ProgressBarStyle.Continuous;
            else toolStripProgress.Style = ProgressBarStyle.Marquee;
        }

        private bool bCancelEnabled = true;
        /// <summary>
        /// Returns the previous setting so a caller can restore it. The link changes at once only
        /// while the bar is showing; otherwise Begin applies the setting later.
        /// </summary>
        bool IProgressMeter.EnableCancel(bool bEnable) {
            bool bPrevState = bCancelEnabled;
            bCancelEnabled = bEnable;
            if (toolStripProgress.Visible)
                toolStripLabelCancel.Visible = bCancelEnabled;
            return bPrevState;
        }

        void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement) {
            toolStripProgress.Minimum = iMin;
            toolStripProgress.Maximum = iMax;
            toolStripProgress.Step = iIncrement;
        }

        /// <summary>
        /// The message text is not shown. DoEvents lets the form repaint while a long run holds the
        /// UI thread.
        /// </summary>
        void IProgressMeter.SetPosition(int iPosition, string strMsg) {
            toolStripProgress.Value = iPosition;
            System.Windows.Forms.Application.DoEvents();
        }

        void IProgressMeter.IncrementPosition(string strMsg) {
            toolStripProgress.PerformStep();
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Pumps pending window messages before reading the flag, so clicks queued during the run
        /// are handled first.
        /// </summary>
        bool IProgressMeter.CheckForCancel() {
            System.Windows.Forms.Application.DoEvents();
            return bCanceled;
        }
        #endregion

        #region Event Handlers

        public event ChoToChsConverterForm.TextReportHandler ReportToUser;

        /// <summary>
        /// Shared by both browsers, so a change to either name re-evaluates Begin against both.
        /// </summary>
        private void browser_FileNameChanged(string strFileName) {
            toolStripLabelBegin.Enabled = 
                !string.IsNullOrEmpty(browserCho.FileName) && 
                browserCho.IsValid &&
                !string.IsNullOrEmpty(browserResponse.FileName) &&
                browserResponse.IsValid;
        }

        private void toolStripLabelBegin_Click(object sender, EventArgs e) {
            string strResult = string.Empty;
            try {
                string strChoFile = browserCho.FileName;
                // The output keeps the source's folder and base name, with only the extension
                // swapped for ChsFileExtension.
                string strChsFile = Path.ChangeExtension(strChoFile, LegacyChoiceFileReader.ChsFileExtension);
                string strRespFile = browserResponse.FileName;
                // make sure the ui is locked if it is being used currently.
                browserCho.Enabled = false;
                browserResponse.Enabled = false;
                ((IProgressMeter)this).EnableCancel(false);
                ((IProgressMeter)this).EnableVisualProgress(false);
                ((IProgressMeter)this).Begin();

                // A false result is rethrown as an exception, so both kinds of failure reach the
                // user through the catch with the same prefix.
                if (!ChoToChsConverter.Convert(strChsFile, strChoFile, strRespFile, CurrentCulture, ref strResult))
                    throw new Exception(strResult);

                strResult = string.Format("The file '{0}' has been written successfully.", strChsFile);
            }
            catch (System.Exception x) {
                strResult = string.Format("The following error occurred: {0}", x.Message);
            }
            finally {
                // The report is raised only when a handler is attached, and the form closes after
                // every run, whether it succeeded or not.
                if (this.ReportToUser != null)
                    this.ReportToUser(strResult);

                this.Close();
            }
        }

        #endregion

        #region Public Members

        // --------------------------------------------------
        // Constructors

        public ChoToChsConverterForm()
        {
            this.InitializeComponent();
            // Both browsers start in the process's current directory until a caller sets
            // DefaultFolder.
            this.DefaultFolder = System.IO.Directory.GetCurrentDirectory();
            // This culture is passed to the converter to parse numbers in the response file.
            this.CurrentCulture = System.Globalization.CultureInfo.CurrentCulture;
            browserCho.FileFilter = LegacyChoiceFileReader.ChoFileFilter;
            browserResponse.FileFilter = CSVFile.FileFilter;
        }

        // --------------------------------------------------
        // Properties

        public string DefaultFolder { set { 
            // The setter is write-only and applies one folder to both browsers.
            browserCho.DefaultFolder = value;
            browserResponse.DefaultFolder = value;
        } }
        public System.Globalization.CultureInfo CurrentCulture { get; set; }

        #endregion


        #region Component Designer Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Design Support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChoToChsConverterForm));
            this.lblDescription = new System.Windows.Forms.Label();
            this.groupSource = new BRASATEC.Forms.Controls.GroupPanel();
            this.browserCho = new BRASATEC.Forms.Controls.FileBrowser();
            this.groupResponse = new BRASATEC.Forms.Controls.GroupPanel();
            this.browserResponse = new BRASATEC.Forms.Controls.FileBrowser();
            this.status = new System.Windows.Forms.StatusStrip();
            this.toolStripProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripLabelCancel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLabelBegin = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupSource.SuspendLayout();
            this.groupResponse.SuspendLayout();
            this.status.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.lblDescription.Location = new System.Drawing.Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(570, 112);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            // 
            // groupSource
            // 
            this.groupSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupSource.BackColor = System.Drawing.SystemColors.Window;
            this.groupSource.Controls.Add(this.browserCho);
            this.groupSource.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupSource.Location = new System.Drawing.Point(12, 124);
            this.groupSource.Name = "groupSource";
            this.groupSource.ShowClose = false;
            this.groupSource.Size = new System.Drawing.Size(570, 50);
            this.groupSource.StartColor = System.Drawing.SystemColors.Control;
            this.groupSource.TabIndex = 1;
            this.groupSource.TabStop = false;
            this.groupSource.Text = "Source File (*.cho)";
            // 
            // browserCho
            // 
            this.browserCho.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.browserCho.BrowseButtonText = "Browse...";
            this.browserCho.BrowseDialogTitle = "";
            this.browserCho.DefaultFolder = "";
            this.browserCho.ErrorColor = System.Drawing.Color.Red;
            this.browserCho.FileFilter = "";
            this.browserCho.FileMustExist = true;
            this.browserCho.FileName = "";
            this.browserCho.FileNotFoundText = "The file does not exist.";
            this.browserCho.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserCho.Location = new System.Drawing.Point(3, 23);
            this.browserCho.Name = "browserCho";
            this.browserCho.Size = new System.Drawing.Size(564, 20);
            this.browserCho.TabIndex = 0;
            this.browserCho.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserCho.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browser_FileNameChanged);
            // 
            // groupResponse
            // 
            this.groupResponse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupResponse.BackColor = System.Drawing.SystemColors.Window;
            this.groupResponse.Controls.Add(this.browserResponse);
            this.groupResponse.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupResponse.Location = new System.Drawing.Point(12, 180);
            this.groupResponse.Name = "groupResponse";
            this.groupResponse.ShowClose = false;
            this.groupResponse.Size = new System.Drawing.Size(570, 50);
            this.groupResponse.StartColor = System.Drawing.SystemColors.Control;
            this.groupResponse.TabIndex = 2;
            this.groupResponse.TabStop = false;
            this.groupResponse.Text = "Response File (*.csv)";
            // 
            // browserResponse
            // 
            this.browserResponse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right));
            this.browserResponse.BrowseButtonText = "Browse...";
            this.browserResponse.BrowseDialogTitle = "";
            this.browserResponse.DefaultFolder = "";
            this.browserResponse.ErrorColor = System.Drawing.Color.Red;
            this.browserResponse.FileFilter = "";
            this.browserResponse.FileMustExist = true;
            this.browserResponse.FileName = "";
            this.browserResponse.FileNotFoundText = "The file does not exist.";
            this.browserResponse.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserResponse.Location = new System.Drawing.Point(3, 23);
            this.browserResponse.Name = "browserResponse";
            this.browserResponse.Size = new System.Drawing.Size(564, 20);
            this.browserResponse.TabIndex = 0;
            this.browserResponse.TextColor = System.Drawing.SystemColors.WindowText;
            this.browserResponse.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browser_FileNameChanged);
            // 
            // status
            // 
            this.status.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgress,
            this.toolStripLabelCancel,
            this.toolStripLabelBegin});
            this.status.Location = new System.Drawing.Point(0, 244);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(594, 22);
            this.status.SizingGrip = false;
            this.status.TabIndex = 12;
            this.status.Text = "statusStrip1";
            // 
            // toolStripProgress
            // 
            this.toolStripProgress.Name = "toolStripProgress";
            this.toolStripProgress.Size = new System.Drawing.Size(350, 16);
            this.toolStripProgress.Step = 1;
            this.toolStripProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgress.Visible = false;
            // 
            // toolStripLabelCancel
            // 
            this.toolStripLabelCancel.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelCancel.IsLink = true;
            this.toolStripLabelCancel.Name = "toolStripLabelCancel";
            this.toolStripLabelCancel.Size = new System.Drawing.Size(289, 17);
            this.toolStripLabelCancel.Spring = true;
            this.toolStripLabelCancel.Text = "Cancel";
            this.toolStripLabelCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelCancel.Visible = false;
            // 
            // toolStripLabelBegin
            // 
            this.toolStripLabelBegin.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelBegin.Enabled = false;
            this.toolStripLabelBegin.IsLink = true;
            this.toolStripLabelBegin.Name = "toolStripLabelBegin";
            this.toolStripLabelBegin.Size = new System.Drawing.Size(579, 17);
            this.toolStripLabelBegin.Spring = true;
            this.toolStripLabelBegin.Text = "Begin";
            this.toolStripLabelBegin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelBegin.Click += new System.EventHandler(this.toolStripLabelBegin_Click);
            // 
            // ChoToChsConverterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(594, 266);
            this.Controls.Add(this.status);
            this.Controls.Add(this.groupResponse);
            this.Controls.Add(this.groupSource);
            this.Controls.Add(this.lblDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ChoToChsConverterForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Convert .cho to .chs";
            this.groupSource.ResumeLayout(false);
            this.groupResponse.ResumeLayout(false);
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
