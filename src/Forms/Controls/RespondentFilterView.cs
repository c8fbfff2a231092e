using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC;

namespace BRASATEC.Forms.Controls
{
    public partial class RespondentFilterView : UserControl
    {
        IDemographicData Demographics;
        IRespondentFilterInfo RespondentFilterInfo;

        /// <summary>
        /// Entry 0 is a blank placeholder with Index -1; each label after it keeps its zero-based
        /// position, so the combo value is the variable minus one.
        /// </summary>
        List<IndexedListBoxItem> lstDemoLabels = new List<IndexedListBoxItem>();
        /// <summary>
        /// Set while the grid is being filled so CellValueChanged does not write loaded values back
        /// and mark the set dirty.
        /// </summary>
        bool bLoading = false;

        public bool ReadOnly
        {
            get { return gridFilters.ReadOnly; }
            set { gridFilters.ReadOnly = value; }
        }
        #region Construction

        public RespondentFilterView()
        {
            InitializeComponent();

            colVariable.CellTemplate = new DataGridViewComboBoxMemberCell { FlatStyle = colVariable.FlatStyle };
            DataGridViewComboBoxHelper<RespondentFilterComparator>.CreateHelpers( ref colOperator, EnumerationExtensions.GetValues<RespondentFilterComparator>() );
        }

        public void Initialize( IDemographicData demographics, IRespondentFilterInfo respfilters )
        {
            Demographics = demographics;
            // Each call adds another subscription.
            Demographics.DemographicFileChanged += new EventHandler( Demographics_DemographicFileChanged );

            RespondentFilterInfo = respfilters;

            LoadFilterInfo();
        }

        private void LoadFilterInfo()
        {
            try
            {
                bLoading = true;

                // Clear all rows
                gridFilters.RowCount = 0;

                if( Demographics.IsDemographicDataAvailable )
                {
                    lstDemoLabels = Demographics.DemographicLabels.Select( ( l, i ) => new IndexedListBoxItem() { Index = i, Label = l } ).ToList();
                }
                else
                {
                    lstDemoLabels.Clear();
                }

                lstDemoLabels.Insert( 0, new IndexedListBoxItem() { Index = -1, Label = string.Empty } );

                colVariable.DataSource = lstDemoLabels;
                colVariable.ValueMember = "Index";
                colVariable.DisplayMember = "Label";

                int iFilters = RespondentFilterInfo.FilterCount;
                gridFilters.RowCount = iFilters;

                // Now grab the current settings from the framework
                int iVariable;
                RespondentFilterComparator comparator;
                double dCompareValue;
                // With no filters a blank row is added, but bLoading keeps it out of the set until
                // the user edits one of its cells.
                if( iFilters > 0 )
                {
                    for( int i = 0; i < iFilters; i++ )
                    {
                        iVariable = 0;
                        comparator = RespondentFilterComparator.Equal;
                        dCompareValue = 0.0;
                        RespondentFilterInfo.GetRespondentFilter( i, ref iVariable, ref comparator, ref dCompareValue );

                        // The list's first entry is the blank placeholder, so it holds Count - 1 variables
                        if( iVariable >= 1 && iVariable < lstDemoLabels.Count )
                        {
                            // A stored variable 3 selects combo value 2; variable 0 or below
                            // leaves the cell blank.
                            gridFilters[ 0, i ].Value = iVariable - 1;
                        }

                        gridFilters[ 1, i ].Value = comparator;

                        // Will be NaN if value isn't currently defined
                        if( !Double.IsNaN( dCompareValue ) )
                        {
                            gridFilters[ 2, i ].Value = dCompareValue;
                        }
                    }
                }
                else
                {
                    // Add a null entry as convenience
                    tsbtAdd_Click( null, EventArgs.Empty );
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Reset in finally so a failed load does not leave later edits ignored.
                bLoading = false;
            }
        }

        #endregion

        #region Event Handlers

        void Demographics_DemographicFileChanged( object sender, EventArgs e )
        {
            // If demographic data source changes, reload availble variables and refresh
            LoadFilterInfo();
        }

        private void gridFilters_CellValueChanged( object sender, DataGridViewCellEventArgs e )
        {
            int iRow = e.RowIndex;

            // If type is invalid, the combo box is emptied by the grid view
            if( iRow == -1 || bLoading )
            {
                return;
            }

            // Default var is invalid
            int iVariable = -1;

            // Default operator is equality
            RespondentFilterComparator comparator = RespondentFilterComparator.Equal;

            // Default value is NaN
            double dValue = double.NaN;

            // Type value will be null if the user hasn't chosen an entry
            if (gridFilters[0, iRow].Value != null && gridFilters[0, iRow].Value != DBNull.Value)
            {
                // Converts the zero-based label index back to a one-based variable; the blank
                // placeholder gives 0.
                iVariable = (int)gridFilters[0, iRow].Value + 1;
            }

            if (gridFilters[1, iRow].Value != null && gridFilters[1, iRow].Value != DBNull.Value)
            {
                comparator = (RespondentFilterComparator)gridFilters[1, iRow].Value;
            }

            // if the cell is empty, supply a NaN value, that will be interpreted as invalid below
            if (gridFilters[2, iRow].Value != null && gridFilters[2, iRow].Value != DBNull.Value)
            {
                dValue = Convert.ToDouble( gridFilters[ 2, iRow ].Value );
            }

            // Grid rows are taken to follow the set's order, so a row past FilterCount is new and
            // gets appended.
            if( iRow < RespondentFilterInfo.FilterCount )
            {
                // Existing filter, so update it
                RespondentFilterInfo.SetRespondentFilter( iRow, iVariable, comparator, dValue );
            }
            else
            {
                RespondentFilterInfo.AddRespondentFilter( iVariable, comparator, dValue );
            }

        }
        private void gridFilters_CurrentCellDirtyStateChanged( object sender, EventArgs e )
        {
            // If we're editing the value cell, force field edits to commit when editing is done so it can be validated in the grid handlers
            if( gridFilters.CurrentCellAddress.X == 2 )
            {
                // Commits each keystroke in the value column so CellValueChanged updates the set
                // live; a lone minus sign is held back because it cannot be parsed yet.
                if( string.Compare( gridFilters.CurrentCell.EditedFormattedValue.ToString(), "-" ) != 0 )
                {
                    gridFilters.CommitEdit( DataGridViewDataErrorContexts.Commit );
                }
            }
        }

        private void gridFilters_DataError( object sender, DataGridViewDataErrorEventArgs e )
        {
            // If errors occur on a column other than the value column, then the application code may have messed up.
            // Otherwise, this is a known error that should be dismissed.
            if( e.ColumnIndex != 2 )
            {
                return;
            }

            // If editing a text box and if the user has hit the number dash, many errors can occur while the user is typing a valid number. 
            if( string.Compare( gridFilters[ e.ColumnIndex, e.RowIndex ].EditedFormattedValue.ToString(), "-" ) == 0 )
            {
                // This is OK to ignore while the number is incomplete.  We don't want the user to deal with this.
                e.ThrowException = false;
                e.Cancel = true;

                MessageBox.Show( "The value field cannot be converted to a number.  Please type a valid number before continuing.", "Invalid number", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
            }

        }
        /// <summary>
        /// Setting the operator cell raises CellValueChanged, which appends a filter with no
        /// variable and a NaN value unless bLoading is set.
        /// </summary>
        private void tsbtAdd_Click( object sender, EventArgs e )
        {
            // Add a new row
            gridFilters.RowCount++;

            // Set the default comparator;
            gridFilters[ 1, gridFilters.RowCount - 1 ].Value = RespondentFilterComparator.Equal;
        }

        private void tsbtRemove_Click( object sender, EventArgs e )
        {
            if( gridFilters.SelectedRows.Count == 0 )
            {
                return;
            }

            if( MessageBox.Show( "Are you sure you want to remove the selected filters?", "Remove filters", MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.Yes )
            {
                // Removed highest index first so each removal leaves the remaining indices valid;
                // selecting rows 1 and 3 removes 3, then 1.
                List<int> lstOrderedIndices = ( from r in gridFilters.SelectedRows.Cast<DataGridViewRow>()
                                                select r.Index into x
                                                orderby x descending select x ).ToList();

                foreach( int idx in lstOrderedIndices )
                {
                    RespondentFilterInfo.RemoveRespondentFilter( idx );
                }

                // Reloading rebuilds the grid from the set so rows line up with filter indices
                // again.
                LoadFilterInfo();
            }
        }
        #endregion

        private void tsbtRefresh_Click(object sender, EventArgs e)
        {
            LoadFilterInfo();
        }

    }
}
