namespace BRASATEC.Forms.Controls.MBC
{
    partial class MBCScenarioSpecGrid
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitLevelValueView = new System.Windows.Forms.SplitContainer();
            this.gridOptions = new DataGridView();
            this.colLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSpec = new BRASATEC.Forms.Controls.Simulation.DataGridViewScenarioSpecColumn();
            this.lvLevelValues = new System.Windows.Forms.ListView();
            this.columnLevel = new System.Windows.Forms.ColumnHeader();
            this.columnLabel = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.menuPrefill = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuItemSetFirst = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemSetLast = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitLevelValueView)).BeginInit();
            this.splitLevelValueView.Panel1.SuspendLayout();
            this.splitLevelValueView.Panel2.SuspendLayout();
            this.splitLevelValueView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridOptions)).BeginInit();
            this.menuPrefill.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitLevelValueView
            // 
            this.splitLevelValueView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitLevelValueView.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitLevelValueView.Location = new System.Drawing.Point(0, 0);
            this.splitLevelValueView.Name = "splitLevelValueView";
            this.splitLevelValueView.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitLevelValueView.Panel1
            // 
            this.splitLevelValueView.Panel1.Controls.Add(this.gridOptions);
            this.splitLevelValueView.Panel1MinSize = 75;
            // 
            // splitLevelValueView.Panel2
            // 
            this.splitLevelValueView.Panel2.Controls.Add(this.lvLevelValues);
            this.splitLevelValueView.Panel2MinSize = 50;
            this.splitLevelValueView.Size = new System.Drawing.Size(300, 500);
            this.splitLevelValueView.SplitterDistance = 350;
            this.splitLevelValueView.TabIndex = 1;
            // 
            // gridOptions
            // 
            this.gridOptions.AllowUserToAddRows = false;
            this.gridOptions.AllowUserToDeleteRows = false;
            this.gridOptions.AllowUserToResizeColumns = false;
            this.gridOptions.AllowUserToResizeRows = false;
            this.gridOptions.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridOptions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridOptions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLabel,
            this.colSpec});
            this.gridOptions.ContextMenuStrip = this.menuPrefill;
            this.gridOptions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridOptions.GridColor = System.Drawing.SystemColors.Control;
            this.gridOptions.Location = new System.Drawing.Point(0, 0);
            this.gridOptions.Name = "gridOptions";
            this.gridOptions.RowHeadersVisible = false;
            this.gridOptions.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridOptions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridOptions.ShowEditingIcon = false;
            this.gridOptions.ShowRowNumbers = false;
            this.gridOptions.Size = new System.Drawing.Size(300, 350);
            this.gridOptions.TabIndex = 0;
            this.gridOptions.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridOptions_CellValueChanged);
            this.gridOptions.CurrentCellChanged += new System.EventHandler(this.gridOptions_CurrentCellChanged);
            // 
            // colLabel
            // 
            this.colLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.colLabel.DefaultCellStyle = dataGridViewCellStyle1;
            this.colLabel.HeaderText = "Independent Variable";
            this.colLabel.Name = "colLabel";
            this.colLabel.ReadOnly = true;
            this.colLabel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colSpec
            // 
            this.colSpec.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colSpec.DefaultCellStyle = dataGridViewCellStyle2;
            this.colSpec.FillWeight = 1F;
            this.colSpec.HeaderText = "Value";
            this.colSpec.Locale = new System.Globalization.CultureInfo("en-US");
            this.colSpec.Name = "colSpec";
            this.colSpec.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lvLevelValues
            // 
            this.lvLevelValues.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnLevel,
            this.columnLabel,
            this.columnValue});
            this.lvLevelValues.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvLevelValues.FullRowSelect = true;
            this.lvLevelValues.Location = new System.Drawing.Point(0, 0);
            this.lvLevelValues.Name = "lvLevelValues";
            this.lvLevelValues.Size = new System.Drawing.Size(300, 146);
            this.lvLevelValues.TabIndex = 0;
            this.lvLevelValues.UseCompatibleStateImageBehavior = false;
            this.lvLevelValues.View = System.Windows.Forms.View.Details;
            this.lvLevelValues.DoubleClick += new System.EventHandler(this.lvLevelValues_DoubleClick);
            // 
            // columnLevel
            // 
            this.columnLevel.Text = "Level";
            this.columnLevel.Width = 40;
            // 
            // columnLabel
            // 
            this.columnLabel.Text = "Label";
            this.columnLabel.Width = 175;
            // 
            // columnValue
            // 
            this.columnValue.Text = "Value";
            this.columnValue.Width = 75;
            // 
            // menuPrefill
            // 
            this.menuPrefill.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemSetFirst,
            this.menuItemSetLast});
            this.menuPrefill.Name = "menuPrefill";
            this.menuPrefill.Size = new System.Drawing.Size(192, 70);
            // 
            // menuItemSetFirst
            // 
            this.menuItemSetFirst.Name = "menuItemSetFirst";
            this.menuItemSetFirst.Size = new System.Drawing.Size(191, 22);
            this.menuItemSetFirst.Text = "Set all to first category";
            this.menuItemSetFirst.Click += new System.EventHandler(this.menuItemSetFirst_Click);
            // 
            // menuItemSetLast
            // 
            this.menuItemSetLast.Name = "menuItemSetLast";
            this.menuItemSetLast.Size = new System.Drawing.Size(191, 22);
            this.menuItemSetLast.Text = "Set all to last category";
            this.menuItemSetLast.Click += new System.EventHandler(this.menuItemSetLast_Click);
            // 
            // MBCScenarioSpecGrid
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.splitLevelValueView);
            this.Name = "MBCScenarioSpecGrid";
            this.Size = new System.Drawing.Size(300, 500);
            this.splitLevelValueView.Panel1.ResumeLayout(false);
            this.splitLevelValueView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitLevelValueView)).EndInit();
            this.splitLevelValueView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridOptions)).EndInit();
            this.menuPrefill.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SplitContainer splitLevelValueView;
        private System.Windows.Forms.ListView lvLevelValues;
        private System.Windows.Forms.ColumnHeader columnLevel;
        private System.Windows.Forms.ColumnHeader columnLabel;
        private System.Windows.Forms.ColumnHeader columnValue;
        private DataGridView gridOptions;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLabel;
        private BRASATEC.Forms.Controls.Simulation.DataGridViewScenarioSpecColumn colSpec;
        private System.Windows.Forms.ContextMenuStrip menuPrefill;
        private System.Windows.Forms.ToolStripMenuItem menuItemSetFirst;
        private System.Windows.Forms.ToolStripMenuItem menuItemSetLast;
    }
}
