/*
 * Edits a two-dimensional array of doubles in a grid whose size follows the row and column spin
 * boxes in the tool strip. The Matrix setter rebuilds every grid column and row from an array, and
 * the getter reads back only as many rows and columns as the spin boxes show. When a spin box
 * changes, rows and columns are hidden or shown rather than removed, so values typed earlier
 * reappear when the size grows again. The bSettingMatrix flag is shared by the setter and both
 * handlers, so changes made in code raise neither MatrixValueChanged nor MatrixDimensionsChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls {
	public partial class MatrixView : UserControl {
		/// <summary>
		/// True while the setter or the dimension handler is changing the grid; both handlers
		/// return at once while it is set.
		/// </summary>
		bool bSettingMatrix;

		[
		Browsable(false),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public double[,] Matrix {
			get {
				// The grid is indexed [column,row] while the array is [row,column], so a 2-row,
				// 3-column setting yields a 2x3 array filled from gridMatrix[0..2, 0..1].
				int nRows = toolStripNumRows.Value;
				int nColumns = toolStripNumColumns.Value;
				double [,] matrix = new double [nRows,nColumns];
				matrix.Initialize();
				for (int j=0;j<nRows;j++) {
					for (int i=0;i<nColumns;i++) {
						// Null cells stay 0, and 0.0 is passed as the fallback for values that
						// don't convert.
						if (gridMatrix[i,j].Value!=null) {
							matrix[j,i] = Data.SafeConvert.ToDouble(gridMatrix[i,j].Value, 0.0);
						}
					}
				}
				return matrix;
			}
			set {
				// A null array leaves the grid and spin boxes as they are.
				if (value==null) return;
				this.bSettingMatrix = true;
				int nRows = value.RowCount();
				int nColumns = value.ColumnCount();
				// Clearing also discards rows and columns hidden by an earlier shrink, so their
				// values are lost.
				gridMatrix.Rows.Clear();
				gridMatrix.Columns.Clear();
				for (int i=1;i<=nColumns;i++) {
					DataGridViewNumericTextBoxColumn column = new DataGridViewNumericTextBoxColumn();
					column.AllowDecimal = this.AllowDecimal;
					column.AllowNegative = this.AllowNegative;
					// Headers are 1-based, e.g. "1", "2", "3" for three columns.
					column.HeaderText = i.ToString();
					column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
					column.Width = 50;
					gridMatrix.Columns.Add(column);
				}
				gridMatrix.RowCount = nRows;
				for (int j=0;j<nRows;j++) {
					for (int i=0;i<nColumns;i++) {
						gridMatrix[i,j].Value = value[j,i];
					}
				}
				// The spin boxes are updated last, while the flag is still set, so their
				// ValueChanged handler returns without hiding rows or raising
				// MatrixDimensionsChanged.
				toolStripNumRows.Value = nRows;
				toolStripNumColumns.Value = nColumns;
				this.bSettingMatrix = false;
			}
		}

#region	Title Property
		[
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		Browsable(true),
		Bindable(true)
		]
		public override string Text {
			get { return toolStripLabelTitle.Text; }
			set { toolStripLabelTitle.Text = value; }
		}
#endregion

#region NumRows/NumColumns
		[
		DefaultValue(1)
		]
		public int NumRows {
			get { return toolStripNumRows.Value; }
			set { toolStripNumRows.Value = value; }
		}
		
		[
		DefaultValue(true),
		]
		public bool ShowRows {
			get { return toolStripLabelRows.Visible; }
			set {
				toolStripLabelRows.Visible = value;
				this.toolStripNumRows.Visible = value;
			}
		}
		
		[
		DefaultValue("Rows")
		]
		public string RowText {
			get { return toolStripLabelRows.Text; }
			set { toolStripLabelRows.Text = value; }
		}

		[
		DefaultValue(1)
		]
		public int NumColumns {
			get { return toolStripNumColumns.Value; }
			set { toolStripNumColumns.Value = value; }
		}

		[
		DefaultValue(true),
		]
		public bool ShowColumns {
			get { return toolStripLabelColumns.Visible; }
			set {
				toolStripLabelColumns.Visible = value;
				this.toolStripNumColumns.Visible = value;
			}
		}
		
		[
		DefaultValue("Columns")
		]
		public string ColumnText {
			get { return toolStripLabelColumns.Text; }
			set { toolStripLabelColumns.Text = value; }
		}
#endregion

#region AllowDecimal Property
		[
		DefaultValue(true)
		]
		public bool AllowDecimal { get; set; }
		#endregion

#region AllowNegative Property
		[
		DefaultValue(true)
		]
		public bool AllowNegative { get; set; }
		#endregion

		public MatrixView() {
			InitializeComponent();
			gridMatrix.AutoGenerateColumns = false;
			gridMatrix.CellValueChanged += new DataGridViewCellEventHandler(this.gridMatrix_CellValueChanged);
			toolStripNumRows.NumericUpDown.ValueChanged += new EventHandler(this.NumericUpDown_ValueChanged);
			toolStripNumColumns.NumericUpDown.ValueChanged += new EventHandler(this.NumericUpDown_ValueChanged);
			// These must be set before the Matrix assignment below, because the setter copies them
			// into each new column; changing them later does not alter existing columns.
			this.AllowDecimal = true;
			this.AllowNegative = true;

			// Build the grid to match the spin boxes' initial values.
			this.Matrix = new double[this.NumRows, this.NumColumns];
		}

		/// <summary>
		/// Treats the visible count as the index of the first hidden row or column. Example: 3
		/// visible rows, spin box set to 1 hides rows 1 and 2; setting it to 4 then shows rows 1
		/// and 2 again and raises RowCount to 4.
		/// </summary>
		void NumericUpDown_ValueChanged(object sender, EventArgs e) {
			if (this.bSettingMatrix) return;
			this.bSettingMatrix = true;
			bool bRaiseMatrixDimensionsChanged = false;
			int currentVisibleRows = GetVisibleRows();
			int newNumRows = this.toolStripNumRows.Value;
			if (newNumRows<currentVisibleRows) {
				for (int i=newNumRows;i<currentVisibleRows;i++) {
					this.gridMatrix.Rows[i].Visible = false;
				}
				bRaiseMatrixDimensionsChanged = true;
			} else if (newNumRows>currentVisibleRows) {
				// Previously hidden rows are reused first; new rows are added only beyond the
				// grid's current RowCount.
				for (int i=currentVisibleRows;i<Math.Min(this.gridMatrix.RowCount,newNumRows);i++) {
					this.gridMatrix.Rows[i].Visible = true;
				}
				if (this.gridMatrix.RowCount<newNumRows) {
					this.gridMatrix.RowCount = newNumRows;
				}
				bRaiseMatrixDimensionsChanged = true;
			}
			
			int currentVisibleColumns = GetVisibleColumns();
			int newNumColumns = this.toolStripNumColumns.Value;
			if (newNumColumns<currentVisibleColumns) {
				for (int j=newNumColumns;j<currentVisibleColumns;j++) {
					this.gridMatrix.Columns[j].Visible = false;
				}
				bRaiseMatrixDimensionsChanged = true;
			} else if (newNumColumns>currentVisibleColumns) {
				for (int j=currentVisibleColumns;j<Math.Min(this.gridMatrix.ColumnCount,newNumColumns);j++) {
					this.gridMatrix.Columns[j].Visible = true;
				}
				// New columns continue the header numbering from the existing column count.
				for (int j=this.gridMatrix.ColumnCount;j<newNumColumns;j++) {
					DataGridViewNumericTextBoxColumn column = new DataGridViewNumericTextBoxColumn();
					column.AllowDecimal = this.AllowDecimal;
					column.AllowNegative = this.AllowNegative;
					column.HeaderText = string.Format("{0}", j+1);
					column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
					column.SortMode = DataGridViewColumnSortMode.NotSortable;
					column.Width = 50;
					this.gridMatrix.Columns.Add(column);
				}
				bRaiseMatrixDimensionsChanged = true;
			}
			this.bSettingMatrix = false;
			// Raised only after the flag is cleared, so a subscriber that assigns Matrix is not
			// ignored.
			if (bRaiseMatrixDimensionsChanged && this.MatrixDimensionsChanged!=null) {
				this.MatrixDimensionsChanged(this,EventArgs.Empty);
			}
		}

		void gridMatrix_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			if (this.bSettingMatrix) return;
			if (this.MatrixValueChanged!=null) {
				this.MatrixValueChanged(this,EventArgs.Empty);
			}
		}

		void gridMatrix_DataError(object sender, DataGridViewDataErrorEventArgs e) {
			// Swallows the error instead of throwing, leaving the cell's previous value in place.
			e.Cancel = true;
			e.ThrowException = false;
		}
		
		/// <summary>
		/// Relies on hidden rows always lying at the end of the grid, which holds because the
		/// handler hides only from the new count upward.
		/// </summary>
		int GetVisibleRows() {
			int nVisibleRows = 0;
			for (int i=0;i<this.gridMatrix.RowCount;i++) {
				if (this.gridMatrix.Rows[i].Visible) {
					nVisibleRows++;
				}
			}
			return nVisibleRows;
		}

		int GetVisibleColumns() {
			int nVisibleColumns = 0;
			for (int i=0;i<this.gridMatrix.ColumnCount;i++) {
				if (this.gridMatrix.Columns[i].Visible) {
					nVisibleColumns++;
				}
			}
			return nVisibleColumns;
		}

		public event EventHandler MatrixValueChanged;
		public event EventHandler MatrixDimensionsChanged;
	} //class
} //namespace
