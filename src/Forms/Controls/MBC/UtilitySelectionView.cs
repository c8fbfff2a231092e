/*
 * Lets the user pick, for each dependent variable, which archived utility run predicts it, and
 * stores that choice in the scenario settings. Initialize must be called after construction: it
 * reads the archives into lstRuns, builds one grid row per dependent variable, and then fills each
 * row from the saved selection. Each row's combo box lists the do-not-simulate option first, then
 * that variable's runs, newest first. Edits in the combo column are written back through
 * CellValueChanged, and the context menu sets every row that has runs to its newest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.Forms;
using BRASATEC.MBC.Utilities;
using BRASATEC.Data.Simulation;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class UtilitySelectionView : UserControl
    {
        private IVariableInfo VariableInfo;
        private IUtilityManager UtilityManager;
        private IScenario<IMBCScenarioSettings> Scenario { get; set; }
        /// <summary>
        /// Grid rows follow this list's order, so a row index maps to a dependent variable index
        /// through it.
        /// </summary>
        private List<IndexedListBoxItem> lstDependentVariables = new List<IndexedListBoxItem>();
        private List<UtilRunInfo> lstRuns = new List<UtilRunInfo>();
        /// <summary>
        /// Always the first combo item in every row; it is stored in the settings as an empty
        /// string.
        /// </summary>
        private const string strDoNotSimulate = "<do not simulate this variable>";

        /// <summary>
        /// Defines the properties we're interested in from a utility archive file.
        /// </summary>
        private class UtilRunInfo
        {
            public string Label { get; set; }
            public int DependentVariable { get; set; }
            /// <summary>
            /// Used to sort each row's runs newest first.
            /// </summary>
            public DateTime GenerationTime { get; set; }
        }

        public UtilitySelectionView()
        {
            InitializeComponent();
        }

        public void Initialize(IVariableInfo varinfo, IUtilityManager utilmgr, IScenario<IMBCScenarioSettings> scenario)
        {
            VariableInfo = varinfo;
            UtilityManager = utilmgr;
            Scenario = scenario;
            // LoadRuns has to come first, because LoadVariables filters each row's items from
            // lstRuns.
            LoadRuns();
            LoadVariables();

            bool bMissingUtils = false;
            for (int iRow = 0; iRow < lstDependentVariables.Count; iRow++)
            {
                // attempt to find a matching selected utility.  if it doesn't exist then reset it to empty
                string strUtilSet = Scenario.Settings.GetUtilitySet(lstDependentVariables[iRow].Index);
                // A saved label with no matching run is reset. The message is shown at most once
                // per call, however many rows are affected.
                if (!string.IsNullOrEmpty(strUtilSet) && lstRuns.Where(run => run.Label == strUtilSet).Count() == 0)
                {
                    if (!bMissingUtils)
                    {
                        MessageBox.Show(string.Format("One or more utility sets previously specified to predict dependent variables no longer exist.  The affected dependent variables will be reset to '{0}'.", strDoNotSimulate),"Missing utilities",  MessageBoxButtons.OK, MessageBoxIcon.Information);
                        bMissingUtils = true;
                    }
                    strUtilSet = string.Empty;
                }

                if (!string.IsNullOrEmpty(strUtilSet))
                {
                    // Scenario is already set here, so assigning Value raises CellValueChanged,
                    // which writes the value back. A reset row therefore has an empty string
                    // stored in its settings.
                    gridUtilSelection[colUtilRun.Index, iRow].Value = strUtilSet;
                }
                else
                {
                    gridUtilSelection[colUtilRun.Index, iRow].Value = strDoNotSimulate;
                }
            }
        }

        private void LoadVariables()
        {
            var dv = this.VariableInfo.DependentVariables.ToArray();
            lstDependentVariables = dv.Select(v => new IndexedListBoxItem { Label = VariableInfo.GetVariableLabel(v), Index = v }).ToList();

            gridUtilSelection.RowCount = lstDependentVariables.Count;
            for (int iRow = 0; iRow < lstDependentVariables.Count; iRow++)
            {
                gridUtilSelection[colDV.Index, iRow].Value = lstDependentVariables[iRow].Label;

                DataGridViewComboBoxCell cboRuns = (DataGridViewComboBoxCell)gridUtilSelection.Rows[iRow].Cells[colUtilRun.Index];
                var lstLabels = new List<string>();

                // always add the option not to simulate at the top
                lstLabels.Add(strDoNotSimulate);
                // For example, runs for this variable created on days 1, 3 and 2 are listed as 3,
                // 2, 1, so index 1 of the item list is the newest run.
                lstLabels.AddRange(lstRuns.Where(run => run.DependentVariable == lstDependentVariables[iRow].Index).OrderByDescending(run => run.GenerationTime).Select(run => run.Label));
                
                // A row kept from an earlier Initialize still holds its items.
                cboRuns.Items.Clear();
                cboRuns.Items.AddRange(lstLabels.ToArray());
            }
        }

        private void LoadRuns()
        {
            this.lstRuns.Clear();

            // An archive whose info cannot be read is skipped silently. It never becomes an
            // option, and a saved selection that names it is treated as missing by Initialize.
            foreach (string archive in UtilityManager.ArchiveList)
            {
                try
                {
                    UtilityArchiveInfo utilInfo = UtilityManager.GetArchiveInfo(archive);
                    lstRuns.Add(new UtilRunInfo { 
                        Label = archive, 
                        DependentVariable = utilInfo.DependentVariable,
                        GenerationTime = utilInfo.Created });                
                }
                catch (Exception)
                {
                    // do nothing
                }
            }
        }

        private void gridUtilSelection_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Filters out the label column and the header row. Scenario is null until Initialize
            // runs.
            if (e.ColumnIndex == colUtilRun.Index && e.RowIndex >= 0 && Scenario != null)
            {
                string strUtilSet = (string)gridUtilSelection[colUtilRun.Index, e.RowIndex].Value;
                if (strUtilSet == strDoNotSimulate)
                {
                    strUtilSet = string.Empty;
                }

                this.Scenario.Settings.SetUtilitySet(lstDependentVariables[e.RowIndex].Index, strUtilSet);
            }
        }

        /// <summary>
        /// An empty handler keeps the grid from showing its default error dialog, for example when
        /// a cell's value is not among its combo items.
        /// </summary>
        private void gridUtilSelection_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void menuItemSelectMostRecent_Click(object sender, EventArgs e)
        {
            for (int iRow = 0; iRow < gridUtilSelection.RowCount; iRow++)
            {
                DataGridViewComboBoxCell cboRuns = (DataGridViewComboBoxCell)gridUtilSelection.Rows[iRow].Cells[colUtilRun.Index];
                // Item 0 is always the do-not-simulate option, so a count above one means the row
                // has a run. Rows with no runs are left as they are.
                if (cboRuns.Items.Count > 1)
                {
                    gridUtilSelection[colUtilRun.Index, iRow].Value = cboRuns.Items[1]; // hard-coding the index at 1 bc 0 is the option not to simulate
                }
            }
        }
    }
}
