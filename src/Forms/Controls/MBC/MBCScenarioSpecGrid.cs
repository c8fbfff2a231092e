/*
 * Shows one row per project variable with an editable value cell, and below it a list of the
 * levels of the variable in the current row. Initialize must run first: it stores the data
 * provider that every handler queries and fills the label column. Edits reach listeners through
 * ValueChanged in three forms: an empty string for a cleared cell, the option value for a
 * categorical row, and the raw cell value for any other row. Double-clicking a level writes it
 * into the current row, and the context menu fills continuous rows with their first or last option
 * value.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data;
using BRASATEC.Data.Simulation;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class MBCScenarioSpecGrid : UserControl
    {
        public delegate void ValueChangedHandler(int var, object value);
        public event ValueChangedHandler ValueChanged;

        IProjectDataProvider Provider;

        public MBCScenarioSpecGrid()
        {
            InitializeComponent();
        }

        public void Initialize(IProjectDataProvider data)
        {
            Provider = data;

            var labels = data.VariableLabels.ToArray();
            gridOptions.RowCount = labels.Length;
            for (int v = 0; v < labels.Length; v++)
            {
                gridOptions[0, v].Value = labels[v];
            }

            // Calls the handler directly so the level list matches the current cell right after
            // loading; the handler returns early when there is no current cell.
            gridOptions_CurrentCellChanged(this, null);
        }

        /// <summary>
        /// Forwards subscriptions to the inner grid, so the host receives the grid's DataError
        /// events directly.
        /// </summary>
        public event DataGridViewDataErrorEventHandler DataError
        {
            add { gridOptions.DataError += value; }
            remove { gridOptions.DataError -= value; }
        }

        public int VariableCount
        {
            get { return gridOptions.RowCount; }
        }

        /// <summary>
        /// Setting a value writes the cell, which raises CellValueChanged and so ValueChanged, just
        /// as a user edit does.
        /// </summary>
        public object this[int var]
        {
            get { return gridOptions[1, var].Value; }
            set { gridOptions[1, var].Value = value; }
        }

        private void gridOptions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Skips the read-only label column and header cells.
            if (e.ColumnIndex != 1 || e.RowIndex == -1)
                return;

            if (ValueChanged != null)
            {
                if (DBNull.Value.Equals(gridOptions[e.ColumnIndex, e.RowIndex].Value))
                    ValueChanged(e.RowIndex, string.Empty);
                else
                {
                    int var = e.RowIndex;
                    // A categorical cell holds label text, and its position among the option
                    // labels selects the value sent. For example, the third label gives
                    // GetOptionValue(var, 2).
                    if (Provider.GetVariableType(var) == VariableDataType.Categorical)
                    {
                        var labels = Provider.GetOptionLabels(var).ToList();
                        double value = Provider.GetOptionValue(var, labels.IndexOf(Convert.ToString(gridOptions[e.ColumnIndex, e.RowIndex].Value)));

                        ValueChanged(var, value);
                    }
                    else
                        ValueChanged(var, gridOptions[e.ColumnIndex, e.RowIndex].Value);
                }
            }
        }

        private void gridOptions_CurrentCellChanged(object sender, EventArgs e)
        {
            lvLevelValues.Items.Clear();
            // The list is cleared before this check, so the designer shows it empty, and the
            // method returns before Provider is used.
            if (this.DesignMode) return;
            
            int v = gridOptions.CurrentCellAddress.Y;
            if (v == -1) return;

            // Labels and values are read as parallel arrays indexed by level, and the Level column
            // counts from 1.
            if (Provider.GetVariableType(v) != VariableDataType.UserSpecifiedContinuous)
            {
                var labels = Provider.GetOptionLabels(v).ToArray();
                var values = Provider.GetOptionValues(v).ToArray();
                for (int i = 0; i < labels.Length; i++)
                {
                    ListViewItem item = new ListViewItem(
                        new string[] { 
                            string.Format("{0}", i + 1),
                            labels[i],
                            values[i].ToString()
                        });
                    lvLevelValues.Items.Add(item);
                }
            }
            else
            {
                lvLevelValues.Items.Add(new ListViewItem(
                        new string[] { 
                            "",
                            "Not available for user-specified variables",
                            ""
                        }));
            }

        }

        private void lvLevelValues_DoubleClick(object sender, EventArgs e)
        {
            int v = gridOptions.CurrentCellAddress.Y;
            if (v >= 0)
            {
                // The list is built in option order, so the selected list index is the option
                // index. The placeholder row shown for user-specified variables is excluded by the
                // type check.
                if ((Provider.GetVariableType(v) != VariableDataType.UserSpecifiedContinuous) && lvLevelValues.SelectedIndices.Count == 1)
                {
                    double value = Provider.GetOptionValue(v, lvLevelValues.SelectedIndices[0]);
                    // A categorical row shows the label while listeners receive the numeric value.
                    // Writing the cell also raises ValueChanged through CellValueChanged.
                    if (Provider.GetVariableType(v) == VariableDataType.Categorical)
                        gridOptions[1, v].Value = Provider.GetOptionLabels(v).ElementAt(lvLevelValues.SelectedIndices[0]);
                    else
                        gridOptions[1, v].Value = value;
                    if (ValueChanged != null)
                        ValueChanged(v, value);
                }
            }
        }

        private void menuItemSetFirst_Click(object sender, EventArgs e)
        {
            for (int v = 0; v < gridOptions.RowCount; v++)
            {
                // Only Continuous rows are filled, and categorical and user-specified rows keep
                // their values. Writing each cell also raises ValueChanged through
                // CellValueChanged.
                if (Provider.GetVariableType(v) == VariableDataType.Continuous)
                {
                    double value = Provider.GetOptionValue(v, 0);
                    gridOptions[1, v].Value = value;
                    if (ValueChanged != null)
                        ValueChanged(v, value);
                }
            }
        }

        private void menuItemSetLast_Click(object sender, EventArgs e)
        {
            for (int v = 0; v < gridOptions.RowCount; v++)
            {
                if (Provider.GetVariableType(v) == VariableDataType.Continuous)
                {
                    // Takes the final entry of the option values, the counterpart of index 0 in
                    // the set-first handler.
                    double value = Provider.GetOptionValues(v).Last();
                    gridOptions[1, v].Value = value;
                    if (ValueChanged != null)
                        ValueChanged(v, value);
                }
            }
        }
    }
}
