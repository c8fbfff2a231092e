/*
 * Keeps a spreadsheet grid and a model's list of variable specifications in step, one grid row per
 * ungrouped spec and one row per member variable of a grouped spec. Initialize binds the model and
 * variable info, builds the category columns and fills the rows through LoadModel. Edits, checkbox
 * clicks, toolbar buttons and context-menu items write changes into the model, then either restyle
 * the touched row or rebuild the whole grid. The hidden first column stores each row's spec index,
 * and every handler reads it to turn grid rows back into spec indices. The bPreventReload flag
 * stops the model's change event from rebuilding the grid while a cell edit is being pushed into
 * the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread;

using BRASATEC.Data.MBC;
using BRASATEC.Data.Conjoint;
using BRASATEC.MBC.Models;
using BRASATEC.Application;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
	/// <summary> 
	/// Summary description for SubModelGrid.
	/// </summary> 
	public partial class SubModelGrid : UserControl
	{ 
		private IModel							Model;
		private IVariableInfo					VariableInfo;
		private IApplicationSettings			AppSettings;

		/// <summary>
		/// Backing event whose add accessor ignores a handler that is already subscribed, so the
		/// preview is never raised twice to the same listener.
		/// </summary>
		private event ModelEventHandler			eventBuildPreview;
		public event ModelEventHandler			BuildPreview { 
			add		{ if(eventBuildPreview == null || !eventBuildPreview.GetInvocationList().Contains(value))	{ eventBuildPreview += value; } }
			remove	{ eventBuildPreview -= value; }
		}
		/// <summary>
		/// Same duplicate-ignoring subscription as BuildPreview, used by the export button.
		/// </summary>
		private event ModelEventHandler			eventExportBuild;
		public event ModelEventHandler			ExportBuild { 
			add		{ if(eventExportBuild == null || !eventExportBuild.GetInvocationList().Contains(value))		{ eventExportBuild += value; } }
			remove	{ eventExportBuild -= value; }
		}

		/// <summary>
		/// Shared cell-type instances that many cells point at. A change to one of them, such as
		/// new items in cellVariables, shows in every cell that uses it.
		/// </summary>
		private GeneralCellType					cellText = new GeneralCellType();
		private ComboBoxCellType				cellCoding = new ComboBoxCellType();
		private ComboBoxCellType				cellUserSpecifiedCoding = new ComboBoxCellType();
		private ComboBoxCellType				cellVariables = new ComboBoxCellType();

		/// <summary>
		/// Column layout: the spec index (hidden by the designer), the variable dropdown, the
		/// coding dropdown, then one checkbox column per visible dependent category.
		/// </summary>
		private const int						IndexColumn = 0;
		private const int						VariableColumn = 1;
		private const int						CodingColumn = 2;
		private const int						FirstCategoryColumn = 3;

		/// <summary>
		/// Labels of all variables, dependent ones included, indexed by variable number. Rows show
		/// labels from this list, and edits map a label back to a number with IndexOf, so with
		/// duplicate labels the first match wins.
		/// </summary>
		private List<string>					lstVariableLabels = new List<string>(); 
		/// <summary>
		/// Maps a category column offset (0 for FirstCategoryColumn) to the dependent variable's
		/// category index, skipping off-state categories.
		/// </summary>
		private Dictionary<int, int>			dicCategoryColumnIndexLookup = new Dictionary<int, int>();
		/// <summary>
		/// Set while an edit is pushed into the model so Model_ModelChanged does not rebuild the
		/// grid under the active cell.
		/// </summary>
		private bool							bPreventReload = false;

		/// <summary>
		/// The 3 subtracted columns are the index, variable and coding columns. The result is the
		/// number of category checkbox columns.
		/// </summary>
		private int CategoryColumnCount
		{
			get { return sheetModel.ColumnCount - 3; }
		}
		/// <summary>
		/// One entry per sheet row, holding that row's spec index. A grouped spec repeats its index
		/// once for each member row.
		/// </summary>
		private int[] SpecIndices
		{
			get	{
				List<int> lstSpecs = new List<int>();
				for(int iRow = 0; iRow < sheetModel.RowCount; iRow++) {
					lstSpecs.Add((int)sheetModel.Cells[iRow, IndexColumn].Value);
				}
				return lstSpecs.ToArray();
			}
		}
		/// <summary>
		/// Rows of every selection block, listed in order. Overlapping blocks give the same row
		/// twice, so callers take Distinct after mapping rows to specs.
		/// </summary>
		private IEnumerable<int> SelectedRows
		{
			get	{
				List<int> lstRows = new List<int>();
				foreach(CellRange range in sheetModel.GetSelections()) {
					for(int i = 0; i < range.RowCount; i++) {
						lstRows.Add(range.Row + i);
					}
				}
				return lstRows;
			}
		}

		#region Constructor / Data Management
		public SubModelGrid()
		{
			InitializeComponent();

			// Coding descriptions become the combo items. EditChange turns the chosen text back
			// into a coding with FromDescription, so the two must match.
			sheetModel.GrayAreaBackColor = SystemColors.AppWorkspace;
			cellVariables.MaxDrop = 20;
			cellCoding.Items = new string[]{
				AttributeCodingMethod.PartWorth.ToDescription(),
				AttributeCodingMethod.Linear.ToDescription(),
				AttributeCodingMethod.LogLinear.ToDescription(),
				AttributeCodingMethod.Excluded.ToDescription()
			};
			// Continuous variables get this reduced list, so only user-specified or excluded
			// coding can be chosen for them.
			cellUserSpecifiedCoding.Items = new string[]{
				AttributeCodingMethod.UserSpecified.ToDescription(),
				AttributeCodingMethod.Excluded.ToDescription()
			};
		}

		public void Initialize(IModel model, IVariableInfo varinfo, IApplicationSettings appsettings)
		{
			AppSettings = appsettings;

			// With no model the grid falls back to the designer layout of one empty category
			// column and no rows, and no events are attached.
			if(model == null) {
				sheetModel.ColumnCount = 4;
				sheetModel.ColumnHeader.Cells.Get(1, FirstCategoryColumn).Value = string.Empty;
				sheetModel.RowCount = 0;
				return;
			} 

			Model = model;		
			Model.ModelChanged += new EventHandler(Model_ModelChanged);
			VariableInfo = varinfo;
			VariableInfo.VariableOffstateChanged += new VariableOffstateChangedHandler(VariableOffstateChanged);
			VariableInfo.VariableTypeChanged += new VariableTypeChangedHandler(VariableTypeChanged);
			VariableInfo.VariableLabelChanged += new EventHandler(VariableChanged);

			// Labels are cached before LoadModel, which indexes this list by variable number.
			lstVariableLabels.Clear();
			for(int i = 0; i < VariableInfo.VariableCount; i++) {
				lstVariableLabels.Add(VariableInfo.GetVariableLabel(i));
			}
			LoadIndependentVariables();
			LoadDependentCategories();
			// A model with no specs gets one blank spec so the grid has a row to edit. When
			// exactly one category is visible, it is pre-checked because it is the only choice.
			if(Model.NumVariableSpecs == 0) {
				Model.AddVariableSpec(1);
				if(CategoryColumnCount == 1) {
					Model.SetVariableSpecCategories(0, new int[]{ dicCategoryColumnIndexLookup[0] });
				}
			}
			LoadModel();
		}

		private void LoadIndependentVariables()
		{
			// Only non-dependent variables go into the dropdown, but the full label list stays in
			// lstVariableLabels for index lookups.
			List<string> lst = new List<string>();
			for(int i = 0; i < VariableInfo.VariableCount; i++) {
				if(VariableInfo.GetVariableType(i) != VariableType.Dependent) {
					lst.Add(VariableInfo.GetVariableLabel(i));
				}
			}

			cellVariables.Items = lst.ToArray();
			cellVariables.Editable = false;
			sheetModel.Columns[VariableColumn].CellType = cellVariables;
		}
		
		/// <summary>
		/// Rebuilds the category columns from the dependent variable's categories that are not
		/// off-state. Example: categories 0, 1 and 2 with 1 off give lookup {0→0, 1→2} and
		/// ColumnCount 5.
		/// </summary>
		private void LoadDependentCategories()
		{
			dicCategoryColumnIndexLookup.Clear();

			List<string> lst = new List<string>();
			for(int iCategory = 0, iIndex = 0; iCategory < VariableInfo.GetVariableCategoryCount(Model.DependentVariable); iCategory++) {
				if(!VariableInfo.GetVariableCategoryOffstate(Model.DependentVariable, iCategory)) {
					lst.Add(VariableInfo.GetVariableCategoryLabel(Model.DependentVariable, iCategory));
					dicCategoryColumnIndexLookup[iIndex++] = iCategory;
				}
			}

			sheetModel.ColumnCount = lst.Count + 3;
			for(int i = 0; i < lst.Count; i++) {
				sheetModel.Columns[i + FirstCategoryColumn].CellType = new CheckBoxCellType();
				sheetModel.Columns[i + FirstCategoryColumn].HorizontalAlignment = CellHorizontalAlignment.Center;
				sheetModel.Columns[i + FirstCategoryColumn].VerticalAlignment = CellVerticalAlignment.Center;
				sheetModel.ColumnHeader.Cells.Get(1, i + FirstCategoryColumn).Value = lst[i];
				// Each category column's preferred width is clamped to between 100 and 150.
				sheetModel.Columns[i + FirstCategoryColumn].Width = Math.Max(Math.Min(sheetModel.Columns[i + FirstCategoryColumn].GetPreferredWidth(), 150), 100);
			}
			if(lst.Count > 0) {
				// The title cell in header row 0 spans every category column.
				sheetModel.ColumnHeader.Cells.Get(0, FirstCategoryColumn).ColumnSpan = lst.Count;
			}
			// With two or fewer categories the header row's own preferred height is used,
			// otherwise the sheet's preferred height for row 0. Both get 6 extra units.
			if(lst.Count <= 2) {
				sheetModel.ColumnHeader.Rows[0].Height = sheetModel.ColumnHeader.Rows[0].GetPreferredHeight() + 6;
			} else {
				sheetModel.ColumnHeader.Rows[0].Height = sheetModel.GetPreferredRowHeight(0, false, false) + 6;
			}
			sheetModel.ColumnHeader.Rows[1].Height = sheetModel.ColumnHeader.Rows[1].GetPreferredHeight() + 6;
		}

		/// <summary>
		/// Rebuilds every row from the model. The sheet row and the spec index are tracked apart
		/// because a grouped spec takes several rows.
		/// </summary>
		private void LoadModel()
		{
			sheetModel.RowCount = 0;
			// Removes group link controls from the previous load before new ones are added.
			sheetModel.ClearControls();

			int iVariableSpecCount = Model.NumVariableSpecs;
			sheetModel.RowCount = 0;
			for(int spec = 0, sheetrow = 0; spec < iVariableSpecCount; spec++) {
				if(!Model.IsGroup(spec)) {
					int variable = -1;
					AttributeCodingMethod coding = AttributeCodingMethod.Linear;
					int[] categories = null;
					Model.GetVariableSpec(spec, ref variable, ref coding, ref categories);

					sheetModel.RowCount++;
					// The spec index is passed as the style's group argument, so row shading
					// alternates by spec, not by row.
					SetNormalStyle(sheetrow, spec, coding == AttributeCodingMethod.UserSpecified);
					sheetModel.Cells[sheetrow, IndexColumn].Value = spec;
					// A spec with no variable yet (-1) leaves the variable cell blank.
					if(variable != -1) {
						sheetModel.Cells[sheetrow, VariableColumn].Value = lstVariableLabels[variable];
					}
					sheetModel.Cells[sheetrow, CodingColumn].Value = coding.ToDescription();
					foreach(KeyValuePair<int, int> category in dicCategoryColumnIndexLookup) {
						// Each visible category column is checked when the spec's category list
						// contains its category index.
						sheetModel.Cells[sheetrow, FirstCategoryColumn + category.Key].Value = categories.Contains<int>(category.Value);
					}
					sheetrow++;
				} else {
					string groupName = string.Empty;
					int[] variables = null;
					AttributeCodingMethod coding = AttributeCodingMethod.Linear;
					int[] categories = null;
					Model.GetVariableSpec(spec, ref groupName, ref variables, ref coding, ref categories);

					// A group adds one row per member variable. Example: spec 1 grouping three
					// variables fills rows 1 to 3, all holding index 1 and shaded Azure.
					sheetModel.RowCount += variables.Length;
					for(int group = 0; group < variables.Length; group++) {
						SetGroupStyle(sheetrow + group, spec, group == 0, coding  == AttributeCodingMethod.UserSpecified);
						sheetModel.Cells[sheetrow + group, IndexColumn].Value = spec;
						sheetModel.Cells[sheetrow + group, VariableColumn].Value = lstVariableLabels[variables[group]];
						// Only the first member row shows the group's coding. SetGroupStyle clears
						// and locks the coding cell on the others.
						if(group == 0) {
							sheetModel.Cells[sheetrow + group, CodingColumn].Value = coding.ToDescription();
						}
						foreach(KeyValuePair<int, int> category in dicCategoryColumnIndexLookup) {
							// Each member row checks only the single category at the same position
							// in the categories array.
							if(category.Value == categories[group]) {
								sheetModel.Cells[sheetrow + group, FirstCategoryColumn + category.Key].Value = true;
							}
						}
					}
					// A link control spans the group's rows. Clicking it calls RemoveGroup.
					FpGroupLink.AddLink(sheetModel, sheetrow, sheetrow + variables.Length - 1, groupName, new EventHandler(RemoveGroup));
					sheetrow += variables.Length;
				}
			}
		}
		#endregion

		#region Event Handlers
		private void Model_ModelChanged(object sender, EventArgs e)
		{
			// Skipped while this control is writing an edit into the model.
			if(!bPreventReload) { 
				LoadModel();
			}
		}

		private void VariableTypeChanged(int iVariable, VariableType enumType)
		{
			LoadIndependentVariables();
		}

		private void VariableChanged(object sender, EventArgs e)
		{
			LoadIndependentVariables();
		}

		/// <summary>
		/// Off-state changes to the dependent variable alter the category columns, so both the
		/// column mapping and the rows are rebuilt. Changes to other variables are ignored.
		/// </summary>
		private void VariableOffstateChanged(int iVariable, int iCategory, bool bOffstate)
		{
			if(Model == null) {
				return;
			}
			if(iVariable == Model.DependentVariable) {
				LoadDependentCategories();
				LoadModel();
			}
		}

		private void gridModel_EditChange(object sender, EditorNotifyEventArgs e)
		{
			// Add a row if this is the first edit.
			if(Model.NumVariableSpecs == 0) {
				Model.AddVariableSpec(1);
			}

			try
			{
				// Prevent the spreadsheet from refreshing and losing its place.
				bPreventReload = true;

				// The hidden index column turns the edited row into its spec.
				int iSpec = (int)sheetModel.Cells[e.Row, IndexColumn].Value;
				if(!Model.IsGroup(iSpec)) {
					switch(e.Column) {
						case VariableColumn: 
							// The selected label is turned back into a variable number through the
							// full label list.
							int iVariable = lstVariableLabels.IndexOf((string)sheetModel.Cells[e.Row, VariableColumn].Value);
							// Continuous variables are forced to user-specified coding.
							if(VariableInfo.GetVariableType(iVariable) == VariableType.IndependentContinuous) {
								Model.SetVariableSpecVariable(iSpec, iVariable, AttributeCodingMethod.UserSpecified);
							} else {
								Model.SetVariableSpecVariable(iSpec, iVariable);
								// A row that held a continuous variable keeps user-specified
								// coding after switching to a normal variable, so it is reset to
								// linear in both the model and the cell.
								if(((string)sheetModel.Cells[e.Row, CodingColumn].Value).FromDescription<AttributeCodingMethod>() == AttributeCodingMethod.UserSpecified) {
									Model.SetVariableSpecCoding(iSpec, AttributeCodingMethod.Linear);
									sheetModel.Cells[e.Row, CodingColumn].Value = AttributeCodingMethod.Linear.ToDescription();
								}
							}
							break;

						case CodingColumn:
							AttributeCodingMethod enumCoding = ((string)sheetModel.Cells[e.Row, CodingColumn].Value).FromDescription<AttributeCodingMethod>();
							Model.SetVariableSpecCoding(iSpec, enumCoding);
							break;
					}

					// Restyled so the coding dropdown matches the new coding: the reduced list for
					// user-specified, the full list otherwise.
					SetNormalStyle(e.Row, iSpec, Model.GetVariableSpecCoding(iSpec) == AttributeCodingMethod.UserSpecified);

				} else  {
					// Member rows are locked, so for a group only the coding cell on its first row
					// can change.
					if(e.Column == CodingColumn) {
						AttributeCodingMethod coding = ((string)sheetModel.Cells[e.Row, CodingColumn].Value).FromDescription<AttributeCodingMethod>();
						// The model decides whether the grouped variables allow the new coding. If
						// not, the user is told and the cell is reset to the model's current
						// coding.
						if(Model.CanChangeCollapsedCoding(VariableInfo, iSpec, coding)) {
							Model.SetVariableSpecCoding(iSpec, coding);
						} else {
							MessageBox.Show(string.Format("The coding cannot be changed to '{0}' because the variables cannot be grouped under that coding.",
								coding.ToDescription()), "Cannot change coding", MessageBoxButtons.OK, MessageBoxIcon.Information);
							sheetModel.Cells[e.Row, CodingColumn].Value = Model.GetVariableSpecCoding(iSpec).ToDescription();
						}
					}
				}
			}  
			finally
			{
				// Allow the grid to refresh.
				bPreventReload = false;
			}
		}

		private void gridModel_ButtonClicked(object sender, EditorNotifyEventArgs e)
		{
			// Only checkbox clicks in category columns are handled.
			if(e.Column < FirstCategoryColumn) {
				return;
			}
			gridModel_ButtonClicked(e.Row);
		}

		/// <summary>
		/// Reads every category checkbox in the row, treating null as unchecked, and writes the
		/// checked category indices to the row's spec. The checkbox handlers reuse this to push
		/// their bulk changes.
		/// </summary>
		private void gridModel_ButtonClicked(int row)
		{
			try
			{
				bPreventReload = true;

				int iSpec = (int)sheetModel.Cells[row, IndexColumn].Value;
				if(iSpec >= 0) {
					List<int> lst = new List<int>();
					foreach(int key in dicCategoryColumnIndexLookup.Keys) {
						if(sheetModel.Cells[row, FirstCategoryColumn + key].Value != null && (bool)sheetModel.Cells[row, FirstCategoryColumn + key].Value) {
							lst.Add(dicCategoryColumnIndexLookup[key]);
						}
					}
					Model.SetVariableSpecCategories(iSpec, lst.ToArray());
				}
			}  
			finally
			{
				bPreventReload = false;
			}
		}

		private void tsbtAdd_ButtonClick(object sender, EventArgs e)
		{
			// A row and a spec are both appended. The new spec's index is the last one, which can
			// differ from the row index when groups come first.
			sheetModel.RowCount++;
			int iRow = sheetModel.RowCount - 1;

			Model.AddVariableSpec(1);
			int iVariableSpec = Model.NumVariableSpecs - 1;

			SetNormalStyle(iRow, iVariableSpec, false);
			sheetModel.Cells[iRow, IndexColumn].Value = iVariableSpec;
			sheetModel.Cells[iRow, CodingColumn].Value = AttributeCodingMethod.Linear.ToDescription();
			// When only one category is visible it is checked in the grid and in the model.
			if(CategoryColumnCount == 1) {
				sheetModel.Cells[iRow, FirstCategoryColumn].Value = true;
				Model.SetVariableSpecCategories(iVariableSpec, new int[]{ dicCategoryColumnIndexLookup[0] });
			}

			SetActiveRow(new int[]{ iVariableSpec });
		}

		private void tsbtRemove_Click(object sender, EventArgs e)
		{
			List<int> lstSelectedRows = SelectedRows.ToList<int>();
			if(lstSelectedRows.Count == 0) {
				return;
			}
			if(MessageBox.Show("Are you sure you want to remove the selected row(s)?", "Remove Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
				return;
			}
			// Specs are removed highest index first, so earlier removals do not shift the indices
			// still waiting to be removed.
			List<int> lstSpecs = lstSelectedRows.Select<int, int>(r => SpecIndices[r]).Distinct().OrderByDescending<int, int>(i => i).ToList<int>();
			// The lowest removed spec index is later passed to SetActiveCell as the row to make
			// active after reload.
			int iFirstRow = lstSpecs.Min();
			while(lstSpecs.Count > 0) {
				Model.RemoveVariableSpec(lstSpecs[0]);
				lstSpecs.RemoveAt(0);
			}
			LoadModel();
			sheetModel.SetActiveCell(iFirstRow, 0, true); 
			gridModel.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
		}

		private void menuItemRemoveAllRows_Click(object sender, EventArgs e)
		{
			if(MessageBox.Show("Are you sure you want to remove all row(s)?", "Remove Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) {
				return;
			}
			// Same highest-first removal as tsbtRemove, applied to every spec in the grid.
			List<int> lstSpecs = SpecIndices.Distinct().OrderByDescending<int, int>(i => i).ToList<int>();
			while(lstSpecs.Count > 0) {
				Model.RemoveVariableSpec(lstSpecs[0]);
				lstSpecs.RemoveAt(0);
			}
			LoadModel();
		}

		private void menuItemRemoveEmptyRows_Click(object sender, EventArgs e)
		{
			Model.RemoveEmptyVariableSpecs();
			LoadModel();
		}

		private void tsbtUp_Click(object sender, EventArgs e)
		{
			if(SelectedRows.Count() == 0) {
				return;
			}

			int[] selectedRows = SelectedRows.Select<int, int>(r => SpecIndices[r]).Distinct().OrderBy<int, int>(x => x).ToArray();
			// Nothing moves if the top spec is selected or every spec is selected.
			if(selectedRows.Min() == 0 || Model.NumVariableSpecs == selectedRows.Length) {
				return;
			}

			bool bSwapped = false;
			// Swaps run in ascending order so a block moves together. Example: selecting specs 2
			// and 3 swaps 2 with 1, then 3 with 2, leaving the old specs 2 and 3 at 1 and 2 and
			// the old spec 1 at 3.
			foreach(int i in selectedRows) {
				bSwapped |= Model.SwapVariableSpec(i, i - 1);
			}

			if(bSwapped) {
				LoadModel();
				// The selection follows the moved specs to their new indices.
				SetRowSelection(selectedRows.Select<int, int>(x => x - 1));
			}
		}

		private void tsbtDown_Click(object sender, EventArgs e)
		{
			if(SelectedRows.Count() == 0) {
				return;
			}

			// Descending order is the mirror of tsbtUp: the lowest spec moves last, so the block
			// shifts down together.
			int[] selectedRows = SelectedRows.Select<int, int>(r => SpecIndices[r]).Distinct().OrderByDescending<int, int>(x => x).ToArray();
			if(selectedRows.Max() == Model.NumVariableSpecs - 1 || Model.NumVariableSpecs == selectedRows.Length) {
				return;
			}

			bool bSwapped = false;
			foreach(int i in selectedRows) {
				bSwapped |= Model.SwapVariableSpec(i, i + 1);
			}

			if(bSwapped) {
				LoadModel();
				SetRowSelection(selectedRows.Select<int, int>(x => x + 1));
			}
		}

		private void tsbtCheckAll_Click(object sender, System.EventArgs e)
		{
			List<int> lstSelectedRows = SelectedRows.ToList<int>();
			// Group member rows are left out: their checkbox cells are locked and each member
			// holds exactly one category.
			lstSelectedRows.RemoveAll(r => Model.IsGroup(SpecIndices[r]));	// Remove all rows that are part of a group.
			if(lstSelectedRows.Count == 0) {
				return;
			}

			foreach(int r in lstSelectedRows) {
				// Every category cell is set, then the row's values are pushed to the model
				// through the checkbox handler.
				for(int col = FirstCategoryColumn; col < sheetModel.ColumnCount; col++) {
					sheetModel.Cells[r, col].Value = true;
				}
				gridModel_ButtonClicked(r);
			}
		}

		private void tsbtUncheckAll_Click(object sender, System.EventArgs e)
		{
			List<int> lstSelectedRows = SelectedRows.ToList<int>();
			lstSelectedRows.RemoveAll(r => Model.IsGroup(SpecIndices[r]));	// Remove all rows that are part of a group.
			if(lstSelectedRows.Count == 0) {
				return;
			}

			foreach(int r in lstSelectedRows) {
				for(int col = FirstCategoryColumn; col < sheetModel.ColumnCount; col++) {
					sheetModel.Cells[r, col].Value = false;
				}
				gridModel_ButtonClicked(r);
			}
		}

		private void tsbtCollapse_Click(object sender, EventArgs e)
		{
			AddCollapsedVariableForm frm = new AddCollapsedVariableForm();
			AppSettings.FormStateManager.Attach(frm);
			frm.Initialize(VariableInfo, Model);
			// The dialog edits the model directly. The grid is rebuilt only when the dialog
			// returns OK.
			if(frm.ShowDialog(this) == DialogResult.OK) {
				LoadModel();
			}
		}

		private void tsbtPreview_Click(object sender, System.EventArgs e)
		{
			if(eventBuildPreview != null) {
				// The event is run on the control's UI thread and receives the model as its
				// argument.
				this.Invoke(eventBuildPreview, Model);
			}
		}

		private void tsbtExport_Click(object sender, System.EventArgs e)
		{
			if(eventExportBuild != null) {
				this.Invoke(eventExportBuild, Model);
			}
		}

		private void RemoveGroup(object sender, EventArgs e)
		{
			if(MessageBox.Show("Are you sure you want to remove this variable group?", "Remove variable group", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
				// The clicked link's text is passed to the model as the name of the group to break
				// up. The link control is removed before the grid is rebuilt.
				FpGroupLink link = (FpGroupLink)sender;
				Model.UncollapseVariables(link.Text);
				sheetModel.RemoveControl(link);
				LoadModel();
			}
		}

		private void menuAddAllPartWorth_Click(object sender, EventArgs e)
		{
			int[] iCategories = null;
			if(CategoryColumnCount == 1) {
				iCategories = new int[]{ dicCategoryColumnIndexLookup[0] };
			}
			// A lone placeholder spec with no variable is dropped first, so it does not stay above
			// the added variables as an empty row.
			if(Model.NumVariableSpecs == 1 && !Model.IsGroup(0) && Model.GetVariableSpecVariable(0) == -1) {
				Model.RemoveVariableSpec(0);
			}
			// Only Independent and IndependentContinuous variables are added. Continuous variables
			// always get UserSpecified.
			for(int iVariable = 0; iVariable < VariableInfo.VariableCount; iVariable++) {
				switch(VariableInfo.GetVariableType(iVariable)) {
					case VariableType.Independent:
						// Each independent variable becomes its own spec. When there is a single
						// visible category it is pre-selected.
						Model.AddVariableSpec(iVariable, AttributeCodingMethod.PartWorth, iCategories);
						break;
					case VariableType.IndependentContinuous:
						Model.AddVariableSpec(iVariable, AttributeCodingMethod.UserSpecified, iCategories);
						break;
				}
			}
			LoadModel();
		}

		private void menuAddAllLinear_Click(object sender, EventArgs e)
		{
			int[] iCategories = null;
			if(CategoryColumnCount == 1) {
				iCategories = new int[]{ dicCategoryColumnIndexLookup[0] };
			}
			// Same placeholder removal and per-variable adding as menuAddAllPartWorth, using
			// linear coding for non-continuous variables.
			if(Model.NumVariableSpecs == 1 && !Model.IsGroup(0) && Model.GetVariableSpecVariable(0) == -1) {
				Model.RemoveVariableSpec(0);
			}
			for(int iVariable = 0; iVariable < VariableInfo.VariableCount; iVariable++) {
				switch(VariableInfo.GetVariableType(iVariable)) {
					case VariableType.Independent:
						Model.AddVariableSpec(iVariable, AttributeCodingMethod.Linear, iCategories);
						break;
					case VariableType.IndependentContinuous:
						Model.AddVariableSpec(iVariable, AttributeCodingMethod.UserSpecified, iCategories);
						break;
				}
			}
			LoadModel();
		}

		private void menuPartWorth_Click(object sender, System.EventArgs e)
		{
			SetCodingOnSelection(AttributeCodingMethod.PartWorth);
		}
		
		private void menuLinear_Click(object sender, System.EventArgs e)
		{
			SetCodingOnSelection(AttributeCodingMethod.Linear);
		}

		private void menuLoglinear_Click(object sender, System.EventArgs e)
		{
			SetCodingOnSelection(AttributeCodingMethod.LogLinear);
		}

		private void menuExcluded_Click(object sender, System.EventArgs e)
		{
			SetCodingOnSelection(AttributeCodingMethod.Excluded);
		}

		private void SetCodingOnSelection(AttributeCodingMethod coding)
		{
			List<int> lstSelectedRows = SelectedRows.ToList<int>();
			if(lstSelectedRows.Count == 0) {
				return;
			}

			// Each selected spec is handled once, even when several of its group rows are
			// selected.
			foreach(int r in lstSelectedRows.Select<int, int>(r => SpecIndices[r]).Distinct().ToList<int>()) {
				// Excluded applies to any spec. Other codings skip continuous specs, a group being
				// judged by its first variable, and groups the model will not recode. These specs
				// are left unchanged without a message.
				if(coding != AttributeCodingMethod.Excluded) { 
					if(Model.IsGroup(r)) {
						int[] iVariables = Model.GetVariableSpecVariables(r);
						if(iVariables.Length > 0 && VariableInfo.GetVariableType(iVariables[0]) == VariableType.IndependentContinuous) {
							continue;
						} else {
							if(!Model.CanChangeCollapsedCoding(VariableInfo, r, coding)) {
								continue;
							}
						}
					} else {
						int iVariable = Model.GetVariableSpecVariable(r);
						if(iVariable != -1 && VariableInfo.GetVariableType(iVariable) == VariableType.IndependentContinuous) {
							continue;
						}
					}
				}
				Model.SetVariableSpecCoding(r, coding);
			}
			LoadModel();
		}

		#endregion

		#region Grid Helper Methods
		/// <summary>
		/// Unlocks the variable, coding and category cells of an ungrouped row. The group argument
		/// only picks the shading by its parity: odd gives Azure.
		/// </summary>
		private void SetNormalStyle(int row, int group, bool bContinuous)
		{
			sheetModel.Rows[row].BackColor = group % 2 == 1 ? Color.Azure : SystemColors.Window;

			sheetModel.Cells[row, VariableColumn].CellType = cellVariables;
			sheetModel.Cells[row, VariableColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
			sheetModel.Cells[row, VariableColumn].VerticalAlignment = CellVerticalAlignment.Center;
			sheetModel.Cells[row, VariableColumn].Locked = false;
		
			sheetModel.Cells[row, CodingColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
			sheetModel.Cells[row, CodingColumn].VerticalAlignment = CellVerticalAlignment.Center;
			sheetModel.Cells[row, CodingColumn].Locked = false;
			// Continuous specs get the dropdown limited to user-specified and excluded.
			if(bContinuous) {
				sheetModel.Cells[row, CodingColumn].CellType = cellUserSpecifiedCoding;
			} else {
				sheetModel.Cells[row, CodingColumn].CellType = cellCoding;
			}

			for(int col = FirstCategoryColumn; col < sheetModel.ColumnCount; col++) {
				sheetModel.Cells[row, col].Locked = false;
			}
		}

		/// <summary>
		/// Locks a group member row's variable and category cells. Only the first member row keeps
		/// an editable coding dropdown.
		/// </summary>
		private void SetGroupStyle(int row, int group, bool bFirst, bool bContinuous)
		{
			sheetModel.Rows[row].BackColor = group % 2 == 1 ? Color.Azure : SystemColors.Window;

			sheetModel.Cells[row, VariableColumn].CellType = cellText;
			sheetModel.Cells[row, VariableColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
			sheetModel.Cells[row, VariableColumn].VerticalAlignment = CellVerticalAlignment.Center;
			sheetModel.Cells[row, VariableColumn].Locked = true;

			if(bFirst) {
				sheetModel.Cells[row, CodingColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
				sheetModel.Cells[row, CodingColumn].VerticalAlignment = CellVerticalAlignment.Center;
				sheetModel.Cells[row, CodingColumn].Locked = false;
				if(bContinuous) {
					sheetModel.Cells[row, CodingColumn].CellType = cellUserSpecifiedCoding;
				} else {
					sheetModel.Cells[row, CodingColumn].CellType = cellCoding;
				}
			} else {
				sheetModel.Cells[row, CodingColumn].CellType = cellText;
				sheetModel.Cells[row, CodingColumn].Value = string.Empty;
				sheetModel.Cells[row, CodingColumn].HorizontalAlignment = CellHorizontalAlignment.Left;
				sheetModel.Cells[row, CodingColumn].VerticalAlignment = CellVerticalAlignment.Center;
				sheetModel.Cells[row, CodingColumn].Locked = true;
			}

			for(int col = FirstCategoryColumn; col < sheetModel.ColumnCount; col++) {
				sheetModel.Cells[row, col].Locked = true;
			}
		}

		/// <summary>
		/// Finds every row whose spec index is in varspecs, activates the first one, and selects a
		/// block of that many rows starting there. This assumes the rows are contiguous.
		/// </summary>
		private void SetRowSelection(IEnumerable<int> varspecs)
		{
			List<int> lstIndices = SpecIndices.Select<int, Tuple<int, int>>((s, i) => Tuple.Create<int, int>(i, s))	// row, variable spec.
				.Where(s => varspecs.Contains(s.Item2)).Select<Tuple<int, int>, int>(s => s.Item1).ToList<int>();	// row.
			sheetModel.SetActiveCell(lstIndices.Min(), 0, true);
			gridModel.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
			sheetModel.AddSelection(lstIndices.Min(), -1, lstIndices.Count, sheetModel.ColumnCount);
		}

		/// <summary>
		/// Same spec-to-row lookup as SetRowSelection, but it only activates and scrolls to the
		/// first matching row without adding a selection.
		/// </summary>
		private void SetActiveRow(IEnumerable<int> varspecs)
		{
			List<int> lstIndices = SpecIndices.Select<int, Tuple<int, int>>((s, i) => Tuple.Create<int, int>(i, s))	// row, variable spec.
				.Where(s => varspecs.Contains(s.Item2)).Select<Tuple<int, int>, int>(s => s.Item1).ToList<int>();	// row.
			sheetModel.SetActiveCell(lstIndices.Min(), 0, true);
			gridModel.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
		}
		#endregion
	}
} 
