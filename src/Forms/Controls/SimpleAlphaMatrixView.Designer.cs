namespace BRASATEC.Forms.Controls
{
    partial class SimpleAlphaMatrixView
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
            this.rdpCovariates = new CheckBoxPanel();
            this.viewCovariates = new CovariateInfoView();
            this.rdpCovariates.SuspendLayout();
            this.SuspendLayout();
            // 
            // rdpCovariates
            // 
            this.rdpCovariates.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.rdpCovariates.BackColor = System.Drawing.SystemColors.Window;
            this.rdpCovariates.ButtonAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            this.rdpCovariates.CloseGlyphAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;
            this.rdpCovariates.Controls.Add(this.viewCovariates);
            this.rdpCovariates.HeaderEndColor = System.Drawing.SystemColors.ControlLightLight;
            this.rdpCovariates.HeaderStartColor = System.Drawing.SystemColors.Control;
            this.rdpCovariates.HeaderTextAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Left;
            this.rdpCovariates.Location = new System.Drawing.Point(0, 0);
            this.rdpCovariates.Margin = new System.Windows.Forms.Padding(0);
            this.rdpCovariates.Name = "rdpCovariates";
            this.rdpCovariates.Size = new System.Drawing.Size(580, 400);
            this.rdpCovariates.TabIndex = 5;
            this.rdpCovariates.TabStop = false;
            this.rdpCovariates.Text = "Use covariates";
            this.rdpCovariates.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.rdpCovariates_HeightChanged);
            this.rdpCovariates.CheckedChanged += new System.EventHandler(this.rdpCovariates_CheckedChanged);
            // 
            // viewCovariates
            // 
            this.viewCovariates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewCovariates.Location = new System.Drawing.Point(0, 20);
            this.viewCovariates.Name = "viewCovariates";
            this.viewCovariates.ReadOnly = false;
            this.viewCovariates.Size = new System.Drawing.Size(580, 380);
            this.viewCovariates.TabIndex = 0;
            // 
            // SimpleAlphaMatrixView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.rdpCovariates);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SimpleAlphaMatrixView";
            this.Size = new System.Drawing.Size(580, 400);
            this.rdpCovariates.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private CheckBoxPanel rdpCovariates;
        private CovariateInfoView viewCovariates;
    }
}
