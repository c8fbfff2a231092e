namespace BRASATEC.Forms.Controls.MBC
{
    partial class HBSettingsView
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
            this.numRandomSeed = new NumberSetting();
            this.numSkipLog = new NumberSetting();
            this.numSkipDraws = new NumberSetting();
            this.numSavedDraws = new NumberSetting();
            this.numBurnInIterations = new NumberSetting();
            this.lblIterSummary = new System.Windows.Forms.Label();
            this.groupIterations = new GroupPanel();
            this.panelIterations = new System.Windows.Forms.Panel();
            this.numSkipGraph = new NumberSetting();
            this.groupOther = new GroupPanel();
            this.panelOther = new System.Windows.Forms.Panel();
            this.numTargetAcceptance = new NumberSetting();
            this.groupAlpha = new GroupPanel();
            this.viewAlphaMatrix = new SimpleAlphaMatrixView();
            this.groupCovMatrix = new GroupPanel();
            this.panelCovMatrix = new System.Windows.Forms.Panel();
            this.numPriorDegreesOfFreedom = new NumberSetting();
            this.numPriorVariance = new NumberSetting();
            this.groupIterations.SuspendLayout();
            this.panelIterations.SuspendLayout();
            this.groupOther.SuspendLayout();
            this.panelOther.SuspendLayout();
            this.groupAlpha.SuspendLayout();
            this.groupCovMatrix.SuspendLayout();
            this.panelCovMatrix.SuspendLayout();
            this.SuspendLayout();
            // 
            // numRandomSeed
            // 
            this.numRandomSeed.AllowDecimal = false;
            this.numRandomSeed.AllowNegative = false;
            this.numRandomSeed.Default = 0D;
            this.numRandomSeed.ErrorColor = System.Drawing.Color.Red;
            this.numRandomSeed.Location = new System.Drawing.Point(6, 34);
            this.numRandomSeed.Max = 0D;
            this.numRandomSeed.Min = 0D;
            this.numRandomSeed.Name = "numRandomSeed";
            this.numRandomSeed.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numRandomSeed.NumberFieldWidth = 75;
            this.numRandomSeed.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numRandomSeed.Size = new System.Drawing.Size(388, 20);
            this.numRandomSeed.TabIndex = 1;
            this.numRandomSeed.Text = "Starting seed (0 = use random)";
            this.numRandomSeed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numRandomSeed.TextColor = System.Drawing.SystemColors.ControlText;
            this.numRandomSeed.Value = 0D;
            // 
            // numSkipLog
            // 
            this.numSkipLog.AllowDecimal = false;
            this.numSkipLog.AllowNegative = false;
            this.numSkipLog.Default = 0D;
            this.numSkipLog.ErrorColor = System.Drawing.Color.Red;
            this.numSkipLog.Location = new System.Drawing.Point(6, 136);
            this.numSkipLog.Max = 0D;
            this.numSkipLog.Min = 0D;
            this.numSkipLog.Name = "numSkipLog";
            this.numSkipLog.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numSkipLog.NumberFieldWidth = 75;
            this.numSkipLog.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numSkipLog.Size = new System.Drawing.Size(388, 20);
            this.numSkipLog.TabIndex = 4;
            this.numSkipLog.Text = "Skip factor for printing in log file";
            this.numSkipLog.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numSkipLog.TextColor = System.Drawing.SystemColors.ControlText;
            this.numSkipLog.Value = 0D;
            // 
            // numSkipDraws
            // 
            this.numSkipDraws.AllowDecimal = false;
            this.numSkipDraws.AllowNegative = false;
            this.numSkipDraws.Default = 0D;
            this.numSkipDraws.ErrorColor = System.Drawing.Color.Red;
            this.numSkipDraws.Location = new System.Drawing.Point(6, 84);
            this.numSkipDraws.Max = 0D;
            this.numSkipDraws.Min = 0D;
            this.numSkipDraws.Name = "numSkipDraws";
            this.numSkipDraws.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numSkipDraws.NumberFieldWidth = 75;
            this.numSkipDraws.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numSkipDraws.Size = new System.Drawing.Size(388, 20);
            this.numSkipDraws.TabIndex = 2;
            this.numSkipDraws.Text = "Skip factor for saving random draws";
            this.numSkipDraws.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numSkipDraws.TextColor = System.Drawing.SystemColors.ControlText;
            this.numSkipDraws.Value = 0D;
            // 
            // numSavedDraws
            // 
            this.numSavedDraws.AllowDecimal = false;
            this.numSavedDraws.AllowNegative = false;
            this.numSavedDraws.Default = 0D;
            this.numSavedDraws.ErrorColor = System.Drawing.Color.Red;
            this.numSavedDraws.Location = new System.Drawing.Point(6, 32);
            this.numSavedDraws.Max = 0D;
            this.numSavedDraws.Min = 0D;
            this.numSavedDraws.Name = "numSavedDraws";
            this.numSavedDraws.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numSavedDraws.NumberFieldWidth = 75;
            this.numSavedDraws.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numSavedDraws.Size = new System.Drawing.Size(388, 20);
            this.numSavedDraws.TabIndex = 1;
            this.numSavedDraws.Text = "Number of draws to be used for each respondent";
            this.numSavedDraws.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numSavedDraws.TextColor = System.Drawing.SystemColors.ControlText;
            this.numSavedDraws.Value = 0D;
            // 
            // numBurnInIterations
            // 
            this.numBurnInIterations.AllowDecimal = false;
            this.numBurnInIterations.AllowNegative = false;
            this.numBurnInIterations.Default = 0D;
            this.numBurnInIterations.ErrorColor = System.Drawing.Color.Red;
            this.numBurnInIterations.Location = new System.Drawing.Point(6, 6);
            this.numBurnInIterations.Max = 0D;
            this.numBurnInIterations.Min = 0D;
            this.numBurnInIterations.Name = "numBurnInIterations";
            this.numBurnInIterations.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numBurnInIterations.NumberFieldWidth = 75;
            this.numBurnInIterations.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numBurnInIterations.Size = new System.Drawing.Size(388, 20);
            this.numBurnInIterations.TabIndex = 0;
            this.numBurnInIterations.Text = "Number of iterations before using results";
            this.numBurnInIterations.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numBurnInIterations.TextColor = System.Drawing.SystemColors.ControlText;
            this.numBurnInIterations.Value = 0D;
            // 
            // lblIterSummary
            // 
            this.lblIterSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIterSummary.ForeColor = System.Drawing.Color.Blue;
            this.lblIterSummary.Location = new System.Drawing.Point(6, 159);
            this.lblIterSummary.Name = "lblIterSummary";
            this.lblIterSummary.Size = new System.Drawing.Size(388, 48);
            this.lblIterSummary.TabIndex = 5;
            this.lblIterSummary.Text = "Estimation will run xxxxxxx iterations before assuming convergence, and then xxxxxxx iterations while saving each xth iteration, for a total of xxxxxx iterations.";
            // 
            // groupIterations
            // 
            this.groupIterations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupIterations.BackColor = System.Drawing.SystemColors.Window;
            this.groupIterations.Controls.Add(this.panelIterations);
            this.groupIterations.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupIterations.Location = new System.Drawing.Point(0, 0);
            this.groupIterations.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupIterations.Name = "groupIterations";
            this.groupIterations.Size = new System.Drawing.Size(500, 230);
            this.groupIterations.StartColor = System.Drawing.SystemColors.Control;
            this.groupIterations.TabIndex = 0;
            this.groupIterations.TabStop = false;
            this.groupIterations.Text = "Iterations";
            this.groupIterations.SizeChanged += new System.EventHandler(this.groupIterations_SizeChanged);
            // 
            // panelIterations
            // 
            this.panelIterations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelIterations.Controls.Add(this.numSkipGraph);
            this.panelIterations.Controls.Add(this.numSkipLog);
            this.panelIterations.Controls.Add(this.numBurnInIterations);
            this.panelIterations.Controls.Add(this.numSkipDraws);
            this.panelIterations.Controls.Add(this.numSavedDraws);
            this.panelIterations.Controls.Add(this.lblIterSummary);
            this.panelIterations.Location = new System.Drawing.Point(0, 20);
            this.panelIterations.Margin = new System.Windows.Forms.Padding(0);
            this.panelIterations.Name = "panelIterations";
            this.panelIterations.Padding = new System.Windows.Forms.Padding(3);
            this.panelIterations.Size = new System.Drawing.Size(400, 210);
            this.panelIterations.TabIndex = 0;
            // 
            // numSkipGraph
            // 
            this.numSkipGraph.AllowDecimal = false;
            this.numSkipGraph.AllowNegative = false;
            this.numSkipGraph.Default = 0D;
            this.numSkipGraph.ErrorColor = System.Drawing.Color.Red;
            this.numSkipGraph.Location = new System.Drawing.Point(6, 110);
            this.numSkipGraph.Max = 0D;
            this.numSkipGraph.Min = 0D;
            this.numSkipGraph.Name = "numSkipGraph";
            this.numSkipGraph.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numSkipGraph.NumberFieldWidth = 75;
            this.numSkipGraph.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numSkipGraph.Size = new System.Drawing.Size(388, 20);
            this.numSkipGraph.TabIndex = 3;
            this.numSkipGraph.Text = "Skip factor for displaying in graph";
            this.numSkipGraph.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numSkipGraph.TextColor = System.Drawing.SystemColors.ControlText;
            this.numSkipGraph.Value = 0D;
            // 
            // groupOther
            // 
            this.groupOther.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupOther.BackColor = System.Drawing.SystemColors.Window;
            this.groupOther.Controls.Add(this.panelOther);
            this.groupOther.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupOther.Location = new System.Drawing.Point(0, 742);
            this.groupOther.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupOther.Name = "groupOther";
            this.groupOther.Size = new System.Drawing.Size(500, 85);
            this.groupOther.StartColor = System.Drawing.SystemColors.Control;
            this.groupOther.TabIndex = 3;
            this.groupOther.TabStop = false;
            this.groupOther.Text = "Miscellaneous";
            this.groupOther.SizeChanged += new System.EventHandler(this.groupOther_SizeChanged);
            // 
            // panelOther
            // 
            this.panelOther.Controls.Add(this.numTargetAcceptance);
            this.panelOther.Controls.Add(this.numRandomSeed);
            this.panelOther.Location = new System.Drawing.Point(0, 20);
            this.panelOther.Margin = new System.Windows.Forms.Padding(0);
            this.panelOther.Name = "panelOther";
            this.panelOther.Padding = new System.Windows.Forms.Padding(3);
            this.panelOther.Size = new System.Drawing.Size(400, 65);
            this.panelOther.TabIndex = 0;
            // 
            // numTargetAcceptance
            // 
            this.numTargetAcceptance.AllowDecimal = true;
            this.numTargetAcceptance.AllowNegative = false;
            this.numTargetAcceptance.Default = 0.3D;
            this.numTargetAcceptance.ErrorColor = System.Drawing.Color.Red;
            this.numTargetAcceptance.Location = new System.Drawing.Point(6, 8);
            this.numTargetAcceptance.Max = 0.99D;
            this.numTargetAcceptance.Min = 0.01D;
            this.numTargetAcceptance.Name = "numTargetAcceptance";
            this.numTargetAcceptance.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numTargetAcceptance.NumberFieldWidth = 75;
            this.numTargetAcceptance.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numTargetAcceptance.Size = new System.Drawing.Size(388, 20);
            this.numTargetAcceptance.TabIndex = 0;
            this.numTargetAcceptance.Text = "Target acceptance";
            this.numTargetAcceptance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numTargetAcceptance.TextColor = System.Drawing.SystemColors.ControlText;
            this.numTargetAcceptance.Value = 0.3D;
            // 
            // groupAlpha
            // 
            this.groupAlpha.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupAlpha.BackColor = System.Drawing.SystemColors.Window;
            this.groupAlpha.Controls.Add(this.viewAlphaMatrix);
            this.groupAlpha.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupAlpha.Location = new System.Drawing.Point(0, 317);
            this.groupAlpha.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupAlpha.Name = "groupAlpha";
            this.groupAlpha.Size = new System.Drawing.Size(500, 420);
            this.groupAlpha.StartColor = System.Drawing.SystemColors.Control;
            this.groupAlpha.TabIndex = 2;
            this.groupAlpha.TabStop = false;
            this.groupAlpha.Text = "Alpha Matrix";
            this.groupAlpha.SizeChanged += new System.EventHandler(this.groupAlpha_SizeChanged);
            // 
            // viewAlphaMatrix
            // 
            this.viewAlphaMatrix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.viewAlphaMatrix.CovariatesClosed = false;
            this.viewAlphaMatrix.Location = new System.Drawing.Point(0, 20);
            this.viewAlphaMatrix.Margin = new System.Windows.Forms.Padding(0);
            this.viewAlphaMatrix.Name = "viewAlphaMatrix";
            this.viewAlphaMatrix.Size = new System.Drawing.Size(500, 400);
            this.viewAlphaMatrix.TabIndex = 0;
            this.viewAlphaMatrix.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.viewAlphaMatrix_HeightChanged);
            this.viewAlphaMatrix.RefreshCovariates += new System.EventHandler(this.viewAlphaMatrix_RefreshCovariates);
            // 
            // groupCovMatrix
            // 
            this.groupCovMatrix.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupCovMatrix.BackColor = System.Drawing.SystemColors.Window;
            this.groupCovMatrix.Controls.Add(this.panelCovMatrix);
            this.groupCovMatrix.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupCovMatrix.Location = new System.Drawing.Point(0, 235);
            this.groupCovMatrix.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupCovMatrix.Name = "groupCovMatrix";
            this.groupCovMatrix.Size = new System.Drawing.Size(500, 77);
            this.groupCovMatrix.StartColor = System.Drawing.SystemColors.Control;
            this.groupCovMatrix.TabIndex = 1;
            this.groupCovMatrix.TabStop = false;
            this.groupCovMatrix.Text = "Covariance Matrix";
            this.groupCovMatrix.SizeChanged += new System.EventHandler(this.groupCovMatrix_SizeChanged);
            // 
            // panelCovMatrix
            // 
            this.panelCovMatrix.Controls.Add(this.numPriorDegreesOfFreedom);
            this.panelCovMatrix.Controls.Add(this.numPriorVariance);
            this.panelCovMatrix.Location = new System.Drawing.Point(0, 20);
            this.panelCovMatrix.Name = "panelCovMatrix";
            this.panelCovMatrix.Padding = new System.Windows.Forms.Padding(3);
            this.panelCovMatrix.Size = new System.Drawing.Size(400, 57);
            this.panelCovMatrix.TabIndex = 0;
            // 
            // numPriorDegreesOfFreedom
            // 
            this.numPriorDegreesOfFreedom.AllowDecimal = false;
            this.numPriorDegreesOfFreedom.AllowNegative = false;
            this.numPriorDegreesOfFreedom.Default = 2D;
            this.numPriorDegreesOfFreedom.ErrorColor = System.Drawing.Color.Red;
            this.numPriorDegreesOfFreedom.Location = new System.Drawing.Point(6, 6);
            this.numPriorDegreesOfFreedom.Max = 0D;
            this.numPriorDegreesOfFreedom.Min = 0D;
            this.numPriorDegreesOfFreedom.Name = "numPriorDegreesOfFreedom";
            this.numPriorDegreesOfFreedom.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numPriorDegreesOfFreedom.NumberFieldWidth = 75;
            this.numPriorDegreesOfFreedom.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numPriorDegreesOfFreedom.Size = new System.Drawing.Size(388, 20);
            this.numPriorDegreesOfFreedom.TabIndex = 0;
            this.numPriorDegreesOfFreedom.Text = "Prior degrees of freedom";
            this.numPriorDegreesOfFreedom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numPriorDegreesOfFreedom.TextColor = System.Drawing.SystemColors.ControlText;
            this.numPriorDegreesOfFreedom.Value = 0D;
            // 
            // numPriorVariance
            // 
            this.numPriorVariance.AllowDecimal = true;
            this.numPriorVariance.AllowNegative = false;
            this.numPriorVariance.Default = 2D;
            this.numPriorVariance.ErrorColor = System.Drawing.Color.Red;
            this.numPriorVariance.Location = new System.Drawing.Point(6, 32);
            this.numPriorVariance.Max = 0D;
            this.numPriorVariance.Min = 0D;
            this.numPriorVariance.Name = "numPriorVariance";
            this.numPriorVariance.NumberFieldAlign = NumberSetting.NumberFieldAlignment.Right;
            this.numPriorVariance.NumberFieldWidth = 75;
            this.numPriorVariance.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numPriorVariance.Size = new System.Drawing.Size(388, 20);
            this.numPriorVariance.TabIndex = 1;
            this.numPriorVariance.Text = "Prior variance";
            this.numPriorVariance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numPriorVariance.TextColor = System.Drawing.SystemColors.ControlText;
            this.numPriorVariance.Value = 2D;
            // 
            // HBSettingsView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this.groupIterations);
            this.Controls.Add(this.groupCovMatrix);
            this.Controls.Add(this.groupAlpha);
            this.Controls.Add(this.groupOther);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "HBSettingsView";
            this.Size = new System.Drawing.Size(500, 827);
            this.groupIterations.ResumeLayout(false);
            this.panelIterations.ResumeLayout(false);
            this.groupOther.ResumeLayout(false);
            this.panelOther.ResumeLayout(false);
            this.groupAlpha.ResumeLayout(false);
            this.groupCovMatrix.ResumeLayout(false);
            this.panelCovMatrix.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lblIterSummary;
        private NumberSetting numBurnInIterations;
        private NumberSetting numSavedDraws;
        private NumberSetting numSkipDraws;
        private NumberSetting numSkipLog;
        private NumberSetting numRandomSeed;
        private GroupPanel groupIterations;
        private System.Windows.Forms.Panel panelIterations;
        private GroupPanel groupOther;
        private System.Windows.Forms.Panel panelOther;
        private NumberSetting numSkipGraph;
        private NumberSetting numTargetAcceptance;
        private GroupPanel groupAlpha;
        private SimpleAlphaMatrixView viewAlphaMatrix;
        private GroupPanel groupCovMatrix;
        private System.Windows.Forms.Panel panelCovMatrix;
        private NumberSetting numPriorDegreesOfFreedom;
        private NumberSetting numPriorVariance;
    }
}
