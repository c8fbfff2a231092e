namespace BRASATEC.Forms.Controls.MBC
{
	partial class ScenarioView
	{

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private GroupPanel panelDepVars;
		private UtilitySelectionView viewUtilitySelection;
		private GroupPanel panelIndepVars;
		private MBCScenarioSpecGrid gridMenu;
		private GroupPanel groupRespFilters;
		private System.Windows.Forms.Panel panelRespFilters;
		private RespondentFilterView viewRespondentFilters;
		private System.Windows.Forms.CheckBox ckUseRespondentFilters;
		private GroupPanel groupRespWeights;
		private RespondentWeightMiniView viewRespondentWeights;
		private GroupPanel panelGeneral;
		private System.Windows.Forms.TextBox txtLabel;
		private NumberSetting numTopNResults;
		private System.Windows.Forms.CheckBox ckSaveIndividualResults;
		private System.Windows.Forms.Label lblScenarioLabel;
		private System.Windows.Forms.CheckBox ckUsePointEstimates;
		private System.Windows.Forms.SplitContainer splitVarOptions;
		private GroupPanel groupExponent;
		private System.Windows.Forms.Button btApplyExponent;
		private NumberSetting numExponent;
		private System.Windows.Forms.Button btSensitivitySettings;
		private System.Windows.Forms.CheckBox ckSensitivity;
		private RadioPanel rdpCombinatorials;
		private System.Windows.Forms.ComboBox cbComboDrawType;
		private RadioPanel rdpChoiceProbabilities;
		private System.Windows.Forms.ToolTip tipScenario;
		private System.Windows.Forms.ComboBox cbReportNets;
		private System.Windows.Forms.TableLayoutPanel tableGeneral;
		private System.Windows.Forms.TableLayoutPanel tableProb;
		private System.Windows.Forms.TableLayoutPanel tableExponent;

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
			this.components = new System.ComponentModel.Container();
			this.panelDepVars = new BRASATEC.Forms.Controls.GroupPanel();
			this.panelIndepVars = new BRASATEC.Forms.Controls.GroupPanel();
			this.groupRespFilters = new BRASATEC.Forms.Controls.GroupPanel();
			this.panelRespFilters = new System.Windows.Forms.Panel();
			this.viewRespondentFilters = new BRASATEC.Forms.Controls.RespondentFilterView();
			this.ckUseRespondentFilters = new System.Windows.Forms.CheckBox();
			this.groupRespWeights = new BRASATEC.Forms.Controls.GroupPanel();
			this.viewRespondentWeights = new BRASATEC.Forms.Controls.RespondentWeightMiniView();
			this.panelGeneral = new BRASATEC.Forms.Controls.GroupPanel();
			this.rdpCombinatorials = new BRASATEC.Forms.Controls.RadioPanel();
			this.cbComboDrawType = new System.Windows.Forms.ComboBox();
			this.numTopNResults = new BRASATEC.Forms.Controls.NumberSetting();
			this.rdpChoiceProbabilities = new BRASATEC.Forms.Controls.RadioPanel();
			this.cbReportNets = new System.Windows.Forms.ComboBox();
			this.ckSensitivity = new System.Windows.Forms.CheckBox();
			this.btSensitivitySettings = new System.Windows.Forms.Button();
			this.ckUsePointEstimates = new System.Windows.Forms.CheckBox();
			this.ckSaveIndividualResults = new System.Windows.Forms.CheckBox();
			this.lblScenarioLabel = new System.Windows.Forms.Label();
			this.txtLabel = new System.Windows.Forms.TextBox();
			this.gridMenu = new BRASATEC.Forms.Controls.MBC.MBCScenarioSpecGrid();
			this.splitVarOptions = new System.Windows.Forms.SplitContainer();
			this.groupExponent = new BRASATEC.Forms.Controls.GroupPanel();
			this.btApplyExponent = new System.Windows.Forms.Button();
			this.numExponent = new BRASATEC.Forms.Controls.NumberSetting();
			this.viewUtilitySelection = new BRASATEC.Forms.Controls.MBC.UtilitySelectionView();
			this.tipScenario = new System.Windows.Forms.ToolTip(this.components);
			this.tableGeneral = new System.Windows.Forms.TableLayoutPanel();
			this.tableProb = new System.Windows.Forms.TableLayoutPanel();
			this.tableExponent = new System.Windows.Forms.TableLayoutPanel();
			this.panelDepVars.SuspendLayout();
			this.panelIndepVars.SuspendLayout();
			this.groupRespFilters.SuspendLayout();
			this.panelRespFilters.SuspendLayout();
			this.groupRespWeights.SuspendLayout();
			this.panelGeneral.SuspendLayout();
			this.rdpCombinatorials.SuspendLayout();
			this.rdpChoiceProbabilities.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitVarOptions)).BeginInit();
			this.splitVarOptions.Panel1.SuspendLayout();
			this.splitVarOptions.Panel2.SuspendLayout();
			this.splitVarOptions.SuspendLayout();
			this.groupExponent.SuspendLayout();
			this.tableGeneral.SuspendLayout();
			this.tableProb.SuspendLayout();
			this.tableExponent.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDepVars
			// 
			this.panelDepVars.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelDepVars.BackColor = System.Drawing.SystemColors.Window;
			this.panelDepVars.Controls.Add(this.viewUtilitySelection);
			this.panelDepVars.EndColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelDepVars.Location = new System.Drawing.Point(0, 270);
			this.panelDepVars.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panelDepVars.Name = "panelDepVars";
			this.panelDepVars.Size = new System.Drawing.Size(496, 260);
			this.panelDepVars.StartColor = System.Drawing.SystemColors.Control;
			this.panelDepVars.TabIndex = 1;
			this.panelDepVars.TabStop = false;
			this.panelDepVars.Text = "Dependent Variable Utilities";
			this.panelDepVars.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.panelDepVars_HeightChanged);
			// 
			// panelIndepVars
			// 
			this.panelIndepVars.BackColor = System.Drawing.SystemColors.Window;
			this.panelIndepVars.Controls.Add(this.gridMenu);
			this.panelIndepVars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelIndepVars.EndColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelIndepVars.Location = new System.Drawing.Point(0, 0);
			this.panelIndepVars.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.panelIndepVars.Name = "panelIndepVars";
			this.panelIndepVars.ShowClose = false;
			this.panelIndepVars.Size = new System.Drawing.Size(300, 860);
			this.panelIndepVars.StartColor = System.Drawing.SystemColors.Control;
			this.panelIndepVars.TabIndex = 0;
			this.panelIndepVars.TabStop = false;
			this.panelIndepVars.Text = "Independent Variables";
			// 
			// groupRespFilters
			// 
			this.groupRespFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupRespFilters.BackColor = System.Drawing.SystemColors.Window;
			this.groupRespFilters.Controls.Add(this.panelRespFilters);
			this.groupRespFilters.EndColor = System.Drawing.SystemColors.ControlLightLight;
			this.groupRespFilters.Location = new System.Drawing.Point(0, 535);
			this.groupRespFilters.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.groupRespFilters.Name = "groupRespFilters";
			this.groupRespFilters.Size = new System.Drawing.Size(496, 205);
			this.groupRespFilters.StartColor = System.Drawing.SystemColors.Control;
			this.groupRespFilters.TabIndex = 2;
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
			this.panelRespFilters.Size = new System.Drawing.Size(400, 185);
			this.panelRespFilters.TabIndex = 0;
			// 
			// viewRespondentFilters
			// 
			this.viewRespondentFilters.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.viewRespondentFilters.Location = new System.Drawing.Point(0, 32);
			this.viewRespondentFilters.Name = "viewRespondentFilters";
			this.viewRespondentFilters.ReadOnly = false;
			this.viewRespondentFilters.Size = new System.Drawing.Size(400, 153);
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
			// groupRespWeights
			// 
			this.groupRespWeights.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupRespWeights.BackColor = System.Drawing.SystemColors.Window;
			this.groupRespWeights.Controls.Add(this.viewRespondentWeights);
			this.groupRespWeights.EndColor = System.Drawing.SystemColors.ControlLightLight;
			this.groupRespWeights.Location = new System.Drawing.Point(0, 745);
			this.groupRespWeights.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.groupRespWeights.Name = "groupRespWeights";
			this.groupRespWeights.Size = new System.Drawing.Size(496, 50);
			this.groupRespWeights.StartColor = System.Drawing.SystemColors.Control;
			this.groupRespWeights.TabIndex = 3;
			this.groupRespWeights.TabStop = false;
			this.groupRespWeights.Text = "Respondent Weights";
			this.groupRespWeights.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.groupRespWeights_HeightChanged);
			this.groupRespWeights.SizeChanged += new System.EventHandler(this.groupRespWeights_SizeChanged);
			// 
			// viewRespondentWeights
			// 
			this.viewRespondentWeights.Location = new System.Drawing.Point(0, 23);
			this.viewRespondentWeights.Name = "viewRespondentWeights";
			this.viewRespondentWeights.NoneText = "Do not weight respondents";
			this.viewRespondentWeights.Size = new System.Drawing.Size(400, 21);
			this.viewRespondentWeights.TabIndex = 0;
			// 
			// panelGeneral
			// 
			this.panelGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.panelGeneral.BackColor = System.Drawing.SystemColors.Window;
			this.panelGeneral.Controls.Add(this.tableGeneral);
			this.panelGeneral.EndColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelGeneral.Location = new System.Drawing.Point(0, 0);
			this.panelGeneral.Margin = new System.Windows.Forms.Padding(0);
			this.panelGeneral.Name = "panelGeneral";
			this.panelGeneral.ShowClose = false;
			this.panelGeneral.Size = new System.Drawing.Size(496, 265);
			this.panelGeneral.StartColor = System.Drawing.SystemColors.Control;
			this.panelGeneral.TabIndex = 0;
			this.panelGeneral.TabStop = false;
			this.panelGeneral.Text = "General";
			// 
			// rdpCombinatorials
			// 
			this.rdpCombinatorials.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rdpCombinatorials.BackColor = System.Drawing.SystemColors.Window;
			this.tableGeneral.SetColumnSpan(this.rdpCombinatorials, 2);
			this.rdpCombinatorials.Controls.Add(this.cbComboDrawType);
			this.rdpCombinatorials.Controls.Add(this.numTopNResults);
			this.rdpCombinatorials.HeaderEndColor = System.Drawing.SystemColors.ControlLightLight;
			this.rdpCombinatorials.HeaderStartColor = System.Drawing.SystemColors.Control;
			this.rdpCombinatorials.Location = new System.Drawing.Point(6, 137);
			this.rdpCombinatorials.Margin = new System.Windows.Forms.Padding(6, 3, 3, 8);
			this.rdpCombinatorials.Name = "rdpCombinatorials";
			this.rdpCombinatorials.ShowClose = false;
			this.rdpCombinatorials.Size = new System.Drawing.Size(487, 77);
			this.rdpCombinatorials.TabIndex = 3;
			this.rdpCombinatorials.TabStop = false;
			this.rdpCombinatorials.Text = "Simulate Choice Combinations";
			this.rdpCombinatorials.CheckedChanged += new System.EventHandler(this.SimulatorTypeChanged);
			// 
			// cbComboDrawType
			// 
			this.cbComboDrawType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbComboDrawType.FormattingEnabled = true;
			this.cbComboDrawType.Items.AddRange(new object[] {
            "Use weighted draws",
            "Use draws",
            "Use point estimates"});
			this.cbComboDrawType.Location = new System.Drawing.Point(21, 23);
			this.cbComboDrawType.Name = "cbComboDrawType";
			this.cbComboDrawType.Size = new System.Drawing.Size(250, 21);
			this.cbComboDrawType.TabIndex = 0;
			this.cbComboDrawType.SelectedIndexChanged += new System.EventHandler(this.cbComboDrawType_SelectedIndexChanged);
			// 
			// numTopNResults
			// 
			this.numTopNResults.AllowDecimal = false;
			this.numTopNResults.AllowNegative = false;
			this.numTopNResults.AutoSize = true;
			this.numTopNResults.Default = 10D;
			this.numTopNResults.ErrorColor = System.Drawing.Color.Red;
			this.numTopNResults.Location = new System.Drawing.Point(21, 50);
			this.numTopNResults.Max = 1000D;
			this.numTopNResults.Min = 1D;
			this.numTopNResults.Name = "numTopNResults";
			this.numTopNResults.NumberFieldAlign = BRASATEC.Forms.Controls.NumberSetting.NumberFieldAlignment.Right;
			this.numTopNResults.NumberFieldWidth = 40;
			this.numTopNResults.OutOfRangeText = "This value must be between {0} and {1}.";
			this.numTopNResults.Size = new System.Drawing.Size(224, 20);
			this.numTopNResults.TabIndex = 1;
			this.numTopNResults.Text = "Top combinations to display";
			this.numTopNResults.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.numTopNResults.TextColor = System.Drawing.SystemColors.ControlText;
			this.numTopNResults.Value = 10D;
			this.numTopNResults.ValueChanged += new System.EventHandler(this.numTopNResults_ValueChanged);
			// 
			// rdpChoiceProbabilities
			// 
			this.rdpChoiceProbabilities.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.rdpChoiceProbabilities.BackColor = System.Drawing.SystemColors.Window;
			this.tableGeneral.SetColumnSpan(this.rdpChoiceProbabilities, 2);
			this.rdpChoiceProbabilities.Controls.Add(this.tableProb);
			this.rdpChoiceProbabilities.HeaderEndColor = System.Drawing.SystemColors.ControlLightLight;
			this.rdpChoiceProbabilities.HeaderStartColor = System.Drawing.SystemColors.Control;
			this.rdpChoiceProbabilities.Location = new System.Drawing.Point(6, 34);
			this.rdpChoiceProbabilities.Margin = new System.Windows.Forms.Padding(6, 3, 3, 8);
			this.rdpChoiceProbabilities.Name = "rdpChoiceProbabilities";
			this.rdpChoiceProbabilities.ShowClose = false;
			this.rdpChoiceProbabilities.Size = new System.Drawing.Size(487, 92);
			this.rdpChoiceProbabilities.TabIndex = 2;
			this.rdpChoiceProbabilities.TabStop = false;
			this.rdpChoiceProbabilities.Text = "Simulate Choice Probabilities";
			this.rdpChoiceProbabilities.CheckedChanged += new System.EventHandler(this.SimulatorTypeChanged);
			// 
			// cbReportNets
			// 
			this.tableProb.SetColumnSpan(this.cbReportNets, 2);
			this.cbReportNets.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbReportNets.FormattingEnabled = true;
			this.cbReportNets.Items.AddRange(new object[] {
            "Report Dependent & Netted Variables",
            "Report Dependent Variables only",
            "Report Netted Variables only"});
			this.cbReportNets.Location = new System.Drawing.Point(0, 46);
			this.cbReportNets.Margin = new System.Windows.Forms.Padding(0);
			this.cbReportNets.Name = "cbReportNets";
			this.cbReportNets.Size = new System.Drawing.Size(250, 21);
			this.cbReportNets.TabIndex = 3;
			this.cbReportNets.SelectedIndexChanged += new System.EventHandler(this.cbReportNets_SelectedIndexChanged);
			// 
			// ckSensitivity
			// 
			this.ckSensitivity.AutoSize = true;
			this.ckSensitivity.Location = new System.Drawing.Point(0, 5);
			this.ckSensitivity.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.ckSensitivity.Name = "ckSensitivity";
			this.ckSensitivity.Size = new System.Drawing.Size(114, 17);
			this.ckSensitivity.TabIndex = 0;
			this.ckSensitivity.Text = "Sensitivity Analysis";
			this.ckSensitivity.UseVisualStyleBackColor = true;
			this.ckSensitivity.CheckedChanged += new System.EventHandler(this.SimulatorTypeChanged);
			// 
			// btSensitivitySettings
			// 
			this.btSensitivitySettings.AutoSize = true;
			this.btSensitivitySettings.Location = new System.Drawing.Point(114, 0);
			this.btSensitivitySettings.Margin = new System.Windows.Forms.Padding(0);
			this.btSensitivitySettings.Name = "btSensitivitySettings";
			this.btSensitivitySettings.Size = new System.Drawing.Size(75, 23);
			this.btSensitivitySettings.TabIndex = 1;
			this.btSensitivitySettings.Text = "Settings...";
			this.btSensitivitySettings.UseVisualStyleBackColor = true;
			this.btSensitivitySettings.Click += new System.EventHandler(this.btSensitivitySettings_Click);
			// 
			// ckUsePointEstimates
			// 
			this.ckUsePointEstimates.AutoSize = true;
			this.tableProb.SetColumnSpan(this.ckUsePointEstimates, 2);
			this.ckUsePointEstimates.Location = new System.Drawing.Point(0, 26);
			this.ckUsePointEstimates.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
			this.ckUsePointEstimates.Name = "ckUsePointEstimates";
			this.ckUsePointEstimates.Size = new System.Drawing.Size(269, 17);
			this.ckUsePointEstimates.TabIndex = 2;
			this.ckUsePointEstimates.Text = "For HB utilities, use point estimates instead of draws";
			this.ckUsePointEstimates.UseVisualStyleBackColor = true;
			this.ckUsePointEstimates.CheckedChanged += new System.EventHandler(this.ckUsePointEstimates_CheckedChanged);
			// 
			// ckSaveIndividualResults
			// 
			this.ckSaveIndividualResults.AutoSize = true;
			this.tableGeneral.SetColumnSpan(this.ckSaveIndividualResults, 2);
			this.ckSaveIndividualResults.Location = new System.Drawing.Point(9, 222);
			this.ckSaveIndividualResults.Margin = new System.Windows.Forms.Padding(9, 0, 0, 0);
			this.ckSaveIndividualResults.Name = "ckSaveIndividualResults";
			this.ckSaveIndividualResults.Size = new System.Drawing.Size(214, 17);
			this.ckSaveIndividualResults.TabIndex = 4;
			this.ckSaveIndividualResults.Text = "Display individual results when available";
			this.tipScenario.SetToolTip(this.ckSaveIndividualResults, "Individual results are not available for Logit utilities or Sensitivity Analysis");
			this.ckSaveIndividualResults.UseVisualStyleBackColor = true;
			this.ckSaveIndividualResults.CheckedChanged += new System.EventHandler(this.ckSaveIndividualResults_CheckedChanged);
			// 
			// lblScenarioLabel
			// 
			this.lblScenarioLabel.AutoSize = true;
			this.lblScenarioLabel.Location = new System.Drawing.Point(3, 7);
			this.lblScenarioLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
			this.lblScenarioLabel.Name = "lblScenarioLabel";
			this.lblScenarioLabel.Size = new System.Drawing.Size(33, 13);
			this.lblScenarioLabel.TabIndex = 0;
			this.lblScenarioLabel.Text = "Label";
			// 
			// txtLabel
			// 
			this.txtLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtLabel.Location = new System.Drawing.Point(39, 3);
			this.txtLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 8);
			this.txtLabel.Name = "txtLabel";
			this.txtLabel.Size = new System.Drawing.Size(457, 20);
			this.txtLabel.TabIndex = 1;
			this.txtLabel.TextChanged += new System.EventHandler(this.txtLabel_TextChanged);
			// 
			// gridMenu
			// 
			this.gridMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.gridMenu.Location = new System.Drawing.Point(3, 23);
			this.gridMenu.Name = "gridMenu";
			this.gridMenu.Size = new System.Drawing.Size(294, 834);
			this.gridMenu.TabIndex = 0;
			this.gridMenu.ValueChanged += new BRASATEC.Forms.Controls.MBC.MBCScenarioSpecGrid.ValueChangedHandler(this.gridMenu_ValueChanged);
			// 
			// splitVarOptions
			// 
			this.splitVarOptions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitVarOptions.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitVarOptions.Location = new System.Drawing.Point(0, 0);
			this.splitVarOptions.Name = "splitVarOptions";
			// 
			// splitVarOptions.Panel1
			// 
			this.splitVarOptions.Panel1.Controls.Add(this.panelIndepVars);
			// 
			// splitVarOptions.Panel2
			// 
			this.splitVarOptions.Panel2.AutoScroll = true;
			this.splitVarOptions.Panel2.Controls.Add(this.groupExponent);
			this.splitVarOptions.Panel2.Controls.Add(this.panelGeneral);
			this.splitVarOptions.Panel2.Controls.Add(this.groupRespWeights);
			this.splitVarOptions.Panel2.Controls.Add(this.groupRespFilters);
			this.splitVarOptions.Panel2.Controls.Add(this.panelDepVars);
			this.splitVarOptions.Size = new System.Drawing.Size(800, 860);
			this.splitVarOptions.SplitterDistance = 300;
			this.splitVarOptions.TabIndex = 0;
			// 
			// groupExponent
			// 
			this.groupExponent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupExponent.BackColor = System.Drawing.SystemColors.Window;
			this.groupExponent.Controls.Add(this.tableExponent);
			this.groupExponent.EndColor = System.Drawing.SystemColors.ControlLightLight;
			this.groupExponent.Location = new System.Drawing.Point(0, 800);
			this.groupExponent.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this.groupExponent.Name = "groupExponent";
			this.groupExponent.Size = new System.Drawing.Size(496, 60);
			this.groupExponent.StartColor = System.Drawing.SystemColors.Control;
			this.groupExponent.TabIndex = 4;
			this.groupExponent.TabStop = false;
			this.groupExponent.Text = "Exponent";
			this.groupExponent.HeightChanged += new BRASATEC.Forms.HeightChangedHandler(this.groupExponent_HeightChanged);
			// 
			// btApplyExponent
			// 
			this.btApplyExponent.AutoSize = true;
			this.btApplyExponent.Location = new System.Drawing.Point(128, 0);
			this.btApplyExponent.Margin = new System.Windows.Forms.Padding(0);
			this.btApplyExponent.Name = "btApplyExponent";
			this.btApplyExponent.Size = new System.Drawing.Size(160, 23);
			this.btApplyExponent.TabIndex = 1;
			this.btApplyExponent.Text = "Apply to other scenarios...";
			this.btApplyExponent.UseVisualStyleBackColor = true;
			this.btApplyExponent.Click += new System.EventHandler(this.btApplyExponent_Click);
			// 
			// numExponent
			// 
			this.numExponent.AllowDecimal = true;
			this.numExponent.AllowNegative = false;
			this.numExponent.Default = 1D;
			this.numExponent.ErrorColor = System.Drawing.Color.Red;
			this.numExponent.Location = new System.Drawing.Point(0, 2);
			this.numExponent.Margin = new System.Windows.Forms.Padding(0, 2, 8, 0);
			this.numExponent.Max = 100D;
			this.numExponent.Min = 0D;
			this.numExponent.Name = "numExponent";
			this.numExponent.NumberFieldAlign = BRASATEC.Forms.Controls.NumberSetting.NumberFieldAlignment.Right;
			this.numExponent.NumberFieldWidth = 40;
			this.numExponent.OutOfRangeText = "This value must be between {0} and {1}.";
			this.numExponent.Size = new System.Drawing.Size(120, 20);
			this.numExponent.TabIndex = 0;
			this.numExponent.Text = "Exponent";
			this.numExponent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.numExponent.TextColor = System.Drawing.SystemColors.ControlText;
			this.numExponent.Value = 1D;
			this.numExponent.ValueChanged += new System.EventHandler(this.numExponent_ValueChanged);
			// 
			// viewUtilitySelection
			// 
			this.viewUtilitySelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.viewUtilitySelection.Location = new System.Drawing.Point(3, 23);
			this.viewUtilitySelection.Name = "viewUtilitySelection";
			this.viewUtilitySelection.Size = new System.Drawing.Size(490, 234);
			this.viewUtilitySelection.TabIndex = 0;
			// 
			// tableGeneral
			// 
			this.tableGeneral.ColumnCount = 2;
			this.tableGeneral.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableGeneral.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableGeneral.Controls.Add(this.lblScenarioLabel, 0, 0);
			this.tableGeneral.Controls.Add(this.ckSaveIndividualResults, 0, 3);
			this.tableGeneral.Controls.Add(this.rdpCombinatorials, 0, 2);
			this.tableGeneral.Controls.Add(this.txtLabel, 1, 0);
			this.tableGeneral.Controls.Add(this.rdpChoiceProbabilities, 0, 1);
			this.tableGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableGeneral.Location = new System.Drawing.Point(0, 20);
			this.tableGeneral.Name = "tableGeneral";
			this.tableGeneral.RowCount = 4;
			this.tableGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableGeneral.Size = new System.Drawing.Size(496, 245);
			this.tableGeneral.TabIndex = 5;
			// 
			// tableProb
			// 
			this.tableProb.ColumnCount = 2;
			this.tableProb.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableProb.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableProb.Controls.Add(this.btSensitivitySettings, 1, 0);
			this.tableProb.Controls.Add(this.cbReportNets, 0, 2);
			this.tableProb.Controls.Add(this.ckSensitivity, 0, 0);
			this.tableProb.Controls.Add(this.ckUsePointEstimates, 0, 1);
			this.tableProb.Location = new System.Drawing.Point(21, 20);
			this.tableProb.Name = "tableProb";
			this.tableProb.RowCount = 3;
			this.tableProb.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableProb.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableProb.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableProb.Size = new System.Drawing.Size(463, 70);
			this.tableProb.TabIndex = 2;
			// 
			// tableExponent
			// 
			this.tableExponent.AutoSize = true;
			this.tableExponent.ColumnCount = 2;
			this.tableExponent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableExponent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableExponent.Controls.Add(this.numExponent, 0, 0);
			this.tableExponent.Controls.Add(this.btApplyExponent, 1, 0);
			this.tableExponent.Location = new System.Drawing.Point(3, 23);
			this.tableExponent.Name = "tableExponent";
			this.tableExponent.RowCount = 1;
			this.tableExponent.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableExponent.Size = new System.Drawing.Size(288, 23);
			this.tableExponent.TabIndex = 2;
			// 
			// ScenarioView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.splitVarOptions);
			this.Name = "ScenarioView";
			this.Size = new System.Drawing.Size(800, 860);
			this.panelDepVars.ResumeLayout(false);
			this.panelIndepVars.ResumeLayout(false);
			this.groupRespFilters.ResumeLayout(false);
			this.panelRespFilters.ResumeLayout(false);
			this.groupRespWeights.ResumeLayout(false);
			this.panelGeneral.ResumeLayout(false);
			this.rdpCombinatorials.ResumeLayout(false);
			this.rdpCombinatorials.PerformLayout();
			this.rdpChoiceProbabilities.ResumeLayout(false);
			this.splitVarOptions.Panel1.ResumeLayout(false);
			this.splitVarOptions.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitVarOptions)).EndInit();
			this.splitVarOptions.ResumeLayout(false);
			this.groupExponent.ResumeLayout(false);
			this.groupExponent.PerformLayout();
			this.tableGeneral.ResumeLayout(false);
			this.tableGeneral.PerformLayout();
			this.tableProb.ResumeLayout(false);
			this.tableProb.PerformLayout();
			this.tableExponent.ResumeLayout(false);
			this.tableExponent.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
