/*
 * Shows the covariates of an IAlphaMatrixInfo in an editable grid and writes each user edit
 * straight back to it. Initialize stores the source and fills the grid. RefreshDisplay and the
 * Refresh List link reload the grid, and the link first raises RefreshCovariates so handlers can
 * update the source beforehand. Grid columns are used by position: 0 is the include flag, 1 the
 * label, 2 the type and 3 the number of categories. The category cell is greyed and read-only for
 * continuous covariates or when EnableCategoryEditing is false, both on load and when the type
 * changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using BRASATEC.Forms;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data.HB;
using BRASATEC.Data;

namespace BRASATEC.Forms.Controls {
    public partial class CovariateInfoView : UserControl {
        public event EventHandler RefreshCovariates;

        IAlphaMatrixInfo AlphaMatrix;
        /// <summary>
        /// Set while LoadInfo fills cells, so the CellValueChanged events those writes raise are
        /// ignored instead of being written back to the source.
        /// </summary>
        bool bLoading;

        public bool ReadOnly {
            set { gridCovariates.ReadOnly = value; }
            get { return gridCovariates.ReadOnly; }
        }

        /// <summary>
        /// The attribute only informs the designer; the constructor sets the actual starting value
        /// of true.
        /// </summary>
        [DefaultValue(true)]
        public bool EnableCategoryEditing { get; set; }


        /// <summary>
        /// Constructor
        /// </summary>
        public CovariateInfoView() {
            InitializeComponent();
            EnableCategoryEditing = true;
        }

        /// <summary>
        /// Initalize controls with the data from the cov source
        /// </summary>
        public void Initialize(IAlphaMatrixInfo alpha) {
            AlphaMatrix = alpha;
            LoadInfo();
        }

        /// <summary>
        /// Re-initialize the control
        /// </summary>
        public void RefreshDisplay() {
            LoadInfo();
        }

        /// <summary>
        /// Load all the info from the covariate sheet
        /// </summary>
        void LoadInfo() {
            // Does nothing until Initialize has supplied a source.
            if(AlphaMatrix != null) {
                //Populate the type column with the supported data types
                var colData = gridCovariates.Columns[2] as DataGridViewComboBoxColumn;
                DataGridViewComboBoxHelper<CovariateType>.CreateHelpers(ref colData, EnumerationExtensions.GetValues<CovariateType>());

                var varInfo = AlphaMatrix.CovariateInfo.ToArray();
                if(varInfo != null) {
                    bLoading = true;
                    // Rows are created by count rather than by data binding. Zero covariates
                    // leaves the grid empty, which is allowed because users cannot add rows.
                    gridCovariates.RowCount = varInfo.Length;

                    for(int iCov = 0; iCov < varInfo.Length; iCov++) {
                        gridCovariates[0, iCov].Value = varInfo[iCov].Include;
                        gridCovariates[1, iCov].Value = varInfo[iCov].Label;
                        gridCovariates[2, iCov].Value = varInfo[iCov].Type;
                        gridCovariates[3, iCov].Value = varInfo[iCov].NumCategories;

                        // A Categorical row with editing enabled takes the label cell's colours
                        // and stays editable.
                        if(!EnableCategoryEditing || varInfo[iCov].Type == CovariateType.Continuous) {
                            gridCovariates[3, iCov].Style.BackColor = SystemColors.Control;
                            gridCovariates[3, iCov].Style.ForeColor = SystemColors.ControlDark;
                            gridCovariates[3, iCov].Style.SelectionBackColor = SystemColors.ControlDark;
                            gridCovariates[3, iCov].Style.SelectionForeColor = SystemColors.ControlDarkDark;
                            gridCovariates[3, iCov].ReadOnly = true;
                        } else {
                            gridCovariates[3, iCov].Style.BackColor = gridCovariates[1, iCov].Style.BackColor;
                            gridCovariates[3, iCov].Style.ForeColor = gridCovariates[1, iCov].Style.ForeColor;
                            gridCovariates[3, iCov].Style.SelectionBackColor = gridCovariates[1, iCov].Style.SelectionBackColor;
                            gridCovariates[3, iCov].Style.SelectionForeColor = gridCovariates[1, iCov].Style.SelectionForeColor;
                            gridCovariates[3, iCov].ReadOnly = false;
                        }
                    }
                    bLoading = false;
                }
            }
        }

        void toolStripLabelRefresh_Click(object sender, EventArgs e) {
            if(RefreshCovariates != null) {
                RefreshCovariates(this, EventArgs.Empty);
            }
            LoadInfo();
        }

        void gridCovariates_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            // Skips header changes (row -1) and changes made by LoadInfo itself.
            if(e.RowIndex == -1 || bLoading) return;

            int iRow = e.RowIndex;
            // The whole row is read and sent, not just the changed cell, so SetCovariate always
            // receives a full record. A missing label becomes an empty string and a missing
            // category count becomes 0. The grid row index serves as the covariate index.
            bool bInclude = (bool)(gridCovariates[0, iRow].Value);

            string strLabel = string.Empty;
            if(gridCovariates[1, iRow].Value != null && gridCovariates[1, iRow].Value != DBNull.Value) {
                strLabel = (string)(gridCovariates[1, iRow].Value);
            }

            CovariateType iType = (CovariateType)(gridCovariates[2, iRow].Value);

            int iNumCategories = 0;
            if(gridCovariates[3, iRow].Value != null && gridCovariates[3, iRow].Value != DBNull.Value) {
                iNumCategories = Convert.ToInt32(gridCovariates[3, iRow].Value);
            }

            AlphaMatrix.SetCovariate(iRow, bInclude, strLabel, iType, iNumCategories);

            //dim the number of categories if type is numeric
            if(e.ColumnIndex == 2) {
                // Reached only when the Type column changed. It applies the same dimming rule that
                // LoadInfo uses.
                if(!EnableCategoryEditing || iType == CovariateType.Continuous) {
                    gridCovariates[3, e.RowIndex].Style.BackColor = SystemColors.Control;
                    gridCovariates[3, e.RowIndex].Style.ForeColor = SystemColors.ControlDark;
                    gridCovariates[3, e.RowIndex].Style.SelectionBackColor = SystemColors.ControlDark;
                    gridCovariates[3, e.RowIndex].Style.SelectionForeColor = SystemColors.ControlDarkDark;
                    gridCovariates[3, e.RowIndex].ReadOnly = true;
                } else {
                    gridCovariates[3, e.RowIndex].Style.BackColor = gridCovariates[1, e.RowIndex].Style.BackColor;
                    gridCovariates[3, e.RowIndex].Style.ForeColor = gridCovariates[1, e.RowIndex].Style.ForeColor;
                    gridCovariates[3, e.RowIndex].Style.SelectionBackColor = gridCovariates[1, e.RowIndex].Style.SelectionBackColor;
                    gridCovariates[3, e.RowIndex].Style.SelectionForeColor = gridCovariates[1, e.RowIndex].Style.SelectionForeColor;
                    gridCovariates[3, e.RowIndex].ReadOnly = false;
                }
            }


        }

        /// <summary>
        /// Commits a pending edit at once, so ticking the check box or picking a type raises
        /// CellValueChanged immediately rather than when the user leaves the cell.
        /// </summary>
        private void gridCovariates_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
            gridCovariates.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }
    }
}
