namespace BRASATEC.Forms.Controls
{
    partial class RespondentFilterView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( RespondentFilterView ) );
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tools = new System.Windows.Forms.ToolStrip();
            this.tsbtAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbtRemove = new System.Windows.Forms.ToolStripButton();
            this.tsbtRefresh = new System.Windows.Forms.ToolStripButton();
            this.gridFilters = new DataGridView();
            this.colVariable = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colOperator = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colValue = new DataGridViewNumericTextBoxColumn();
            this.tools.SuspendLayout();
            ( ( System.ComponentModel.ISupportInitialize )( this.gridFilters ) ).BeginInit();
            this.SuspendLayout();
            // 
            // tools
            // 
            this.tools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tools.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.tsbtAdd,
            this.tsbtRemove,
            this.tsbtRefresh} );
            this.tools.Location = new System.Drawing.Point( 0, 0 );
            this.tools.Name = "tools";
            this.tools.Size = new System.Drawing.Size( 400, 25 );
            this.tools.TabIndex = 0;
            this.tools.Text = "toolStrip1";
            // 
            // tsbtAdd
            // 
            this.tsbtAdd.Image = ( ( System.Drawing.Image )( resources.GetObject( "tsbtAdd.Image" ) ) );
            this.tsbtAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtAdd.Name = "tsbtAdd";
            this.tsbtAdd.Size = new System.Drawing.Size( 49, 22 );
            this.tsbtAdd.Text = "Add";
            this.tsbtAdd.ToolTipText = "Add a new respondent filter";
            this.tsbtAdd.Click += new System.EventHandler( this.tsbtAdd_Click );
            // 
            // tsbtRemove
            // 
            this.tsbtRemove.Image = ( ( System.Drawing.Image )( resources.GetObject( "tsbtRemove.Image" ) ) );
            this.tsbtRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRemove.Name = "tsbtRemove";
            this.tsbtRemove.Size = new System.Drawing.Size( 70, 22 );
            this.tsbtRemove.Text = "Remove";
            this.tsbtRemove.ToolTipText = "Remove selected filters";
            this.tsbtRemove.Click += new System.EventHandler( this.tsbtRemove_Click );
            // 
            // tsbtRefresh
            // 
            this.tsbtRefresh.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tsbtRefresh.Image = ( ( System.Drawing.Image )( resources.GetObject( "tsbtRefresh.Image" ) ) );
            this.tsbtRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRefresh.Name = "tsbtRefresh";
            this.tsbtRefresh.Size = new System.Drawing.Size( 66, 22 );
            this.tsbtRefresh.Text = "Refresh";
            this.tsbtRefresh.Click += new System.EventHandler( this.tsbtRefresh_Click );
            // 
            // gridFilters
            // 
            this.gridFilters.AllowUserToAddRows = false;
            this.gridFilters.AllowUserToDeleteRows = false;
            this.gridFilters.AllowUserToResizeColumns = false;
            this.gridFilters.AllowUserToResizeRows = false;
            this.gridFilters.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.gridFilters.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridFilters.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.colVariable,
            this.colOperator,
            this.colValue} );
            this.gridFilters.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridFilters.GridColor = System.Drawing.SystemColors.Control;
            this.gridFilters.Location = new System.Drawing.Point( 0, 25 );
            this.gridFilters.Name = "gridFilters";
            this.gridFilters.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.gridFilters.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToDisplayedHeaders;
            this.gridFilters.ShowEditingIcon = false;
            this.gridFilters.Size = new System.Drawing.Size( 400, 275 );
            this.gridFilters.TabIndex = 1;
            this.gridFilters.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler( this.gridFilters_CellValueChanged );
            this.gridFilters.CurrentCellDirtyStateChanged += new System.EventHandler( this.gridFilters_CurrentCellDirtyStateChanged );
            this.gridFilters.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler( this.gridFilters_DataError );
            // 
            // colVariable
            // 
            this.colVariable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colVariable.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colVariable.HeaderText = "Variable";
            this.colVariable.Name = "colVariable";
            this.colVariable.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // colOperator
            // 
            this.colOperator.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colOperator.DefaultCellStyle = dataGridViewCellStyle1;
            this.colOperator.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colOperator.HeaderText = "Operator";
            this.colOperator.Items.AddRange( new object[] {
            "=",
            "!=",
            ">",
            "<",
            ">=",
            "<="} );
            this.colOperator.MinimumWidth = 80;
            this.colOperator.Name = "colOperator";
            this.colOperator.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colOperator.Width = 80;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colValue.FillWeight = 1F;
            this.colValue.HeaderText = "Value";
            this.colValue.Locale = new System.Globalization.CultureInfo( "en-US" );
            this.colValue.MinimumWidth = 80;
            this.colValue.Name = "colValue";
            this.colValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colValue.Width = 80;
            // 
            // RespondentFilterView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add( this.gridFilters );
            this.Controls.Add( this.tools );
            this.Name = "RespondentFilterView";
            this.Size = new System.Drawing.Size( 400, 300 );
            this.tools.ResumeLayout( false );
            this.tools.PerformLayout();
            ( ( System.ComponentModel.ISupportInitialize )( this.gridFilters ) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip tools;
        private DataGridView gridFilters;
        private System.Windows.Forms.ToolStripButton tsbtAdd;
        private System.Windows.Forms.ToolStripButton tsbtRemove;
        private System.Windows.Forms.DataGridViewComboBoxColumn colVariable;
        private System.Windows.Forms.DataGridViewComboBoxColumn colOperator;
        private DataGridViewNumericTextBoxColumn colValue;
        private System.Windows.Forms.ToolStripButton tsbtRefresh;
    }
}
