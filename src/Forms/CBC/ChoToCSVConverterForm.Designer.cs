using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BRASATEC.Forms.Controls;

namespace BRASATEC.Forms.CBC
{
    public partial class ChoToCSVConverterForm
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources           = new ComponentResourceManager(typeof(ChoToCSVConverterForm));
            this.lblDescription     = new System.Windows.Forms.Label();
            this.groupSource        = new BRASATEC.Forms.Controls.GroupPanel();
            this.browserCho         = new BRASATEC.Forms.Controls.FileBrowser();
            this.status             = new System.Windows.Forms.StatusStrip();
            this.toolStripProgress  = new System.Windows.Forms.ToolStripProgressBar();
            this.toolStripLabelCancel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripLabelBegin = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupSource.SuspendLayout();
            this.status.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(570, 59);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            // 
            // groupSource
            // 
            this.groupSource.Anchor    = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupSource.BackColor = System.Drawing.SystemColors.Window;
            this.groupSource.Controls.Add(this.browserCho);
            this.groupSource.EndColor  = System.Drawing.SystemColors.ControlLightLight;
            this.groupSource.Location  = new System.Drawing.Point(12, 71);
            this.groupSource.Name      = "groupSource";
            this.groupSource.ShowClose = false;
            this.groupSource.Size      = new System.Drawing.Size(570, 50);
            this.groupSource.StartColor = System.Drawing.SystemColors.Control;
            this.groupSource.TabIndex  = 1;
            this.groupSource.TabStop = false;
            this.groupSource.Text      = "Source File (*.cho)";
            // 
            // browserCho
            // 
            this.browserCho.Anchor             = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.browserCho.BrowseButtonText   = "Browse...";
            this.browserCho.BrowseDialogTitle  = "";
            this.browserCho.DefaultFolder      = "";
            this.browserCho.ErrorColor         = System.Drawing.Color.Red;
            this.browserCho.FileFilter         = "";
            this.browserCho.FileMustExist      = true;
            this.browserCho.FileName           = "";
            this.browserCho.FileNotFoundText   = "The file does not exist.";
            this.browserCho.InvalidExtensionText = "The file does not have a correct extension.";
            this.browserCho.Location           = new System.Drawing.Point(3, 23);
            this.browserCho.Name               = "browserCho";
            this.browserCho.Size               = new System.Drawing.Size(564, 20);
            this.browserCho.TabIndex           = 0;
            this.browserCho.TextColor          = System.Drawing.SystemColors.WindowText;
            this.browserCho.FileNameChanged += new BRASATEC.Application.FileOperationHandler(this.browser_FileNameChanged);
            // 
            // status
            // 
            this.status.Items.AddRange(new ToolStripItem[] {this.toolStripProgress, this.toolStripLabelCancel, this.toolStripLabelBegin});
            this.status.Location  = new System.Drawing.Point(0, 134);
            this.status.Name      = "status";
            this.status.Size      = new System.Drawing.Size(594, 22);
            this.status.SizingGrip = false;
            this.status.TabIndex  = 12;
            this.status.Text      = "statusStrip1";
            // 
            // toolStripProgress
            // 
            this.toolStripProgress.Name  = "toolStripProgress";
            this.toolStripProgress.Size  = new System.Drawing.Size(350, 16);
            this.toolStripProgress.Step  = 1;
            this.toolStripProgress.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.toolStripProgress.Visible = false;
            // 
            // toolStripLabelCancel
            // 
            this.toolStripLabelCancel.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelCancel.IsLink    = true;
            this.toolStripLabelCancel.Name      = "toolStripLabelCancel";
            this.toolStripLabelCancel.Size      = new System.Drawing.Size(289, 17);
            this.toolStripLabelCancel.Spring    = true;
            this.toolStripLabelCancel.Text      = "Cancel";
            this.toolStripLabelCancel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelCancel.Visible   = false;
            // 
            // toolStripLabelBegin
            // 
            this.toolStripLabelBegin.BackColor = System.Drawing.Color.Transparent;
            this.toolStripLabelBegin.Enabled   = false;
            this.toolStripLabelBegin.IsLink    = true;
            this.toolStripLabelBegin.Name      = "toolStripLabelBegin";
            this.toolStripLabelBegin.Size      = new System.Drawing.Size(579, 17);
            this.toolStripLabelBegin.Spring    = true;
            this.toolStripLabelBegin.Text      = "Begin";
            this.toolStripLabelBegin.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolStripLabelBegin.Click += new System.EventHandler(this.toolStripLabelBegin_Click);
            // 
            // ChoToCSVConverterForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor         = System.Drawing.SystemColors.Window;
            this.ClientSize        = new System.Drawing.Size(594, 156);
            this.Controls.Add(this.status);
            this.Controls.Add(this.groupSource);
            this.Controls.Add(this.lblDescription);
            this.FormBorderStyle   = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name              = "ChoToCSVConverterForm";
            this.ShowInTaskbar     = false;
            this.StartPosition     = FormStartPosition.CenterParent;
            this.Text              = "Convert .cho to .csv";
            this.groupSource.ResumeLayout(false);
            this.status.ResumeLayout(false);
            this.status.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Label lblDescription;
        private GroupPanel groupSource;
        private FileBrowser browserCho;
        private StatusStrip status;
        private ToolStripProgressBar toolStripProgress;
        private ToolStripStatusLabel toolStripLabelCancel;
        private ToolStripStatusLabel toolStripLabelBegin;
    }
}
