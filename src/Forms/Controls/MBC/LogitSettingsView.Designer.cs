namespace BRASATEC.Forms.Controls.MBC
{
    partial class LogitSettingsView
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
            this.numConvergence = new BRASATEC.Forms.Controls.NumberSetting();
            this.numMaxIterations = new BRASATEC.Forms.Controls.NumberSetting();
            this.numStepValue = new BRASATEC.Forms.Controls.NumberSetting();
            this.groupGeneral = new BRASATEC.Forms.Controls.GroupPanel();
            this.panelGeneral = new System.Windows.Forms.Panel();
            this.ckUseRespondentWeights = new System.Windows.Forms.CheckBox();
            this.groupGeneral.SuspendLayout();
            this.panelGeneral.SuspendLayout();
            this.SuspendLayout();
            // 
            // numConvergence
            // 
            this.numConvergence.AllowDecimal = true;
            this.numConvergence.AllowNegative = false;
            this.numConvergence.Default = 1E-05;
            this.numConvergence.ErrorColor = System.Drawing.Color.Red;
            this.numConvergence.Location = new System.Drawing.Point(6, 58);
            this.numConvergence.Max = 10D;
            this.numConvergence.Min = 1E-05;
            this.numConvergence.Name = "numConvergence";
            this.numConvergence.NumberFieldAlign = BRASATEC.Forms.Controls.NumberSetting.NumberFieldAlignment.Left;
            this.numConvergence.NumberFieldWidth = 75;
            this.numConvergence.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numConvergence.Size = new System.Drawing.Size(388, 20);
            this.numConvergence.TabIndex = 3;
            this.numConvergence.Text = "Convergence limit";
            this.numConvergence.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numConvergence.TextColor = System.Drawing.SystemColors.ControlText;
            this.numConvergence.Value = 1E-05;
            // 
            // numMaxIterations
            // 
            this.numMaxIterations.AllowDecimal = false;
            this.numMaxIterations.AllowNegative = false;
            this.numMaxIterations.Default = 100D;
            this.numMaxIterations.ErrorColor = System.Drawing.Color.Red;
            this.numMaxIterations.Location = new System.Drawing.Point(6, 32);
            this.numMaxIterations.Max = 1000D;
            this.numMaxIterations.Min = 1D;
            this.numMaxIterations.Name = "numMaxIterations";
            this.numMaxIterations.NumberFieldAlign = BRASATEC.Forms.Controls.NumberSetting.NumberFieldAlignment.Left;
            this.numMaxIterations.NumberFieldWidth = 75;
            this.numMaxIterations.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numMaxIterations.Size = new System.Drawing.Size(388, 20);
            this.numMaxIterations.TabIndex = 1;
            this.numMaxIterations.Text = "Maximum number of iterations";
            this.numMaxIterations.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numMaxIterations.TextColor = System.Drawing.SystemColors.ControlText;
            this.numMaxIterations.Value = 100D;
            // 
            // numStepValue
            // 
            this.numStepValue.AllowDecimal = true;
            this.numStepValue.AllowNegative = false;
            this.numStepValue.Default = 1D;
            this.numStepValue.ErrorColor = System.Drawing.Color.Red;
            this.numStepValue.Location = new System.Drawing.Point(6, 6);
            this.numStepValue.Max = 1D;
            this.numStepValue.Min = 0D;
            this.numStepValue.Name = "numStepValue";
            this.numStepValue.NumberFieldAlign = BRASATEC.Forms.Controls.NumberSetting.NumberFieldAlignment.Left;
            this.numStepValue.NumberFieldWidth = 75;
            this.numStepValue.OutOfRangeText = "This value must be between {0} and {1}.";
            this.numStepValue.Size = new System.Drawing.Size(388, 20);
            this.numStepValue.TabIndex = 0;
            this.numStepValue.Text = "Step size";
            this.numStepValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.numStepValue.TextColor = System.Drawing.SystemColors.ControlText;
            this.numStepValue.Value = 1D;
            // 
            // groupGeneral
            // 
            this.groupGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupGeneral.BackColor = System.Drawing.SystemColors.Window;
            this.groupGeneral.Controls.Add(this.panelGeneral);
            this.groupGeneral.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupGeneral.Location = new System.Drawing.Point(0, 0);
            this.groupGeneral.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupGeneral.Name = "groupGeneral";
            this.groupGeneral.ShowClose = false;
            this.groupGeneral.Size = new System.Drawing.Size(500, 230);
            this.groupGeneral.StartColor = System.Drawing.SystemColors.Control;
            this.groupGeneral.TabIndex = 0;
            this.groupGeneral.TabStop = false;
            this.groupGeneral.Text = "General";
            this.groupGeneral.SizeChanged += new System.EventHandler(this.groupGeneral_SizeChanged);
            // 
            // panelGeneral
            // 
            this.panelGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelGeneral.Controls.Add(this.ckUseRespondentWeights);
            this.panelGeneral.Controls.Add(this.numStepValue);
            this.panelGeneral.Controls.Add(this.numConvergence);
            this.panelGeneral.Controls.Add(this.numMaxIterations);
            this.panelGeneral.Location = new System.Drawing.Point(0, 20);
            this.panelGeneral.Margin = new System.Windows.Forms.Padding(0);
            this.panelGeneral.Name = "panelGeneral";
            this.panelGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.panelGeneral.Size = new System.Drawing.Size(400, 210);
            this.panelGeneral.TabIndex = 0;
            // 
            // ckUseRespondentWeights
            // 
            this.ckUseRespondentWeights.AutoSize = true;
            this.ckUseRespondentWeights.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ckUseRespondentWeights.Location = new System.Drawing.Point(193, 96);
            this.ckUseRespondentWeights.Name = "ckUseRespondentWeights";
            this.ckUseRespondentWeights.Size = new System.Drawing.Size(140, 17);
            this.ckUseRespondentWeights.TabIndex = 5;
            this.ckUseRespondentWeights.Text = "Use respondent weights";
            this.ckUseRespondentWeights.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ckUseRespondentWeights.UseVisualStyleBackColor = true;
            this.ckUseRespondentWeights.CheckedChanged += new System.EventHandler(this.ckUseRespondentWeights_CheckedChanged);
            // 
            // LogitSettingsView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.Controls.Add(this.groupGeneral);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "LogitSettingsView";
            this.Size = new System.Drawing.Size(500, 230);
            this.groupGeneral.ResumeLayout(false);
            this.panelGeneral.ResumeLayout(false);
            this.panelGeneral.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private NumberSetting numStepValue;
        private NumberSetting numMaxIterations;
        private NumberSetting numConvergence;
        private GroupPanel groupGeneral;
        private System.Windows.Forms.Panel panelGeneral;
        private System.Windows.Forms.CheckBox ckUseRespondentWeights;
    }
}
