namespace BRASATEC.Forms.Controls.MBC {
    partial class ModelSettingsView {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ModelSettingsView));
            this.tabStripModelSettings = new BRASATEC.Forms.Controls.TabStrip();
            this.tabModels = new BRASATEC.Forms.Controls.TabStripItem();
            this.viewModel = new SubModelGrid();
            this.tabGeneral = new BRASATEC.Forms.Controls.TabStripItem();
            this.viewGeneralSettings = new GeneralModelSettingsView();
            this.tabLogitSettings = new BRASATEC.Forms.Controls.TabStripItem();
            this.viewLogitSettings = new LogitSettingsView();
            this.tabHBSettings = new BRASATEC.Forms.Controls.TabStripItem();
            this.viewHBSettings = new HBSettingsView();
            this.toolsGeneral = new System.Windows.Forms.ToolStrip();
            this.tsbtRestoreGeneral = new System.Windows.Forms.ToolStripButton();
            this.tsbtRestoreLogit = new System.Windows.Forms.ToolStripButton();
            this.tsbtRestoreHB = new System.Windows.Forms.ToolStripButton();
            this.tsbtApplyLogit = new System.Windows.Forms.ToolStripButton();
            this.tsbtApplyHB = new System.Windows.Forms.ToolStripButton();
            ((System.ComponentModel.ISupportInitialize)(this.tabStripModelSettings)).BeginInit();
            this.tabStripModelSettings.SuspendLayout();
            this.tabModels.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabLogitSettings.SuspendLayout();
            this.tabHBSettings.SuspendLayout();
            this.toolsGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabStripModelSettings
            // 
            this.tabStripModelSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabStripModelSettings.Items.AddRange(new BRASATEC.Forms.Controls.TabStripItem[] {
            this.tabModels,
            this.tabGeneral,
            this.tabLogitSettings,
            this.tabHBSettings});
            this.tabStripModelSettings.Location = new System.Drawing.Point(0, 0);
            this.tabStripModelSettings.Name = "tabStripModelSettings";
            this.tabStripModelSettings.ShowOverflowGlyph = BRASATEC.Forms.Controls.TabStrip.ShowOverflowGlyphOptions.Never;
            this.tabStripModelSettings.Size = new System.Drawing.Size(800, 575);
            this.tabStripModelSettings.TabBackColor = System.Drawing.SystemColors.Window;
            this.tabStripModelSettings.TabIndex = 0;
            this.tabStripModelSettings.Text = "Project";
            this.tabStripModelSettings.SelectedItemChanged += new System.EventHandler(this.tabStripModelSettings_SelectedItemChanged);
            // 
            // tabModels
            // 
            this.tabModels.Controls.Add(this.viewModel);
            this.tabModels.Name = "tabModels";
            this.tabModels.Size = new System.Drawing.Size(798, 554);
            this.tabModels.TabIndex = 0;
            this.tabModels.Title = "Variable Codings";
            // 
            // viewModel
            // 
            this.viewModel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewModel.Location = new System.Drawing.Point(0, 0);
            this.viewModel.Name = "viewModel";
            this.viewModel.Size = new System.Drawing.Size(798, 554);
            this.viewModel.TabIndex = 0;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.viewGeneralSettings);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Size = new System.Drawing.Size(798, 554);
            this.tabGeneral.TabIndex = 1;
            this.tabGeneral.Title = "Model Settings";
            // 
            // viewGeneralSettings
            // 
            this.viewGeneralSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewGeneralSettings.Location = new System.Drawing.Point(0, 0);
            this.viewGeneralSettings.Margin = new System.Windows.Forms.Padding(0);
            this.viewGeneralSettings.Name = "viewGeneralSettings";
            this.viewGeneralSettings.Size = new System.Drawing.Size(798, 554);
            this.viewGeneralSettings.TabIndex = 0;
            // 
            // tabLogitSettings
            // 
            this.tabLogitSettings.Controls.Add(this.viewLogitSettings);
            this.tabLogitSettings.Name = "tabLogitSettings";
            this.tabLogitSettings.Size = new System.Drawing.Size(798, 554);
            this.tabLogitSettings.TabIndex = 2;
            this.tabLogitSettings.Title = "Logit Settings";
            // 
            // viewLogitSettings
            // 
            this.viewLogitSettings.AutoScroll = true;
            this.viewLogitSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewLogitSettings.Location = new System.Drawing.Point(0, 0);
            this.viewLogitSettings.Margin = new System.Windows.Forms.Padding(0);
            this.viewLogitSettings.Name = "viewLogitSettings";
            this.viewLogitSettings.Size = new System.Drawing.Size(798, 554);
            this.viewLogitSettings.TabIndex = 0;
            // 
            // tabHBSettings
            // 
            this.tabHBSettings.Controls.Add(this.viewHBSettings);
            this.tabHBSettings.Name = "tabHBSettings";
            this.tabHBSettings.Size = new System.Drawing.Size(798, 554);
            this.tabHBSettings.TabIndex = 3;
            this.tabHBSettings.Title = "HB Settings";
            // 
            // viewHBSettings
            // 
            this.viewHBSettings.AutoScroll = true;
            this.viewHBSettings.CovariatesClosed = false;
            this.viewHBSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewHBSettings.Location = new System.Drawing.Point(0, 0);
            this.viewHBSettings.Margin = new System.Windows.Forms.Padding(0);
            this.viewHBSettings.Name = "viewHBSettings";
            this.viewHBSettings.Size = new System.Drawing.Size(798, 827);
            this.viewHBSettings.TabIndex = 0;
            // 
            // toolsGeneral
            // 
            this.toolsGeneral.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolsGeneral.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolsGeneral.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtRestoreGeneral,
            this.tsbtRestoreLogit,
            this.tsbtRestoreHB,
            this.tsbtApplyLogit,
            this.tsbtApplyHB});
            this.toolsGeneral.Location = new System.Drawing.Point(0, 575);
            this.toolsGeneral.Name = "toolsGeneral";
            this.toolsGeneral.Size = new System.Drawing.Size(800, 25);
            this.toolsGeneral.TabIndex = 1;
            this.toolsGeneral.Text = "toolsGeneral";
            // 
            // tsbtRestoreGeneral
            // 
            this.tsbtRestoreGeneral.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRestoreGeneral.Image")));
            this.tsbtRestoreGeneral.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRestoreGeneral.Name = "tsbtRestoreGeneral";
            this.tsbtRestoreGeneral.Size = new System.Drawing.Size(112, 22);
            this.tsbtRestoreGeneral.Text = "Restore Defaults";
            this.tsbtRestoreGeneral.ToolTipText = "Restore the default settings on this tab";
            this.tsbtRestoreGeneral.Click += new System.EventHandler(this.tsbtRestoreGeneral_Click);
            // 
            // tsbtRestoreLogit
            // 
            this.tsbtRestoreLogit.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRestoreLogit.Image")));
            this.tsbtRestoreLogit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRestoreLogit.Name = "tsbtRestoreLogit";
            this.tsbtRestoreLogit.Size = new System.Drawing.Size(112, 22);
            this.tsbtRestoreLogit.Text = "Restore Defaults";
            this.tsbtRestoreLogit.ToolTipText = "Restore the default settings on this tab";
            this.tsbtRestoreLogit.Click += new System.EventHandler(this.tsbtRestoreLogit_Click);
            // 
            // tsbtRestoreHB
            // 
            this.tsbtRestoreHB.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRestoreHB.Image")));
            this.tsbtRestoreHB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRestoreHB.Name = "tsbtRestoreHB";
            this.tsbtRestoreHB.Size = new System.Drawing.Size(112, 22);
            this.tsbtRestoreHB.Text = "Restore Defaults";
            this.tsbtRestoreHB.ToolTipText = "Restore the default settings on this tab";
            this.tsbtRestoreHB.Click += new System.EventHandler(this.tsbtRestoreHB_Click);
            // 
            // tsbtApplyLogit
            // 
            this.tsbtApplyLogit.Image = ((System.Drawing.Image)(resources.GetObject("tsbtApplyLogit.Image")));
            this.tsbtApplyLogit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtApplyLogit.Name = "tsbtApplyLogit";
            this.tsbtApplyLogit.Size = new System.Drawing.Size(87, 22);
            this.tsbtApplyLogit.Text = "Apply to all";
            this.tsbtApplyLogit.ToolTipText = "Apply these settings to the other models";
            this.tsbtApplyLogit.Click += new System.EventHandler(this.tsbtApplyLogit_Click);
            // 
            // tsbtApplyHB
            // 
            this.tsbtApplyHB.Image = ((System.Drawing.Image)(resources.GetObject("tsbtApplyHB.Image")));
            this.tsbtApplyHB.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtApplyHB.Name = "tsbtApplyHB";
            this.tsbtApplyHB.Size = new System.Drawing.Size(87, 22);
            this.tsbtApplyHB.Text = "Apply to all";
            this.tsbtApplyHB.ToolTipText = "Apply these settings to the other models";
            this.tsbtApplyHB.Click += new System.EventHandler(this.tsbtApplyHB_Click);
            // 
            // ModelSettingsView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.tabStripModelSettings);
            this.Controls.Add(this.toolsGeneral);
            this.Name = "ModelSettingsView";
            this.Size = new System.Drawing.Size(800, 600);
            ((System.ComponentModel.ISupportInitialize)(this.tabStripModelSettings)).EndInit();
            this.tabStripModelSettings.ResumeLayout(false);
            this.tabModels.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabLogitSettings.ResumeLayout(false);
            this.tabHBSettings.ResumeLayout(false);
            this.toolsGeneral.ResumeLayout(false);
            this.toolsGeneral.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private BRASATEC.Forms.Controls.TabStrip tabStripModelSettings;
        private BRASATEC.Forms.Controls.TabStripItem tabModels;
        private BRASATEC.Forms.Controls.TabStripItem tabHBSettings;
        private HBSettingsView viewHBSettings;
        private SubModelGrid viewModel;
        private BRASATEC.Forms.Controls.TabStripItem tabLogitSettings;
        private LogitSettingsView viewLogitSettings;
        private BRASATEC.Forms.Controls.TabStripItem tabGeneral;
        private GeneralModelSettingsView viewGeneralSettings;
        private System.Windows.Forms.ToolStrip toolsGeneral;
        private System.Windows.Forms.ToolStripButton tsbtRestoreGeneral;
        private System.Windows.Forms.ToolStripButton tsbtRestoreLogit;
        private System.Windows.Forms.ToolStripButton tsbtRestoreHB;
        private System.Windows.Forms.ToolStripButton tsbtApplyLogit;
        private System.Windows.Forms.ToolStripButton tsbtApplyHB;
    }
}
