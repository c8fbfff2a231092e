using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// User control for specifying segmentation variables for MB&C simulations
    /// filtered by demographic variables selected in the associated Excel model.
    /// </summary>
    public partial class ExcelSegmentMiniView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the ExcelSegmentMiniView class.
        /// </summary>
        public ExcelSegmentMiniView()
        {
            InitializeComponent();

            //- Customize check box header cell
            DataGridViewCheckBoxHeaderCell cHeader = new DataGridViewCheckBoxHeaderCell();
            cHeader.OnCheckBoxClicked += new DataGridViewCheckBoxHeaderCellClickedHandler(chkHeader_OnCheckBoxClicked);
            // Replacing the header cell of the check column lets one header tick set every row.
            gridVariables.Columns[0].HeaderCell = cHeader;
        }

        /// <summary>
        /// Provides a list of the variables that are selected for input segmentation.
        /// </summary>
        public IEnumerable<int> SegmentationVariables
        {
            get
            {
                List<int> variables = new List<int>();
                for (int r = 0; r < gridVariables.RowCount; r++)
                {
                    // Cells never ticked hold null or DBNull, so only an explicit true counts as
                    // selected.
                    if (!(gridVariables[0, r].Value is DBNull) && gridVariables[0, r].Value != null && (bool)gridVariables[0, r].Value)
                        variables.Add(r);
                }
                // Entries are row indexes, in the order of DemographicLabels given to Initialize;
                // empty when nothing is ticked or no data was available.
                return variables;
            }
        }

        /// <summary>
        /// Populates the grid with the specified demographic variables for use in input segmentation.
        /// </summary>
        /// <param name="demographics">Demographic data object</param>
        public void Initialize(IDemographicData demographics)
        {
            if (demographics.IsDemographicDataAvailable)
            {
                var vars = demographics.DemographicLabels.ToArray();
                gridVariables.RowCount = vars.Length;
                for (int m = 0; m < vars.Length; m++)
                {
                    gridVariables[1, m].Value = vars[m];
                }
            }
            else
            {
                // Without demographic data the grid is emptied and the control disabled.
                gridVariables.RowCount = 0;
                this.Enabled = false;
            }
        }

        private void chkHeader_OnCheckBoxClicked(bool state)
        {
            if (gridVariables.RowCount == 0)
                return;

            // Each row's check cell is deselected, then set to the header state, inside one edit.
            gridVariables.BeginEdit(true);
            for (int r = 0; r < gridVariables.RowCount; r++)
            {
                if (gridVariables[0, r].Selected)
                    gridVariables[0, r].Selected = false;

                gridVariables[0, r].Value = state;
            }
            gridVariables.EndEdit();
        }

    }
}
