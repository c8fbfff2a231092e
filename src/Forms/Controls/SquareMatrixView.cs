/*
 * Edits a square matrix of numbers in a grid, with a spin box in the tool strip setting its size.
 * The spin box handler grows the grid by reshowing or adding rows and columns, and shrinks it by
 * hiding them, so hidden cells keep their values and reappear when the size grows again. The
 * Matrix setter rebuilds the grid from scratch, and the bSettingMatrix flag stops both change
 * handlers from reacting to such programmatic edits. In symmetric mode the cells below the
 * diagonal are greyed and read-only, and edits above it are copied across.
 */
namespace BRASATEC.Forms.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BRASATEC.Data;

    public class SquareMatrixView : UserControl
    {
        #region --- Properties ---

        /// <summary>
        ///  Gets or sets the matrix value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double[,] Matrix
        {
            // get gets all the values in the grid
            get
            {
                // Only the first Value rows and columns are read; as shrinking hides trailing
                // rows, these are the ones in use. The grid indexer is column first, so
                // gridMatrix[y, x] is row x, column y, giving array[row, column]. Empty cells stay
                // 0.
                int i = this.toolStripNumVariables.Value;
                double[,] array = new double[i, i];
                array.Initialize();
                for (int x = 0; x < i; x++)
                {
                    for (int y = 0; y < i; y++)
                    {
                        if (this.gridMatrix[y, x].Value != null)
                        {
                            // SafeConvert turns cell text or numbers into a double and anything it
                            // cannot convert into 0.
                            array[x, y] = SafeConvert.ToDouble(this.gridMatrix[y, x].Value);
                        }
                    }
                }
                return array;
            }

            // set sets the values
            set
            {
                // A null matrix leaves the grid untouched.
                if (value == null)
                {
                    return;
                }

                // make sure that we have a square matrix
                if (value.RowCount() != value.ColumnCount())
                {
                    // A 2 by 3 array is rejected before any grid state changes.
                    throw new ArgumentException("The matrix is not square.");
                }

                // disable gui event handling
                bSettingMatrix = true;

                // remove any previous columns and rows
                int i = value.RowCount();
                // Clearing drops every column, including ones hidden by an earlier shrink, so
                // their values are lost.
                this.gridMatrix.Rows.Clear();
                this.gridMatrix.Columns.Clear();

                // set up a custom DataGridViewColumn for each column we'll need
                // and add it to the list of columns
                for (int j = 1; j <= i; j++)
                {
                    // Each column takes AllowDecimal and AllowNegative as they are now; changing
                    // those properties later does not affect existing columns.
                    DataGridViewNumericTextBoxColumn col = new DataGridViewNumericTextBoxColumn();
                    col.AllowDecimal = this.AllowDecimal;
                    col.AllowNegative = this.AllowNegative;
                    // Headers number the variables from 1.
                    col.HeaderText = j.ToString();
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    col.Width = 50;
                    this.gridMatrix.Columns.Add(col);
                }

                // set the number of rows in the grid
                this.gridMatrix.RowCount = i;

                // fill in the values from the matrix into the grid
                for (int y = 0; y < i; y++)
                {
                    for (int x = 0; x < i; x++)
                    {
                        // value[y, x] is row y, column x, and the grid indexer is column first, so
                        // each value lands in the same row and column. The spin box is updated
                        // afterwards while the flag is still set, so its handler leaves the new
                        // grid alone and raises no dimension event.
                        this.gridMatrix[x, y].Value = value[y, x];
                    }
                }

                // update n variables control
                this.toolStripNumVariables.Value = i;

                // apply symmetric styling
                this.SetSymmetricStyles();

                // enable gui event handling
                bSettingMatrix = false;
            }
        }

        /// <summary>
        /// Gets or sets the user control's title
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(true)]
        [Browsable(true)]
        public override string Text
        {
            // The control's Text is redirected to the title label in the tool strip.
            get { return this.toolStripLabelTitle.Text; }
            set { this.toolStripLabelTitle.Text = value; }
        }

        /// <summary>
        /// Gets or sets the value of the number of variables to the value specified in the value param.
        /// </summary>
        [DefaultValue(1)]
        public int NumVariables
        {
            // Reads the spin box, not the grid: it gives the variables in use, while the grid may
            // hold more hidden rows.
            get { return this.toolStripNumVariables.Value; }
            set { this.toolStripNumVariables.Value = value; }
        }

        /// <summary>
        /// Gets or sets the visibility of the task pane containing the variable controls.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowVariables
        {
            get { return this.toolStripNumVariables.Visible; }
            set
            {
                // The label is hidden with the spin box, leaving only the title in the strip.
                this.toolStripNumVariables.Visible = value;
                this.toolStripLabelVariables.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the string that goes before the number of variables box.
        /// </summary>
        [DefaultValue("Variables")]
        public string VariableText
        {
            get { return this.toolStripLabelVariables.Text; }
            set { this.toolStripLabelVariables.Text = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow decimal input in the table.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowDecimal { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to allow negative values in the table.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowNegative { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the view should display the matrix as a symmetric matrix
        /// and force the upper half to match the lower half.
        /// </summary>
        [DefaultValue(false)]
        public bool IsSymmetric { get; set; }

        #endregion


        #region --- Events ---

        /// <summary>
        /// Raised after a user edit to a cell, not while Matrix is being assigned.
        /// </summary>
        public event EventHandler MatrixValueChanged;
        /// <summary>
        /// Raised when the spin box handler hides, reshows or adds rows, not by the Matrix setter.
        /// </summary>
        public event EventHandler MatrixDimensionsChanged;

        #endregion


        #region --- Constructors ---

        public SquareMatrixView()
        {
            this.InitializeComponent();

            // Columns are built by hand as numeric text box columns, so automatic generation is
            // off.
            this.gridMatrix.AutoGenerateColumns = false;
            this.gridMatrix.CellValueChanged += gridMatrix_CellValueChanged;

            // Listens to the inner NumericUpDown so each size change reaches the handler below.
            this.toolStripNumVariables.NumericUpDown.ValueChanged += NumericUpDown_ValueChanged;

            // DefaultValue attributes only guide the designer; these lines give the actual
            // starting values, before the first grid build reads them.
            this.AllowDecimal = true;
            this.AllowNegative = true;
            this.IsSymmetric = false;

            // Build the grid to match the spin box's initial value.
            this.NumericUpDown_ValueChanged(this, EventArgs.Empty);
        }

        #endregion


        #region --- Event Handlers ---

        /// <summary>
        /// Changes the number of variables
        /// </summary>
        /// <param name="sender">caller</param>
        /// <param name="e">event params</param>
        private void NumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // if we're setting the matrix ourselves, don't handle changes
            if (this.bSettingMatrix)
            {
                return;
            }

            // Setting the flag here means any cell events raised by the grid changes below are
            // ignored.
            this.bSettingMatrix = true;

            bool bChanged = false;
            // Visible rows, not RowCount, give the current size, since shrinking only hides rows.
            int currentrows = this.GetVisibleRows();
            int desiredrows = this.toolStripNumVariables.Value;
            // Example: going from 5 to 3 hides rows and columns 3 and 4 (zero-based), keeping
            // their values.
            if (desiredrows < currentrows)
            {
                // need to reduce rows
                for (int k = desiredrows; k < currentrows; k++)
                {
                    this.gridMatrix.Rows[k].Visible = false;
                    this.gridMatrix.Columns[k].Visible = false;
                }

                bChanged = true;
            }
            else if (desiredrows > currentrows)
            {
                // need to increase number of rows
                for (int k = currentrows; k < Math.Min(this.gridMatrix.RowCount, desiredrows); k++)
                {
                    // Hidden rows are reshown first, up to those that exist: from 3 to 6 with 5
                    // rows in the grid, rows 3 and 4 reappear and the next loop adds row 5.
                    this.gridMatrix.Rows[k].Visible = true;
                    this.gridMatrix.Columns[k].Visible = true;
                }

                for (int k = this.gridMatrix.RowCount; k < desiredrows; k++)
                {
                    // A column and a row are added together so the grid stays square; the new
                    // column takes the current AllowDecimal and AllowNegative.
                    DataGridViewNumericTextBoxColumn col = new DataGridViewNumericTextBoxColumn();
                    col.AllowDecimal = this.AllowDecimal;
                    col.AllowNegative = this.AllowNegative;
                    col.HeaderText = string.Format("{0}", k + 1);
                    col.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                    col.Width = 50;
                    this.gridMatrix.Columns.Add(col);
                    this.gridMatrix.RowCount++;
                }

                bChanged = true;
            }

            // Restyles every cell, hidden or not, so added rows follow the symmetric layout.
            this.SetSymmetricStyles();

            // we're done setting the matrix
            this.bSettingMatrix = false;

            // if the dimensions have changed, notify listeners
            if (bChanged && this.MatrixDimensionsChanged != null)
            {
                // Raised only when rows were hidden, shown or added; setting the spin box to the
                // size already in use raises nothing.
                this.MatrixDimensionsChanged(this, EventArgs.Empty);
            }
        }

        private void gridMatrix_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // if we're setting the matrix ourselves, don't handle changes
            if (this.bSettingMatrix)
            {
                return;
            }

            // if we need to copy to symmetric partner, do so
            if (this.IsSymmetric && e.RowIndex >= 0 && e.ColumnIndex >= 0 && e.RowIndex != e.ColumnIndex
                && !(this.gridMatrix[e.ColumnIndex, e.RowIndex].ReadOnly))
            {
                // The edited cell is [column, row], and its mirror at row = column index, column =
                // row index gets its value. Header cells (index -1) and the diagonal are skipped,
                // and read-only lower cells are never copied from; so if the copy raises this
                // event again for the lower cell, nothing is copied back.
                this.gridMatrix[e.RowIndex, e.ColumnIndex].Value = this.gridMatrix[e.ColumnIndex, e.RowIndex].Value;
            }

            // notify any listeners the matrix values changed
            if (this.MatrixValueChanged != null)
            {
                this.MatrixValueChanged(this, EventArgs.Empty);
            }
        }

        private void gridMatrix_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Suppresses the grid's own error handling for values it cannot store, so bad input
            // neither throws nor shows a dialog.
            e.Cancel = true;
            e.ThrowException = false;
        }

        #endregion


        #region --- Private Methods ---

        /// <summary>
        /// Gets the number of visible rows (corresponding to the number of active variables)
        /// </summary>
        /// <returns>Number of visible rows</returns>
        private int GetVisibleRows()
        {
            // Rows hidden by a shrink stay in RowCount, so only visible rows are counted.
            int visible = 0;
            for (int r = 0; r < this.gridMatrix.RowCount; r++)
            {
                if (this.gridMatrix.Rows[r].Visible)
                {
                    visible++;
                }
            }

            return visible;
        }

        /// <summary>
        /// Styles all grid cells appropriately.
        /// </summary>
        private void SetSymmetricStyles()
        {
            // With IsSymmetric false nothing is restyled, so turning it off later leaves earlier
            // grey, read-only cells as they were.
            if (this.IsSymmetric)
            {
                for (int r = 0; r < this.gridMatrix.RowCount; r++)
                {
                    for (int c = 0; c < this.gridMatrix.ColumnCount; c++)
                    {
                        // The indexer is column first, so [c, r] is row r, column c and c < r is
                        // below the diagonal; in a 3 by 3 grid the cells at row, column (1,0),
                        // (2,0) and (2,1) become read-only.
                        if (c < r)
                        {
                            this.gridMatrix[c, r].Style.BackColor = SystemColors.Control;
                            this.gridMatrix[c, r].Style.ForeColor = SystemColors.ControlDark;
                            this.gridMatrix[c, r].Style.SelectionBackColor = SystemColors.ControlDark;
                            this.gridMatrix[c, r].Style.SelectionForeColor = SystemColors.ControlDarkDark;
                            this.gridMatrix[c, r].ReadOnly = true;
                        }
                        else
                        {
                            // Other cells copy the style of the top-left cell, which is on the
                            // diagonal and so never greyed here; with zero rows the loops do not
                            // run and it is never read.
                            this.gridMatrix[c, r].Style.BackColor = this.gridMatrix[0, 0].Style.BackColor;
                            this.gridMatrix[c, r].Style.ForeColor = this.gridMatrix[0, 0].Style.ForeColor;
                            this.gridMatrix[c, r].Style.SelectionBackColor = this.gridMatrix[0, 0].Style.SelectionBackColor;
                            this.gridMatrix[c, r].Style.SelectionForeColor = this.gridMatrix[0, 0].Style.SelectionForeColor;
                            this.gridMatrix[c, r].ReadOnly = false;
                        }
                    }
                }
            }
        }

        #region --- Windows Form Designer generated code ---

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the spin box starts at 1 within 0 to 1000, and the constructor builds
        /// the first grid from that value.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridMatrix = new DataGridView();
            this.toolStripParameters = new ToolStrip();
            this.toolStripLabelTitle = new ToolStripLabel();
            this.toolStripNumVariables = new ToolStripNumericUpDown();
            this.toolStripLabelVariables = new ToolStripLabel();
            ((System.ComponentModel.ISupportInitialize)(this.gridMatrix)).BeginInit();

            this.toolStripParameters.SuspendLayout();
            this.SuspendLayout();

            // gridMatrix
            this.gridMatrix.AllowUserToAddRows = false;
            this.gridMatrix.AllowUserToDeleteRows = false;
            this.gridMatrix.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            this.gridMatrix.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridMatrix.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridMatrix.Dock = DockStyle.Fill;
            this.gridMatrix.EnableHeadersVisualStyles = false;
            this.gridMatrix.GridColor = SystemColors.Control;
            this.gridMatrix.Location = new Point(0, 26);
            this.gridMatrix.Name = "gridMatrix";
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = SystemColors.Control;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.True;
            this.gridMatrix.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.gridMatrix.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.gridMatrix.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.gridMatrix.ShowEditingIcon = false;
            this.gridMatrix.Size = new Size(400, 374);
            this.gridMatrix.TabIndex = 3;
            this.gridMatrix.DataError += gridMatrix_DataError;

            // toolStripParameters
            this.toolStripParameters.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStripParameters.Items.AddRange(new ToolStripItem[] {
            this.toolStripLabelTitle,
            this.toolStripNumVariables,
            this.toolStripLabelVariables});
            this.toolStripParameters.Location = new Point(0, 0);
            this.toolStripParameters.Name = "toolStripParameters";
            this.toolStripParameters.Size = new Size(400, 26);
            this.toolStripParameters.TabIndex = 2;
            this.toolStripParameters.Text = "toolStrip1";

            // toolStripLabelTitle
            this.toolStripLabelTitle.Name = "toolStripLabelTitle";
            this.toolStripLabelTitle.Size = new Size(76, 23);
            this.toolStripLabelTitle.Text = "SquareMatrix";

            // toolStripNumVariables
            this.toolStripNumVariables.Alignment = ToolStripItemAlignment.Right;
            this.toolStripNumVariables.AutoSize = false;
            this.toolStripNumVariables.Increment = 1;
            this.toolStripNumVariables.Maximum = 1000;
            this.toolStripNumVariables.Minimum = 0;
            this.toolStripNumVariables.Name = "toolStripNumVariables";
            this.toolStripNumVariables.Size = new Size(50, 23);
            this.toolStripNumVariables.Text = "1";
            this.toolStripNumVariables.Value = 1;

            // toolStripLabelVariables
            this.toolStripLabelVariables.Alignment = ToolStripItemAlignment.Right;
            this.toolStripLabelVariables.Name = "toolStripLabelVariables";
            this.toolStripLabelVariables.Size = new Size(54, 23);
            this.toolStripLabelVariables.Text = "Variables";

            // SquareMatrixView
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.gridMatrix);
            this.Controls.Add(this.toolStripParameters);
            this.Name = "SquareMatrixView";
            this.Size = new Size(400, 400);
            ((System.ComponentModel.ISupportInitialize)(this.gridMatrix)).EndInit();

            this.toolStripParameters.ResumeLayout(false);
            this.toolStripParameters.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        #region --- Private Variables ---

        /// <summary>
        /// True while the control itself changes the grid or spin box; both change handlers return
        /// at once while it is set, so it must be cleared after each such change or user edits stop
        /// being handled.
        /// </summary>
        private bool bSettingMatrix;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Protected, so a derived view can reach the grid; its indexer is column first wherever
        /// this class uses it.
        /// </summary>
        protected DataGridView gridMatrix;
        protected ToolStrip toolStripParameters;
        protected ToolStripLabel toolStripLabelTitle;
        /// <summary>
        /// Its value is the matrix size in use; the grid may hold more rows than this, hidden.
        /// </summary>
        protected ToolStripNumericUpDown toolStripNumVariables;
        protected ToolStripLabel toolStripLabelVariables;

        #endregion

        #endregion
    }
}
