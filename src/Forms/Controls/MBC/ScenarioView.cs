/*
 * Lets the user edit one MBC scenario as a WinForms control. Initialize stores the scenario and
 * its helper services in fields, then copies each setting into the controls. After that, each
 * control's change handler writes its value straight back into Scenario.Settings, Scenario.Label
 * or Scenario.Option.Variables, so Initialize must run before any user input reaches the handlers.
 * Grid rows cover only non-dependent variables; dicVarColIndices and the nested SpecGridHelper
 * both translate a row number into a variable index. Check reads the edited state and returns its
 * problems as a list rather than throwing. The HeightChanged handlers restack the option groups
 * from the top down.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Simulation;
using BRASATEC.Data.MBC;
using BRASATEC.Forms;
using BRASATEC.MBC.Utilities;

using BRASATEC.Data.Simulation.MBC;
using BRASATEC.Forms.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
	public partial class ScenarioView : UserControl
	{
		#region Members
		/// <summary>
		/// True only while Initialize pushes values into controls. SimulatorTypeChanged is the only
		/// handler that checks it; without it, setting rdpCombinatorials.Checked in Initialize
		/// would overwrite Settings.Type before the switch reads it.
		/// </summary>
		bool bInitializing;

		IVariableInfo VariableInfo;
		INettedVariableInfo NettedVarInfo;
		IUtilityManager UtilityManager;
		IMBCScenario Scenario;
		IScenarioManager ScenarioMgr;
		IApplicationSettings AppSettings;
		/// <summary>
		/// Label as it was when Initialize ran; Check compares against it so that keeping a
		/// scenario's own label is not reported as a duplicate.
		/// </summary>
		string strOldLabel = string.Empty;

		/// <summary>
		/// Maps grid row to variable index, skipping dependents. For variable types [Dependent,
		/// Independent, Dependent, IndependentContinuous] it holds {0→1, 1→3}.
		/// </summary>
		Dictionary<int, int> dicVarColIndices = new Dictionary<int, int>();
		#endregion

		#region Properties
		/// <summary>
		/// Width added when centering panels, so they stay centered while this control shows a
		/// vertical scroll bar; 0 when none is shown.
		/// </summary>
		private int ScrollBarWidth
		{
			get
			{
				if (this.VerticalScroll.Visible)
				{
					return SystemInformation.VerticalScrollBarWidth;
				}

				return 0;
			}
		}
		#endregion

		/// <summary>
		/// Raised when help is requested from the sensitivity settings dialog; the dialog's
		/// HelpRequested is forwarded here.
		/// </summary>
		public event System.Windows.Forms.HelpEventHandler SensitivityHelpRequested;

		public bool RespFiltersClosed
		{
			get { return this.groupRespFilters.Closed; }
			set { this.groupRespFilters.Closed = value; }
		}

		public bool RespWeightsClosed
		{
			get { return this.groupRespWeights.Closed; }
			set { this.groupRespWeights.Closed = value; }
		}

		public ScenarioView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Setting txtLabel.Text may raise TextChanged before bInitializing is set, which writes
		/// the trimmed text back to Scenario.Label.
		/// </summary>
		public void Initialize(bool bNew, IMBCScenario scenario, IScenarioManager scenariomgr, IVariableInfo varinfo, 
			INettedVariableInfo netinfo, IDemographicData demographics, IUtilityManager utilmgr, IApplicationSettings appsettings)
		{
			this.VariableInfo = varinfo;
			this.NettedVarInfo = netinfo;
			this.UtilityManager = utilmgr;
			this.Scenario = scenario;
			this.ScenarioMgr = scenariomgr;
			this.AppSettings = appsettings;

			this.txtLabel.Text = scenario.Label;
			this.strOldLabel = scenario.Label;

			this.bInitializing = true;

			// Setup the radio buttons
			this.rdpCombinatorials.Checked = true;
			this.rdpChoiceProbabilities.Checked = true;
			// Sensitivity has no radio panel of its own: it is shown as choice probabilities with
			// ckSensitivity checked.
			switch (this.Scenario.Settings.Type)
			{
				case SimulatorType.ChoiceProbability:
					this.rdpChoiceProbabilities.Checked = true;
					this.ckSensitivity.Checked = false;
					break;

				case SimulatorType.CombinatorialChoices:
					this.rdpCombinatorials.Checked = true;
					break;

				case SimulatorType.Sensitivity:
					this.rdpChoiceProbabilities.Checked = true;
					this.ckSensitivity.Checked = true;
					break;
			}

			// Same enabling rule as in SimulatorTypeChanged; the two must stay in step.
			this.btSensitivitySettings.Enabled = (this.ckSensitivity.Enabled && this.ckSensitivity.Checked);

			this.ckUsePointEstimates.Checked = this.Scenario.Settings.UsePointEstimates;
			// The nets combo is usable only in choice-probability mode and only when at least one
			// netted variable label exists.
			this.cbReportNets.Enabled = this.rdpChoiceProbabilities.Checked && this.NettedVarInfo.VariableLabels.Count() > 0;
			// Indexes 0 to 2 follow the item order set in the designer and must match
			// cbReportNets_SelectedIndexChanged. A value matching no case leaves the selection
			// unchanged.
			switch (this.Scenario.Settings.NettedVariableReport)
			{
				case NettedVariableReporting.DependentsAndNets:
					this.cbReportNets.SelectedIndex = 0;
					break;
				case NettedVariableReporting.DependentsOnly:
					this.cbReportNets.SelectedIndex = 1;
					break;
				case NettedVariableReporting.NetsOnly:
					this.cbReportNets.SelectedIndex = 2;
					break;
			}

			// Indexes follow the designer's item order and must match
			// cbComboDrawType_SelectedIndexChanged.
			switch (this.Scenario.Settings.DrawType)
			{
				case CombinatorialDrawType.WeightedDraws:
					this.cbComboDrawType.SelectedIndex = 0;
					break;
				case CombinatorialDrawType.Draws:
					this.cbComboDrawType.SelectedIndex = 1;
					break;
				case CombinatorialDrawType.PointEstimates:
					this.cbComboDrawType.SelectedIndex = 2;
					break;
			}
			this.numTopNResults.Value = this.Scenario.Settings.NumCombinationsToDisplay;

			this.ckSaveIndividualResults.Checked = this.Scenario.Settings.SaveIndividualResults;

			// Map the grid rows to the non-dependent variables
			int v = 0;
			// Cleared so entries from an earlier Initialize with more variables do not linger.
			dicVarColIndices.Clear();
			for (int i = 0; i < this.VariableInfo.VariableCount; i++)
			{
				if (this.VariableInfo.GetVariableType(i) != VariableType.Dependent)
				{
					dicVarColIndices[v++] = i;
				}
			}

			// A new scenario has no values yet: give it one empty value per variable, dependents
			// included, so the grid and Check can index Option.Variables by variable.
			if (this.Scenario.Option.Variables.Length < this.VariableInfo.VariableCount)
			{
				// Existing values keep their positions and only the missing tail is filled, e.g.
				// Length 2 with VariableCount 4 gives [v0, v1, new, new].
				this.Scenario.Option.Variables = Enumerable.Range(0, this.VariableInfo.VariableCount)
					.Select(i => (i < this.Scenario.Option.Variables.Length) ? this.Scenario.Option.Variables[i] : new ScenarioOptionValue())
					.ToArray();
			}

			// Setup the menu grid
			this.gridMenu.Initialize(new SpecGridHelper(this.VariableInfo));
			if (this.Scenario.Option != null && this.Scenario.Option.Variables != null)
			{
				ScenarioOptionValue[] vars = this.Scenario.Option.Variables;

				// Restarts at row 0 and skips dependents, so rows line up with dicVarColIndices.
				v = 0;
				for (int i = 0; i < this.VariableInfo.VariableCount; i++)
				{
					if (this.VariableInfo.GetVariableType(i) != VariableType.Dependent)
					{
						this.gridMenu[v++] = vars[i].Value;
					}
				}
			}

			// Setup the utility sets
			this.viewUtilitySelection.Initialize(varinfo, utilmgr, scenario);

			// The filter view is enabled exactly when the checkbox is checked, here and in
			// ckUseRespondentFilters_CheckedChanged.
			this.ckUseRespondentFilters.Checked = this.Scenario.Settings.RespondentFilterInfo.Enabled;
			this.viewRespondentFilters.Enabled = ckUseRespondentFilters.Checked;
			this.viewRespondentFilters.Initialize(demographics, this.Scenario.Settings.RespondentFilterInfo);

			// Setup the respondent weights
			this.viewRespondentWeights.Initialize(demographics, this.Scenario.Settings.RespondentWeightInfo);

			// Setup the exponent
			this.numExponent.Value = this.Scenario.Settings.Exponent;
			// Threshold is 0 for a new scenario and 1 otherwise. Example: editing an existing
			// scenario with ScenarioCount 1 gives 1 > 1, so the button is disabled.
			this.btApplyExponent.Enabled = (this.ScenarioMgr.ScenarioCount > ((bNew) ? 0 : 1));

			this.bInitializing = false;
		}

		/// <summary>
		/// Collects every problem found instead of stopping at the first. Utility-run and
		/// missing-value problems are added as ErrorQueryType.Error; the other messages use the
		/// one-argument Add.
		/// </summary>
		public ErrorQueryList Check()
		{
			ErrorQueryList infos = new ErrorQueryList();

			// Check the utility selections
			bool bHasUtilityRun = false;
			// Passes if any dependent variable names a non-empty utility set. With no dependent
			// variables the flag stays false and the error is added.
			foreach (int iUtilVar in this.VariableInfo.DependentVariables)
			{
				if (!String.IsNullOrEmpty(this.Scenario.Settings.GetUtilitySet(iUtilVar)))
				{
					bHasUtilityRun = true;
				}
			}
			if (!bHasUtilityRun)
			{
				infos.Add(ErrorQueryType.Error, "No utility runs have been specified.");
			}

			// Check the label presence
			if (String.IsNullOrEmpty(this.Scenario.Label))
			{
				infos.Add("The scenario label is blank.");
			}

			// Check the label uniqueness
			if (String.Compare(this.strOldLabel, this.Scenario.Label, true) != 0 && this.ScenarioMgr.DoesScenarioExist(this.Scenario.Label))
			{
				// Only tested when the label differs from strOldLabel ignoring case, so renaming
				// "Base" to "BASE" is never reported as a duplicate.
				infos.Add("A scenario with this label already exists.");
			}

			// Check the exponent value
			if (!this.numExponent.IsValid())
			{
				// numExponent is set in the designer to a decimal between 0 and 100.
				infos.Add("The exponent is not valid.");
			}

			// Check the combination count value
			if (this.rdpCombinatorials.Checked && !this.numTopNResults.IsValid())
			{
				// Only checked in combinations mode; the designer limits it to whole numbers from
				// 1 to 1000.
				infos.Add("The 'Top combinations to display' is not valid.");
			}

			// Check that all have values
			if (this.Scenario.Option.Variables.Select((v, i) => new { Index = i, Var = v })
				.Any(v => !this.VariableInfo.DependentVariables.Contains(v.Index) && String.IsNullOrWhiteSpace(v.Var.Value) ))
			{
				// Dependent variables have no grid row, so they are skipped. Example: dependents
				// {0}, values ["", "2", " "] flags index 2, since it is whitespace.
				infos.Add(ErrorQueryType.Error, "One or more variables does not have a value specified.");
			}

			// Check the Respondent filters
			ISupportErrorQueries respFilters = (ISupportErrorQueries)this.Scenario.Settings.RespondentFilterInfo;
			// The explicit cast throws InvalidCastException if the filter info does not implement
			// ISupportErrorQueries.
			infos.AddRange(respFilters.QueryErrors(null));

			return infos;
		}

		private void txtLabel_TextChanged(object sender, EventArgs e)
		{
			// Stored trimmed, so " A " is saved as "A", and Check and the duplicate test see that
			// form.
			this.Scenario.Label = txtLabel.Text.Trim();
		}


		/// <summary>
		/// Shared by both radio panels and ckSensitivity. ckSensitivity only counts in
		/// choice-probability mode; if neither panel is checked, Type is left unchanged.
		/// </summary>
		private void SimulatorTypeChanged(object sender, EventArgs e)
		{
			if (this.bInitializing)
				return;

			if (this.rdpChoiceProbabilities.Checked)
			{
				this.Scenario.Settings.Type = (this.ckSensitivity.Checked) ?
					SimulatorType.Sensitivity : SimulatorType.ChoiceProbability;
			}
			else if (this.rdpCombinatorials.Checked)
			{
				this.Scenario.Settings.Type = SimulatorType.CombinatorialChoices;
			}

			this.btSensitivitySettings.Enabled = (this.ckSensitivity.Enabled && this.ckSensitivity.Checked);
			this.cbReportNets.Enabled =
					(this.rdpChoiceProbabilities.Checked &&
					this.NettedVarInfo.VariableLabels.Count() > 0);
		}

		private void ckUsePointEstimates_CheckedChanged(object sender, EventArgs e)
		{
			this.Scenario.Settings.UsePointEstimates = this.ckUsePointEstimates.Checked;
		}

		/// <summary>
		/// SelectedIndex -1 matches no case and leaves the setting unchanged.
		/// </summary>
		private void cbReportNets_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch (this.cbReportNets.SelectedIndex)
			{
				case 0: this.Scenario.Settings.NettedVariableReport = NettedVariableReporting.DependentsAndNets; break;
				case 1: this.Scenario.Settings.NettedVariableReport = NettedVariableReporting.DependentsOnly; break;
				case 2: this.Scenario.Settings.NettedVariableReport = NettedVariableReporting.NetsOnly; break;
			}            
		}

		/// <summary>
		/// The dialog edits the result of Clone(), and the scenario's tables are replaced with
		/// form.Tables only on OK. Help requests are dropped when nothing subscribes to
		/// SensitivityHelpRequested.
		/// </summary>
		private void btSensitivitySettings_Click(object sender, EventArgs e)
		{
			SensitivitySpecForm form = new SensitivitySpecForm();
			this.AppSettings.FormStateManager.Attach(form);
			form.HelpRequested += (o, he) =>
				{
					if (this.SensitivityHelpRequested != null)
					{
						this.SensitivityHelpRequested(o, he);
					}
				};

			form.Initialize(this.Scenario.Settings.SensitivityTables.Clone(),
				this.VariableInfo, this.NettedVarInfo, this.AppSettings);

			if (form.ShowDialog(this) == DialogResult.OK)
			{
				// Update the sensitivity settings
				this.Scenario.Settings.SensitivityTables = form.Tables;
			}
		}

		private void cbComboDrawType_SelectedIndexChanged(object sender, EventArgs e)
		{
			switch (this.cbComboDrawType.SelectedIndex)
			{
				case 0: this.Scenario.Settings.DrawType = CombinatorialDrawType.WeightedDraws; break;
				case 1: this.Scenario.Settings.DrawType = CombinatorialDrawType.Draws; break;
				case 2: this.Scenario.Settings.DrawType = CombinatorialDrawType.PointEstimates; break;
			}
		}

		private void numTopNResults_ValueChanged(object sender, EventArgs e)
		{
			// The setting is an int while the control holds a double; the designer disallows
			// decimals here.
			this.Scenario.Settings.NumCombinationsToDisplay = Data.SafeConvert.ToInt32(this.numTopNResults.Value, 0);
		}

		private void ckSaveIndividualResults_CheckedChanged(object sender, EventArgs e)
		{
			this.Scenario.Settings.SaveIndividualResults = this.ckSaveIndividualResults.Checked;
		}

		/// <summary>
		/// var is a grid row, translated to a variable index; with {0→1, 1→3}, row 1 writes
		/// Variables[3]. Convert.ToString turns null into an empty string, which Check then
		/// reports.
		/// </summary>
		private void gridMenu_ValueChanged(int var, object value)
		{
			this.Scenario.Option.Variables[dicVarColIndices[var]].Value =
				Convert.ToString(value);
		}

		/// <summary>
		/// Stacks each group 5 pixels below the previous one. With designer sizes, dependents end
		/// at 530, so filters start at 535 and end at 740, weights span 745 to 795, exponent spans
		/// 800 to 860, and Height becomes 860.
		/// </summary>
		private void panelDepVars_HeightChanged(object sender, int iNumPixels)
		{
			this.groupRespFilters.Top = this.panelDepVars.Bottom + 5;
			this.groupRespWeights.Top = this.groupRespFilters.Bottom + 5;
			this.groupExponent.Top = this.groupRespWeights.Bottom + 5;
			this.Height = this.groupExponent.Bottom;
		}

		private void ckUseRespondentFilters_CheckedChanged(object sender, EventArgs e)
		{
			this.Scenario.Settings.RespondentFilterInfo.Enabled = this.ckUseRespondentFilters.Checked;
			this.viewRespondentFilters.Enabled = this.ckUseRespondentFilters.Checked;
		}

		/// <summary>
		/// Centers the panel, e.g. group width 496 and panel width 400 with no scroll bar gives
		/// Left 48. Max keeps Left at 0 when the group is narrower than the panel.
		/// </summary>
		private void groupRespFilters_SizeChanged(object sender, EventArgs e)
		{
			if (this.DesignMode) return;

			this.panelRespFilters.Left = System.Math.Max((this.groupRespFilters.Width - this.panelRespFilters.Width + this.ScrollBarWidth) / 2, 0);
		}

		/// <summary>
		/// Restacks only the groups below the filters, in the same way as
		/// panelDepVars_HeightChanged.
		/// </summary>
		private void groupRespFilters_HeightChanged(object sender, int iNumPixels)
		{
			this.groupRespWeights.Top = this.groupRespFilters.Bottom + 5;
			this.groupExponent.Top = this.groupRespWeights.Bottom + 5;
			this.Height = this.groupExponent.Bottom;
		}

		/// <summary>
		/// Same centering rule as groupRespFilters_SizeChanged, applied to the weights view.
		/// </summary>
		private void groupRespWeights_SizeChanged(object sender, EventArgs e)
		{
			if (this.DesignMode) return;

			this.viewRespondentWeights.Left = System.Math.Max((this.groupRespWeights.Width -
				this.viewRespondentWeights.Width + this.ScrollBarWidth) / 2, 0);
		}

		private void groupRespWeights_HeightChanged(object sender, int iNumPixels)
		{
			this.groupExponent.Top = this.groupRespWeights.Bottom + 5;
			this.Height = this.groupExponent.Bottom;
		}

		/// <summary>
		/// Written even when the value is invalid; Check reports that case.
		/// </summary>
		private void numExponent_ValueChanged(object sender, EventArgs e)
		{
			this.Scenario.Settings.Exponent = this.numExponent.Value;
		}

		private void groupExponent_HeightChanged(object sender, int iNumPixels)
		{
			this.Height = this.groupExponent.Bottom;
		}

		private void btApplyExponent_Click(object sender, EventArgs e)
		{
			ApplyToSelectedForm form = new ApplyToSelectedForm();
			form.Text = "Apply exponent to other scenarios";
			form.OptionHeader = "Scenario";
			// Excludes this scenario by exact, case-sensitive label comparison.
			form.Options = this.ScenarioMgr.ScenarioLabels.
				Where(l => l != this.Scenario.Label).ToArray();

			if (form.ShowDialog(this) == DialogResult.OK)
			{
				foreach (string sName in form.SelectedOptions)
				{
					MBCScenario scenarioOther = this.ScenarioMgr[sName] as MBCScenario;
					// Copies the current exponent to each selected scenario; no other setting is
					// copied.
					scenarioOther.Settings.Exponent = this.Scenario.Settings.Exponent;
				}
			}
		}

		/// <summary>
		/// Adapts IVariableInfo for gridMenu, exposing only non-dependent variables numbered by
		/// grid row, with the same mapping as dicVarColIndices.
		/// </summary>
		private class SpecGridHelper : IProjectDataProvider
		{ 
			private IVariableInfo VariableInfo;
			private Dictionary<int, int> dicVarIndex = new Dictionary<int, int>();

			public SpecGridHelper(IVariableInfo varinfo)
			{
				this.VariableInfo = varinfo;

				dicVarIndex.Clear();
				for (int i = 0; i < this.VariableInfo.VariableCount; i++)
				{
					if (this.VariableInfo.GetVariableType(i) != VariableType.Dependent)
					{
						// Using the current Count as the key numbers rows 0, 1, 2… in variable
						// order.
						dicVarIndex[this.dicVarIndex.Count] = i;
					}
				}
			}

			/// <summary>
			/// Rebuilt on each read; order matches the row numbering of dicVarIndex.
			/// </summary>
			public IEnumerable<string> VariableLabels
			{
				get
				{
					List<string> labels = new List<string>();
					for (int i = 0; i < this.VariableInfo.VariableCount; i++)
					{
						if (this.VariableInfo.GetVariableType(i) != VariableType.Dependent)
						{
							labels.Add(this.VariableInfo.GetVariableLabel(i));
						}
					}

					return labels;
				}
			}

			public IEnumerable<string> GetOptionLabels(int var)
			{
				// Unknown rows throw KeyNotFoundException from the dictionary indexer.
				return this.VariableInfo.GetVariableCategoryLabels(this.dicVarIndex[var]);
			}

			public string GetOptionLabel(int var, int opt)
			{
				return this.VariableInfo.GetVariableCategoryLabel(this.dicVarIndex[var], opt);
			}

			/// <summary>
			/// Only Independent and IndependentContinuous variables produce entries; every other type is left
			/// out.
			/// </summary>
			public IEnumerable<VariableDataType> VariableTypes
			{
				get
				{
					List<VariableDataType> types = new List<VariableDataType>();
					for (int i = 0; i < this.VariableInfo.VariableCount; i++)
					{
						// This mapping must stay the same as the one in GetVariableType.
						switch (this.VariableInfo.GetVariableType(i))
						{
							case VariableType.Independent:
								types.Add(VariableDataType.Continuous);
								break;
							case VariableType.IndependentContinuous:
								types.Add(VariableDataType.UserSpecifiedContinuous);
								break;
						}
					}
					return types;
				}
			}

			public VariableDataType GetVariableType(int var)
			{
				switch (VariableInfo.GetVariableType(dicVarIndex[var]))
				{
					case VariableType.Independent:
						return VariableDataType.Continuous;
					case VariableType.IndependentContinuous:
						return VariableDataType.UserSpecifiedContinuous;
					default:
						// Any type other than Independent or IndependentContinuous throws.
						throw new Exception("An invalid variable type");
				}
			}

			public IEnumerable<double> GetOptionValues(int var)
			{
				return this.VariableInfo.GetVariableCategoryValues(dicVarIndex[var]);
			}

			public double GetOptionValue(int var, int opt)
			{
				return this.VariableInfo.GetVariableCategoryValue(this.dicVarIndex[var], opt);
			}
		}
	}
}
