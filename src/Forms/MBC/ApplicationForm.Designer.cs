namespace BRASATEC.Forms.MBC
{
    partial class ApplicationForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationForm));
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.menuItemFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemFileOpenRecent = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorFileExit = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemEditPreferences = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpOnlineHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpProductManual = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorHelpLinks = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemHelpValletecSoftware = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpRequestSupport = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpCheckNewVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpVersionHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAcademic = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemHelpAcadUse = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparatorAbout = new System.Windows.Forms.ToolStripSeparator();
            this.menuItemHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemHelpLicense = new System.Windows.Forms.ToolStripMenuItem();
            this.viewProject = new BRASATEC.Forms.Controls.MBC.ProjectView();
            this.timerUpdate = new System.Windows.Forms.Timer(this.components);
            this.statusMain = new BRASATEC.Forms.Controls.MultiStatusStrip();
            this.menuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuMain
            // 
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFile,
            this.menuItemEdit,
            this.menuItemHelp});
            this.menuMain.Location = new System.Drawing.Point(0, 0);
            this.menuMain.Name = "menuMain";
            this.menuMain.Size = new System.Drawing.Size(984, 24);
            this.menuMain.TabIndex = 3;
            this.menuMain.Text = "menuMain";
            // 
            // menuItemFile
            // 
            this.menuItemFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemFileOpen,
            this.menuItemFileOpenRecent,
            this.toolStripSeparatorFileExit,
            this.menuItemFileExit});
            this.menuItemFile.Name = "menuItemFile";
            this.menuItemFile.Size = new System.Drawing.Size(37, 20);
            this.menuItemFile.Text = "&File";
            // 
            // menuItemFileOpen
            // 
            this.menuItemFileOpen.Name = "menuItemFileOpen";
            this.menuItemFileOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.menuItemFileOpen.Size = new System.Drawing.Size(155, 22);
            this.menuItemFileOpen.Text = "&Open...";
            this.menuItemFileOpen.Click += new System.EventHandler(this.menuItemFileOpen_Click);
            // 
            // menuItemFileOpenRecent
            // 
            this.menuItemFileOpenRecent.Name = "menuItemFileOpenRecent";
            this.menuItemFileOpenRecent.Size = new System.Drawing.Size(155, 22);
            this.menuItemFileOpenRecent.Text = "Open &Recent";
            // 
            // toolStripSeparatorFileExit
            // 
            this.toolStripSeparatorFileExit.Name = "toolStripSeparatorFileExit";
            this.toolStripSeparatorFileExit.Size = new System.Drawing.Size(152, 6);
            // 
            // menuItemFileExit
            // 
            this.menuItemFileExit.Name = "menuItemFileExit";
            this.menuItemFileExit.Size = new System.Drawing.Size(155, 22);
            this.menuItemFileExit.Text = "&Exit";
            this.menuItemFileExit.Click += new System.EventHandler(this.menuItemFileExit_Click);
            // 
            // menuItemEdit
            // 
            this.menuItemEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemEditPreferences});
            this.menuItemEdit.Name = "menuItemEdit";
            this.menuItemEdit.Size = new System.Drawing.Size(39, 20);
            this.menuItemEdit.Text = "&Edit";
            // 
            // menuItemEditPreferences
            // 
            this.menuItemEditPreferences.MergeIndex = 5;
            this.menuItemEditPreferences.Name = "menuItemEditPreferences";
            this.menuItemEditPreferences.Size = new System.Drawing.Size(144, 22);
            this.menuItemEditPreferences.Text = "P&references...";
            this.menuItemEditPreferences.Click += new System.EventHandler(this.menuItemEditPreferences_Click);
            // 
            // menuItemHelp
            // 
            this.menuItemHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemHelpOnlineHelp,
            this.menuItemHelpProductManual,
            this.toolStripSeparatorHelpLinks,
            this.menuItemHelpValletecSoftware,
            this.menuItemHelpRequestSupport,
            this.menuItemHelpCheckNewVersion,
            this.menuItemHelpVersionHistory,
            this.toolStripSeparatorAcademic,
            this.menuItemHelpAcadUse,
            this.toolStripSeparatorAbout,
            this.menuItemHelpAbout,
            this.menuItemHelpLicense});
            this.menuItemHelp.Name = "menuItemHelp";
            this.menuItemHelp.Size = new System.Drawing.Size(44, 20);
            this.menuItemHelp.Text = "&Help";
            // 
            // menuItemHelpOnlineHelp
            // 
            this.menuItemHelpOnlineHelp.Name = "menuItemHelpOnlineHelp";
            this.menuItemHelpOnlineHelp.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpOnlineHelp.Text = "&Online Help";
            this.menuItemHelpOnlineHelp.Click += new System.EventHandler(this.menuItemHelpOnlineHelp_Click);
            // 
            // menuItemHelpProductManual
            // 
            this.menuItemHelpProductManual.Name = "menuItemHelpProductManual";
            this.menuItemHelpProductManual.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F1)));
            this.menuItemHelpProductManual.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpProductManual.Text = "&Product Manual (PDF)";
            this.menuItemHelpProductManual.Click += new System.EventHandler(this.menuItemHelpProductManual_Click);
            // 
            // toolStripSeparatorHelpLinks
            // 
            this.toolStripSeparatorHelpLinks.Name = "toolStripSeparatorHelpLinks";
            this.toolStripSeparatorHelpLinks.Size = new System.Drawing.Size(241, 6);
            // 
            // menuItemHelpValletecSoftware
            // 
            this.menuItemHelpValletecSoftware.Name = "menuItemHelpValletecSoftware";
            this.menuItemHelpValletecSoftware.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpValletecSoftware.Text = "&Valletec Software Homepage...";
            this.menuItemHelpValletecSoftware.Click += new System.EventHandler(this.menuItemHelpValletecSoftware_Click);
            // 
            // menuItemHelpRequestSupport
            // 
            this.menuItemHelpRequestSupport.Name = "menuItemHelpRequestSupport";
            this.menuItemHelpRequestSupport.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpRequestSupport.Text = "&Request Support via Email...";
            this.menuItemHelpRequestSupport.Click += new System.EventHandler(this.menuItemHelpRequestSupport_Click);
            // 
            // menuItemHelpCheckNewVersion
            // 
            this.menuItemHelpCheckNewVersion.Name = "menuItemHelpCheckNewVersion";
            this.menuItemHelpCheckNewVersion.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpCheckNewVersion.Text = "&Check for Newer Version...";
            this.menuItemHelpCheckNewVersion.Click += new System.EventHandler(this.menuItemHelpCheckNewVersion_Click);
            // 
            // menuItemHelpVersionHistory
            // 
            this.menuItemHelpVersionHistory.Name = "menuItemHelpVersionHistory";
            this.menuItemHelpVersionHistory.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpVersionHistory.Text = "&Version History...";
            this.menuItemHelpVersionHistory.Click += new System.EventHandler(this.menuItemHelpVersionHistory_Click);
            // 
            // toolStripSeparatorAcademic
            // 
            this.toolStripSeparatorAcademic.Name = "toolStripSeparatorAcademic";
            this.toolStripSeparatorAcademic.Size = new System.Drawing.Size(241, 6);
            // 
            // menuItemHelpAcadUse
            // 
            this.menuItemHelpAcadUse.Name = "menuItemHelpAcadUse";
            this.menuItemHelpAcadUse.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpAcadUse.Text = "Academic &Use Restriction...";
            this.menuItemHelpAcadUse.Click += new System.EventHandler(this.menuItemHelpAcadUse_Click);
            // 
            // toolStripSeparatorAbout
            // 
            this.toolStripSeparatorAbout.Name = "toolStripSeparatorAbout";
            this.toolStripSeparatorAbout.Size = new System.Drawing.Size(241, 6);
            // 
            // menuItemHelpAbout
            // 
            this.menuItemHelpAbout.Name = "menuItemHelpAbout";
            this.menuItemHelpAbout.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpAbout.Text = "&About MBC...";
            this.menuItemHelpAbout.Click += new System.EventHandler(this.menuItemHelpAbout_Click);
            // 
            // menuItemHelpLicense
            // 
            this.menuItemHelpLicense.Name = "menuItemHelpLicense";
            this.menuItemHelpLicense.Size = new System.Drawing.Size(244, 22);
            this.menuItemHelpLicense.Text = "&License Information...";
            this.menuItemHelpLicense.Click += new System.EventHandler(this.menuItemHelpLicense_Click);
            // 
            // viewProject
            // 
            this.viewProject.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewProject.Enabled = false;
            this.viewProject.Location = new System.Drawing.Point(0, 24);
            this.viewProject.Name = "viewProject";
            this.viewProject.Size = new System.Drawing.Size(984, 665);
            this.viewProject.TabIndex = 5;
            // 
            // timerUpdate
            // 
            this.timerUpdate.Enabled = true;
            this.timerUpdate.Tick += new System.EventHandler(this.timerUpdate_Tick);
            // 
            // statusMain
            // 
            this.statusMain.BackColor = System.Drawing.SystemColors.Control;
            this.statusMain.GripStyle = System.Windows.Forms.ToolStripGripStyle.Visible;
            this.statusMain.Location = new System.Drawing.Point(0, 689);
            this.statusMain.Name = "statusMain";
            this.statusMain.Size = new System.Drawing.Size(984, 23);
            this.statusMain.TabIndex = 4;
            // 
            // ApplicationForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(984, 712);
            this.Controls.Add(this.viewProject);
            this.Controls.Add(this.menuMain);
            this.Controls.Add(this.statusMain);
            this.DoubleBuffered = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuMain;
            this.MinimumSize = new System.Drawing.Size(850, 560);
            this.Name = "ApplicationForm";
            this.Text = "Valletec Software MBC";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ApplicationForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ApplicationForm_FormClosed);
            this.Load += new System.EventHandler(this.ApplicationForm_Load);
            this.menuMain.ResumeLayout(false);
            this.menuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BRASATEC.Forms.Controls.MultiStatusStrip statusMain;
        private System.Windows.Forms.MenuStrip menuMain;
        private System.Windows.Forms.ToolStripMenuItem menuItemFile;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileOpen;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileOpenRecent;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorFileExit;
        private System.Windows.Forms.ToolStripMenuItem menuItemFileExit;
        private System.Windows.Forms.ToolStripMenuItem menuItemEdit;
        private System.Windows.Forms.ToolStripMenuItem menuItemEditPreferences;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelp;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpOnlineHelp;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpProductManual;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorHelpLinks;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpValletecSoftware;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpRequestSupport;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpCheckNewVersion;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAcademic;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpAcadUse;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAbout;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem menuItemHelpLicense;
        private BRASATEC.Forms.Controls.MBC.ProjectView viewProject;
        private System.Windows.Forms.Timer timerUpdate;


        private System.Windows.Forms.ToolStripMenuItem menuItemHelpVersionHistory;



    }
}
