namespace BRASATEC.Forms.Controls.MBC
{
    partial class FilterWeightsView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private BRASATEC.Forms.Controls.GroupPanel groupRespWeights;
        private BRASATEC.Forms.Controls.RespondentWeightView viewRespondentWeights;
        private BRASATEC.Forms.Controls.GroupPanel groupRespFilters;
        private System.Windows.Forms.Panel panelRespFilters;
        private BRASATEC.Forms.Controls.RespondentFilterView viewRespondentFilters;
        private System.Windows.Forms.CheckBox ckUseRespondentFilters;
        private GroupPanel groupTaskFilter;
        private TaskFilterMiniView viewTaskFilters;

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
            this.groupRespWeights = new BRASATEC.Forms.Controls.GroupPanel();
            this.viewRespondentWeights = new BRASATEC.Forms.Controls.RespondentWeightView();
            this.groupRespFilters = new BRASATEC.Forms.Controls.GroupPanel();
            this.panelRespFilters = new System.Windows.Forms.Panel();
            this.viewRespondentFilters = new BRASATEC.Forms.Controls.RespondentFilterView();
            this.ckUseRespondentFilters = new System.Windows.Forms.CheckBox();
            this.groupTaskFilter = new BRASATEC.Forms.Controls.GroupPanel();
            this.viewTaskFilters = new BRASATEC.Forms.Controls.MBC.TaskFilterMiniView();
            this.groupRespWeights.SuspendLayout();
            this.groupRespFilters.SuspendLayout();
            this.panelRespFilters.SuspendLayout();
            this.groupTaskFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupRespWeights
            // 
            this.groupRespWeights.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
            this.groupRespWeights.BackColor = System.Drawing.SystemColors.Window;
            this.groupRespWeights.Controls.Add(this.viewRespondentWeights);
            this.groupRespWeights.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupRespWeights.Location = new System.Drawing.Point(0, 305);
            this.groupRespWeights.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupRespWeights.Name = "groupRespWeights";
            this.groupRespWeights.Size = new System.Drawing.Size(600, 300);
            this.groupRespWeights.StartColor = System.Drawing.SystemColors.Control;
            this.groupRespWeights.TabIndex = 2;
            this.groupRespWeights.TabStop = false;
            this.groupRespWeights.Text = "Respondent Weights";
            this.groupRespWeights.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.groupRespWeights_HeightChanged);
            this.groupRespWeights.SizeChanged += new System.EventHandler(this.groupRespWeights_SizeChanged);
            // 
            // viewRespondentWeights
            // 
            this.viewRespondentWeights.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.viewRespondentWeights.FormattingEnabled = true;
            this.viewRespondentWeights.IntegralHeight = false;
            this.viewRespondentWeights.Location = new System.Drawing.Point(0, 20);
            this.viewRespondentWeights.Name = "viewRespondentWeights";
            this.viewRespondentWeights.NoneText = "Do not weight respondents";
            this.viewRespondentWeights.Size = new System.Drawing.Size(400, 280);
            this.viewRespondentWeights.TabIndex = 0;
            // 
            // groupRespFilters
            // 
            this.groupRespFilters.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
            this.groupRespFilters.BackColor = System.Drawing.SystemColors.Window;
            this.groupRespFilters.Controls.Add(this.panelRespFilters);
            this.groupRespFilters.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupRespFilters.Location = new System.Drawing.Point(0, 0);
            this.groupRespFilters.Margin = new System.Windows.Forms.Padding(0);
            this.groupRespFilters.Name = "groupRespFilters";
            this.groupRespFilters.Size = new System.Drawing.Size(600, 300);
            this.groupRespFilters.StartColor = System.Drawing.SystemColors.Control;
            this.groupRespFilters.TabIndex = 1;
            this.groupRespFilters.TabStop = false;
            this.groupRespFilters.Text = "Respondent Filters";
            this.groupRespFilters.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.groupRespFilters_HeightChanged);
            this.groupRespFilters.SizeChanged += new System.EventHandler(this.groupRespFilters_SizeChanged);
            // 
            // panelRespFilters
            // 
            this.panelRespFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panelRespFilters.Controls.Add(this.viewRespondentFilters);
            this.panelRespFilters.Controls.Add(this.ckUseRespondentFilters);
            this.panelRespFilters.Location = new System.Drawing.Point(0, 20);
            this.panelRespFilters.Margin = new System.Windows.Forms.Padding(0);
            this.panelRespFilters.Name = "panelRespFilters";
            this.panelRespFilters.Padding = new System.Windows.Forms.Padding(3);
            this.panelRespFilters.Size = new System.Drawing.Size(400, 280);
            this.panelRespFilters.TabIndex = 0;
            // 
            // viewRespondentFilters
            // 
            this.viewRespondentFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.viewRespondentFilters.Location = new System.Drawing.Point(0, 32);
            this.viewRespondentFilters.Name = "viewRespondentFilters";
            this.viewRespondentFilters.ReadOnly = false;
            this.viewRespondentFilters.Size = new System.Drawing.Size(400, 248);
            this.viewRespondentFilters.TabIndex = 1;
            // 
            // ckUseRespondentFilters
            // 
            this.ckUseRespondentFilters.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ckUseRespondentFilters.Location = new System.Drawing.Point(6, 6);
            this.ckUseRespondentFilters.Name = "ckUseRespondentFilters";
            this.ckUseRespondentFilters.Size = new System.Drawing.Size(327, 20);
            this.ckUseRespondentFilters.TabIndex = 0;
            this.ckUseRespondentFilters.Text = "Use respondent filters";
            this.ckUseRespondentFilters.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ckUseRespondentFilters.CheckedChanged += new System.EventHandler(this.ckUseRespondentFilters_CheckedChanged);
            // 
            // groupTaskFilter
            // 
            this.groupTaskFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)); 
            this.groupTaskFilter.BackColor = System.Drawing.SystemColors.Window;
            this.groupTaskFilter.Controls.Add(this.viewTaskFilters);
            this.groupTaskFilter.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupTaskFilter.Location = new System.Drawing.Point(0, 610);
            this.groupTaskFilter.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.groupTaskFilter.Name = "groupTaskFilter";
            this.groupTaskFilter.Size = new System.Drawing.Size(600, 300);
            this.groupTaskFilter.StartColor = System.Drawing.SystemColors.Control;
            this.groupTaskFilter.TabIndex = 3;
            this.groupTaskFilter.TabStop = false;
            this.groupTaskFilter.Text = "Task Filters";
            this.groupTaskFilter.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.groupTaskFilter_HeightChanged);
            this.groupTaskFilter.SizeChanged += new System.EventHandler(this.groupTaskFilter_SizeChanged);
            // 
            // viewTaskFilters
            // 
            this.viewTaskFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.viewTaskFilters.CheckOnClick = true;
            this.viewTaskFilters.FormattingEnabled = true;
            this.viewTaskFilters.IntegralHeight = false;
            this.viewTaskFilters.Location = new System.Drawing.Point(0, 20);
            this.viewTaskFilters.Name = "viewTaskFilters";
            this.viewTaskFilters.Size = new System.Drawing.Size(400, 280);
            this.viewTaskFilters.TabIndex = 0;
            // 
            // FilterWeightsView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.groupTaskFilter);
            this.Controls.Add(this.groupRespFilters);
            this.Controls.Add(this.groupRespWeights);
            this.Name = "FilterWeightsView";
            this.Size = new System.Drawing.Size(600, 910);
            this.groupRespWeights.ResumeLayout(false);
            this.groupRespFilters.ResumeLayout(false);
            this.panelRespFilters.ResumeLayout(false);
            this.groupTaskFilter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
