/*
 * Binds a counts-settings object and variable information to a panel offering three report types,
 * and writes edits straight back into the settings. Initialize stores both objects, subscribes to
 * variable changes, fills the dependent-variable grid and loads each number field's value, default
 * and range. Each number field's ValueChanged handler then copies its value into Settings, and
 * variable events rebuild the grid while keeping earlier check marks. Initialize must run before
 * any number field changes, because those handlers dereference Settings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.MBC.Counts;
using BRASATEC.Data.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
	public partial class CountsSettingsView : UserControl
	{
		private ICountsSettings Settings { get; set; }
		private IVariableInfo VariableInfo { get; set; }
		/// <summary>
		/// Radio panels are tested in a fixed order, and the first one checked wins; if none is
		/// checked, this throws.
		/// </summary>
		public CountsReportType ReportType
		{
			get
			{
				if (rdOneWayFreq.Checked) return CountsReportType.OneWayFrequencies;
				if (rdDVEffect.Checked) return CountsReportType.EffectsIVonDV;
				if (rdMostFreqCombo.Checked) return CountsReportType.MostFreqCombo;
				throw new Exception("There was no report type selected.");
			}
		}

		/// <summary>
		/// Maps grid row to variable index: row i shows variable lstDVLookup[i], so it must always
		/// hold exactly RowCount entries.
		/// </summary>
		private List<int> lstDVLookup = new List<int>();
		/// <summary>
		/// Example: lookup [4, 7, 9] with rows 0 and 2 checked yields 4 and 9; lstDVLookup is read
		/// when the result is enumerated.
		/// </summary>
		public IEnumerable<int> SelectedDependentVariables { get { return CheckedRows.Select(r => lstDVLookup[r]); } }
		private IEnumerable<int> CheckedRows
		{
			get
			{
				var lstReturn = new List<int>();
				for (int i = 0; i < gridDependentVariables.RowCount; ++i)
				{
					// Unset check-box cells hold DBNull or null, so both are treated as unchecked
					// before the cast to bool.
					if (!(gridDependentVariables[0, i].Value is System.DBNull) && gridDependentVariables[0, i].Value != null && (bool)gridDependentVariables[0, i].Value) lstReturn.Add(i);
				}

				return lstReturn;
			}
		}

		public CountsSettingsView()
		{
			InitializeComponent();

			// Replaces column 0's header with a check-box header so one click sets every row.
			var chkCell = new DataGridViewCheckBoxHeaderCell();
			chkCell.OnCheckBoxClicked += new DataGridViewCheckBoxHeaderCellClickedHandler(chkHeader_OnCheckBoxClicked);
			gridDependentVariables.CurrentCellDirtyStateChanged += delegate(object o, EventArgs e)
			{
				// Commit changes when any check-box is clicked in the data grid.
				if (gridDependentVariables.CurrentCellAddress.X == 0) gridDependentVariables.CommitEdit(DataGridViewDataErrorContexts.Commit);
			};
			gridDependentVariables.Columns[0].HeaderCell = chkCell;
		}

		private void chkHeader_OnCheckBoxClicked(bool state)
		{
			if (gridDependentVariables.RowCount == 0) return;

			gridDependentVariables.BeginEdit(true);
			for (int i = 0; i < gridDependentVariables.RowCount; i++)
			{
				// Keep cell from being highlighted.
				if (gridDependentVariables[0, i].Selected) gridDependentVariables[0, i].Selected = false;
				gridDependentVariables[0, i].Value = state;
			}
			gridDependentVariables.EndEdit();
		}

		public void Initialize(ICountsSettings settings, IVariableInfo varinfo)
		{
			Settings = settings;

			VariableInfo = varinfo;
			VariableInfo.VariableTypeChanged += VariableTypeChanged;
			VariableInfo.VariableLabelChanged += VariableChanged;

			// On the first call the grid is empty, so every row starts checked; on later calls
			// only previously checked variables stay checked.
			var bEmpty = lstDVLookup.Count == 0;

			var lstRemembered = new List<int>();
			if (!bEmpty) lstRemembered.AddRange(CheckedRows.Select(r => lstDVLookup[r]));

			lstDVLookup.Clear();
			lstDVLookup.AddRange(VariableInfo.DependentVariables);

			gridDependentVariables.RowCount = lstDVLookup.Count;
			for (int i = 0; i < lstDVLookup.Count; ++i)
			{
				// Default is to select all dependent variables.
				gridDependentVariables[0, i].Value = bEmpty || lstRemembered.Contains(lstDVLookup[i]);
				gridDependentVariables[1, i].Value = VariableInfo.GetVariableLabel(lstDVLookup[i]);
			}

			numRelationshipPValue.Value = Settings.RelationshipPThreshold;
			numRelationshipPValue.Default = Settings.RelationshipPThresholdDefaults.Value;
			numRelationshipPValue.Min = Settings.RelationshipPThresholdDefaults.Min;
			numRelationshipPValue.Max = Settings.RelationshipPThresholdDefaults.Max;

			numNonlinearityPValue.Value = Settings.NonLinearityPThreshold;
			numNonlinearityPValue.Default = Settings.NonLinearityPThresholdDefaults.Value;
			numNonlinearityPValue.Min = Settings.NonLinearityPThresholdDefaults.Min;
			numNonlinearityPValue.Max = Settings.NonLinearityPThresholdDefaults.Max;

			numTopNResults.Value = Settings.TopCombinationsToDisplay;
			numTopNResults.Default = Settings.TopCombinationsToDisplayDefaults.Value;
			numTopNResults.Min = Settings.TopCombinationsToDisplayDefaults.Min;
			numTopNResults.Max = Settings.TopCombinationsToDisplayDefaults.Max;

			// Checking the panels in this order leaves rdOneWayFreq as the selected report.
			rdMostFreqCombo.Checked = true;
			rdDVEffect.Checked = true;
			rdOneWayFreq.Checked = true;
		}

		private void VariableTypeChanged(int iVariable, VariableType enumType)
		{
			VariableChanged(this, EventArgs.Empty);
		}

		private void VariableChanged(object sender, EventArgs e)
		{
			// Example: old list [2, 5] with only 5 checked, new list [5, 8]: 5 stays checked, 8 is
			// new so it is checked, and 2 drops out.
			List<int> rememberPreviousOrder = lstDVLookup.ToList();
			var lstRemembered = new List<int>();
			if (lstDVLookup.Count != 0) lstRemembered.AddRange(CheckedRows.Select(r => lstDVLookup[r]));

			lstDVLookup.Clear();
			lstDVLookup.AddRange(VariableInfo.DependentVariables);

			gridDependentVariables.RowCount = lstDVLookup.Count;
			for (int i = 0; i < lstDVLookup.Count; i++)
			{
				// Anything that was unchecked before, should be unchecked now.  But new variables should be checked by default.
				gridDependentVariables[0, i].Value = !rememberPreviousOrder.Contains(lstDVLookup[i]) || lstRemembered.Contains(lstDVLookup[i]);
				gridDependentVariables[1, i].Value = VariableInfo.GetVariableLabel(lstDVLookup[i]);
			}
		}

		private void numRelationshipPValue_ValueChanged(object sender, EventArgs e)
		{
			Settings.RelationshipPThreshold = numRelationshipPValue.Value;
		}

		private void numNonlinearityPValue_ValueChanged(object sender, EventArgs e)
		{
			Settings.NonLinearityPThreshold = numNonlinearityPValue.Value;
		}

		private void numTopNResults_ValueChanged(object sender, EventArgs e)
		{
			// The field holds a double but the setting is an integer, so the value is converted
			// with 0 passed as the fallback.
			Settings.TopCombinationsToDisplay = SafeConvert.ToInt32(numTopNResults.Value, 0);
		}

		/// <summary>
		/// The outer panel grows by the same delta, and the panel below is moved to keep the
		/// designer's 6-pixel gap (49 + 405 + 6 = 460).
		/// </summary>
		private void rdDVEffect_HeightChanged(object sender, int iNumPixels)
		{
			panelReports.Height += iNumPixels;
			rdMostFreqCombo.Top = rdDVEffect.Bottom + 6;
		}

		/// <summary>
		/// Nothing sits below this panel, so only the outer panel is resized.
		/// </summary>
		private void rdMostFreqCombo_HeightChanged(object sender, int iNumPixels)
		{
			panelReports.Height += iNumPixels;
		}
	}
}
