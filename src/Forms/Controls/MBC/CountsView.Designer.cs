namespace BRASATEC.Forms.Controls.MBC
{
	partial class CountsView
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

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CountsView));
			this.toolbar = new System.Windows.Forms.ToolStrip();
			this.tsbtRunCounts = new System.Windows.Forms.ToolStripButton();
			this.tsbtPrecision = new System.Windows.Forms.ToolStripDropDownButton();
			this.menuItemPrecision0 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision1 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision2 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision3 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision4 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision5 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision6 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision7 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision8 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision9 = new System.Windows.Forms.ToolStripMenuItem();
			this.menuItemPrecision10 = new System.Windows.Forms.ToolStripMenuItem();
			this.tsbtSaveCounts = new System.Windows.Forms.ToolStripButton();
			this.tsbtPopup = new System.Windows.Forms.ToolStripButton();
			this.splitCounts = new System.Windows.Forms.SplitContainer();
			this.viewCountsSettings = new CountsSettingsView();
			this.viewCountsReport = new BRASATEC.Forms.Controls.Analysis.ReportGrid();
			this.toolbar.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitCounts)).BeginInit();
			this.splitCounts.Panel1.SuspendLayout();
			this.splitCounts.Panel2.SuspendLayout();
			this.splitCounts.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolbar
			// 
			this.toolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.tsbtRunCounts,
			this.tsbtPrecision,
			this.tsbtSaveCounts,
			this.tsbtPopup});
			this.toolbar.Location = new System.Drawing.Point(0, 0);
			this.toolbar.Name = "toolbar";
			this.toolbar.Size = new System.Drawing.Size(800, 25);
			this.toolbar.TabIndex = 0;
			this.toolbar.Text = "toolStrip1";
			// 
			// tsbtRunCounts
			// 
			this.tsbtRunCounts.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRunCounts.Image")));
			this.tsbtRunCounts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtRunCounts.Name = "tsbtRunCounts";
			this.tsbtRunCounts.Size = new System.Drawing.Size(89, 22);
			this.tsbtRunCounts.Text = "Run Counts";
			// 
			// tsbtPrecision
			// 
			this.tsbtPrecision.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.menuItemPrecision0,
			this.menuItemPrecision1,
			this.menuItemPrecision2,
			this.menuItemPrecision3,
			this.menuItemPrecision4,
			this.menuItemPrecision5,
			this.menuItemPrecision6,
			this.menuItemPrecision7,
			this.menuItemPrecision8,
			this.menuItemPrecision9,
			this.menuItemPrecision10});
			this.tsbtPrecision.Image = ((System.Drawing.Image)(resources.GetObject("tsbtPrecision.Image")));
			this.tsbtPrecision.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtPrecision.MergeAction = System.Windows.Forms.MergeAction.Insert;
			this.tsbtPrecision.MergeIndex = 12;
			this.tsbtPrecision.Name = "tsbtPrecision";
			this.tsbtPrecision.Size = new System.Drawing.Size(84, 22);
			this.tsbtPrecision.Text = "Precision";
			this.tsbtPrecision.ToolTipText = "Set the decimal places of precision";
			// 
			// menuItemPrecision0
			// 
			this.menuItemPrecision0.CheckOnClick = true;
			this.menuItemPrecision0.Name = "menuItemPrecision0";
			this.menuItemPrecision0.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision0.Text = "0";
			this.menuItemPrecision0.Click += new System.EventHandler(this.menuItemPrecision0_Click);
			// 
			// menuItemPrecision1
			// 
			this.menuItemPrecision1.CheckOnClick = true;
			this.menuItemPrecision1.Name = "menuItemPrecision1";
			this.menuItemPrecision1.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision1.Text = "1";
			this.menuItemPrecision1.Click += new System.EventHandler(this.menuItemPrecision1_Click);
			// 
			// menuItemPrecision2
			// 
			this.menuItemPrecision2.Checked = true;
			this.menuItemPrecision2.CheckOnClick = true;
			this.menuItemPrecision2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.menuItemPrecision2.Name = "menuItemPrecision2";
			this.menuItemPrecision2.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision2.Text = "2";
			this.menuItemPrecision2.Click += new System.EventHandler(this.menuItemPrecision2_Click);
			// 
			// menuItemPrecision3
			// 
			this.menuItemPrecision3.CheckOnClick = true;
			this.menuItemPrecision3.Name = "menuItemPrecision3";
			this.menuItemPrecision3.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision3.Text = "3";
			this.menuItemPrecision3.Click += new System.EventHandler(this.menuItemPrecision3_Click);
			// 
			// menuItemPrecision4
			// 
			this.menuItemPrecision4.CheckOnClick = true;
			this.menuItemPrecision4.Name = "menuItemPrecision4";
			this.menuItemPrecision4.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision4.Text = "4";
			this.menuItemPrecision4.Click += new System.EventHandler(this.menuItemPrecision4_Click);
			// 
			// menuItemPrecision5
			// 
			this.menuItemPrecision5.CheckOnClick = true;
			this.menuItemPrecision5.Name = "menuItemPrecision5";
			this.menuItemPrecision5.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision5.Text = "5";
			this.menuItemPrecision5.Click += new System.EventHandler(this.menuItemPrecision5_Click);
			// 
			// menuItemPrecision6
			// 
			this.menuItemPrecision6.CheckOnClick = true;
			this.menuItemPrecision6.Name = "menuItemPrecision6";
			this.menuItemPrecision6.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision6.Text = "6";
			this.menuItemPrecision6.Click += new System.EventHandler(this.menuItemPrecision6_Click);
			// 
			// menuItemPrecision7
			// 
			this.menuItemPrecision7.CheckOnClick = true;
			this.menuItemPrecision7.Name = "menuItemPrecision7";
			this.menuItemPrecision7.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision7.Text = "7";
			this.menuItemPrecision7.Click += new System.EventHandler(this.menuItemPrecision7_Click);
			// 
			// menuItemPrecision8
			// 
			this.menuItemPrecision8.CheckOnClick = true;
			this.menuItemPrecision8.Name = "menuItemPrecision8";
			this.menuItemPrecision8.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision8.Text = "8";
			this.menuItemPrecision8.Click += new System.EventHandler(this.menuItemPrecision8_Click);
			// 
			// menuItemPrecision9
			// 
			this.menuItemPrecision9.CheckOnClick = true;
			this.menuItemPrecision9.Name = "menuItemPrecision9";
			this.menuItemPrecision9.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision9.Text = "9";
			this.menuItemPrecision9.Click += new System.EventHandler(this.menuItemPrecision9_Click);
			// 
			// menuItemPrecision10
			// 
			this.menuItemPrecision10.CheckOnClick = true;
			this.menuItemPrecision10.Name = "menuItemPrecision10";
			this.menuItemPrecision10.Size = new System.Drawing.Size(86, 22);
			this.menuItemPrecision10.Text = "10";
			this.menuItemPrecision10.Click += new System.EventHandler(this.menuItemPrecision10_Click);
			// 
			// tsbtSaveCounts
			// 
			this.tsbtSaveCounts.Image = ((System.Drawing.Image)(resources.GetObject("tsbtSaveCounts.Image")));
			this.tsbtSaveCounts.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtSaveCounts.Name = "tsbtSaveCounts";
			this.tsbtSaveCounts.Size = new System.Drawing.Size(98, 22);
			this.tsbtSaveCounts.Text = "Save Report...";
			// 
			// tsbtPopup
			// 
			this.tsbtPopup.Image = ((System.Drawing.Image)(resources.GetObject("tsbtPopup.Image")));
			this.tsbtPopup.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbtPopup.Name = "tsbtPopup";
			this.tsbtPopup.Size = new System.Drawing.Size(144, 22);
			this.tsbtPopup.Text = "Show results in popup";
			this.tsbtPopup.ToolTipText = "Show counts results in a popup window";
			this.tsbtPopup.Click += new System.EventHandler(this.tsbtPopup_Click);
			// 
			// splitCounts
			// 
			this.splitCounts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitCounts.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitCounts.Location = new System.Drawing.Point(0, 25);
			this.splitCounts.Name = "splitCounts";
			// 
			// splitCounts.Panel1
			// 
			this.splitCounts.Panel1.Controls.Add(this.viewCountsSettings);
			this.splitCounts.Panel1MinSize = 250;
			// 
			// splitCounts.Panel2
			// 
			this.splitCounts.Panel2.Controls.Add(this.viewCountsReport);
			this.splitCounts.Size = new System.Drawing.Size(800, 575);
			this.splitCounts.SplitterDistance = 270;
			this.splitCounts.TabIndex = 1;
			// 
			// viewCountsSettings
			// 
			this.viewCountsSettings.AutoScroll = true;
			this.viewCountsSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewCountsSettings.Location = new System.Drawing.Point(0, 0);
			this.viewCountsSettings.Name = "viewCountsSettings";
			this.viewCountsSettings.Size = new System.Drawing.Size(270, 575);
			this.viewCountsSettings.TabIndex = 0;
			// 
			// viewCountsReport
			// 
			this.viewCountsReport.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.viewCountsReport.Dock = System.Windows.Forms.DockStyle.Fill;
			this.viewCountsReport.Location = new System.Drawing.Point(0, 0);
			this.viewCountsReport.Name = "viewCountsReport";
			this.viewCountsReport.Size = new System.Drawing.Size(526, 575);
			this.viewCountsReport.TabIndex = 0;
			// 
			// CountsView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.splitCounts);
			this.Controls.Add(this.toolbar);
			this.Name = "CountsView";
			this.Size = new System.Drawing.Size(800, 600);
			this.toolbar.ResumeLayout(false);
			this.toolbar.PerformLayout();
			this.splitCounts.Panel1.ResumeLayout(false);
			this.splitCounts.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitCounts)).EndInit();
			this.splitCounts.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ToolStrip toolbar;
		private System.Windows.Forms.ToolStripButton tsbtRunCounts;
		private System.Windows.Forms.ToolStripButton tsbtSaveCounts;
		private System.Windows.Forms.SplitContainer splitCounts;
		private CountsSettingsView viewCountsSettings;
		private BRASATEC.Forms.Controls.Analysis.ReportGrid viewCountsReport;
		private System.Windows.Forms.ToolStripDropDownButton tsbtPrecision;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision0;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision1;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision2;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision3;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision4;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision5;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision6;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision7;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision8;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision9;
		private System.Windows.Forms.ToolStripMenuItem menuItemPrecision10;
		private System.Windows.Forms.ToolStripButton tsbtPopup;
	}
}
