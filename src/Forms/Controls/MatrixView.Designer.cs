namespace BRASATEC.Forms.Controls {
	partial class MatrixView {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Disposer
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent() {
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.gridMatrix = new DataGridView();
			this.toolStripParameters = new System.Windows.Forms.ToolStrip();
			this.toolStripLabelTitle = new System.Windows.Forms.ToolStripLabel();
			this.toolStripNumColumns = new BRASATEC.Forms.Controls.ToolStripNumericUpDown();
			this.toolStripLabelColumns = new System.Windows.Forms.ToolStripLabel();
			this.toolStripNumRows = new BRASATEC.Forms.Controls.ToolStripNumericUpDown();
			this.toolStripLabelRows = new System.Windows.Forms.ToolStripLabel();
			((System.ComponentModel.ISupportInitialize)(this.gridMatrix)).BeginInit();
			this.toolStripParameters.SuspendLayout();
			this.SuspendLayout();
			// 
			// gridMatrix
			// 
			this.gridMatrix.AllowUserToAddRows = false;
			this.gridMatrix.AllowUserToDeleteRows = false;
			this.gridMatrix.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridMatrix.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gridMatrix.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.gridMatrix.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridMatrix.EnableHeadersVisualStyles = false;
			this.gridMatrix.GridColor = System.Drawing.SystemColors.Control;
			this.gridMatrix.Location = new System.Drawing.Point(0, 26);
			this.gridMatrix.Name = "gridMatrix";
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
			this.gridMatrix.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
			this.gridMatrix.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			this.gridMatrix.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.gridMatrix.ShowEditingIcon = false;
			this.gridMatrix.Size = new System.Drawing.Size(400, 374);
			this.gridMatrix.TabIndex = 1;
			this.gridMatrix.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridMatrix_DataError);
			// 
			// toolStripParameters
			// 
			this.toolStripParameters.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripParameters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripLabelTitle,
			this.toolStripNumColumns,
			this.toolStripLabelColumns,
			this.toolStripNumRows,
			this.toolStripLabelRows});
			this.toolStripParameters.Location = new System.Drawing.Point(0, 0);
			this.toolStripParameters.Name = "toolStripParameters";
			this.toolStripParameters.Size = new System.Drawing.Size(400, 26);
			this.toolStripParameters.TabIndex = 0;
			this.toolStripParameters.Text = "toolStrip1";
			// 
			// toolStripLabelTitle
			// 
			this.toolStripLabelTitle.Name = "toolStripLabelTitle";
			this.toolStripLabelTitle.Size = new System.Drawing.Size(40, 23);
			this.toolStripLabelTitle.Text = "Matrix";
			// 
			// toolStripNumColumns
			// 
			this.toolStripNumColumns.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripNumColumns.AutoSize = false;
			this.toolStripNumColumns.Increment = 1;
			this.toolStripNumColumns.Maximum = 1000;
			this.toolStripNumColumns.Minimum = 0;
			this.toolStripNumColumns.Name = "toolStripNumColumns";
			this.toolStripNumColumns.Size = new System.Drawing.Size(50, 23);
			this.toolStripNumColumns.Text = "1";
			this.toolStripNumColumns.Value = 1;
			// 
			// toolStripLabelColumns
			// 
			this.toolStripLabelColumns.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabelColumns.Name = "toolStripLabelColumns";
			this.toolStripLabelColumns.Size = new System.Drawing.Size(55, 23);
			this.toolStripLabelColumns.Text = "Columns";
			// 
			// toolStripNumRows
			// 
			this.toolStripNumRows.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripNumRows.AutoSize = false;
			this.toolStripNumRows.Increment = 1;
			this.toolStripNumRows.Maximum = 1000;
			this.toolStripNumRows.Minimum = 0;
			this.toolStripNumRows.Name = "toolStripNumRows";
			this.toolStripNumRows.Size = new System.Drawing.Size(50, 23);
			this.toolStripNumRows.Text = "1";
			this.toolStripNumRows.Value = 1;
			// 
			// toolStripLabelRows
			// 
			this.toolStripLabelRows.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabelRows.Name = "toolStripLabelRows";
			this.toolStripLabelRows.Size = new System.Drawing.Size(35, 23);
			this.toolStripLabelRows.Text = "Rows";
			// 
			// MatrixView
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.gridMatrix);
			this.Controls.Add(this.toolStripParameters);
			this.Name = "MatrixView";
			this.Size = new System.Drawing.Size(400, 400);
			((System.ComponentModel.ISupportInitialize)(this.gridMatrix)).EndInit();
			this.toolStripParameters.ResumeLayout(false);
			this.toolStripParameters.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		protected DataGridView gridMatrix;
		protected System.Windows.Forms.ToolStrip toolStripParameters;
		protected ToolStripNumericUpDown toolStripNumRows;
		protected System.Windows.Forms.ToolStripLabel toolStripLabelRows;
		protected System.Windows.Forms.ToolStripLabel toolStripLabelTitle;
		protected System.Windows.Forms.ToolStripLabel toolStripLabelColumns;
		protected ToolStripNumericUpDown toolStripNumColumns;
	} //class
} //namespace
