/*
 * A grid of variables whose row index is the variable index, a grid of the current variable's
 * categories, and a dependency selector, all read from and written straight to IVariableInfo. The
 * bLoading flag separates filling from editing: while it is set, the CellValueChanged,
 * SelectionChanged and ItemCheck handlers store nothing, so a refill never echoes back as an edit.
 * Moving the current row refills the category grid and selector through ShowVariable. Initialize
 * must run before any edit or values file read, because the handlers and ReadValuesFile use
 * VariableInfo and Settings directly.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data.IO;
using BRASATEC.Data.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// The variables tab: each variable's label and type, the selected variable's categories with
    /// label, value and off-state, a dependent variable's dependency on the categories of another
    /// variable, and category labels and values read from a values file. Every edit goes through
    /// IVariableInfo, whose dirty event marks the project.
    /// </summary>
    public class VariablesView : UserControl
    {
        /// <summary>
        /// Null until Initialize runs; RefreshList returns early while it is null.
        /// </summary>
        private IVariableInfo VariableInfo;
        private IApplicationSettings Settings;

        /// <summary>
        /// Set while the grids are filled, so the fill is not written back as edits.
        /// </summary>
        private bool bLoading;

        public VariablesView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, which creates colType, and gives the Type column one
            // choice per VariableType value.
            DataGridViewComboBoxHelper<VariableType>.CreateHelpers(ref colType, EnumerationExtensions.GetValues<VariableType>());
        }

        public void Initialize(IVariableInfo varinfo, IApplicationSettings settings)
        {
            VariableInfo = varinfo;
            Settings = settings;
            // Fills both grids: the variable rows, then the detail of whichever row is current.
            RefreshList();
        }

        /// <summary>
        /// Reloads every variable, e.g. after the data file was read again. Does nothing until
        /// Initialize has supplied the variables.
        /// </summary>
        public void RefreshList()
        {
            if (VariableInfo == null)
            {
                return;
            }

            // Clearing and adding rows moves the current cell and raises SelectionChanged; with
            // bLoading set, that handler skips ShowVariable, which then runs once after the loop.
            bLoading = true;
            gridVariables.Rows.Clear();
            for (int v = 0; v < VariableInfo.VariableCount; v++)
            {
                // Row v holds variable v, so every handler passes e.RowIndex or the current row
                // straight to IVariableInfo as the variable index.
                gridVariables.Rows.Add(VariableInfo.GetVariableLabel(v), VariableInfo.GetVariableType(v));
            }
            bLoading = false;
            ShowVariable();
        }

        /// <summary>
        /// Reads category labels and values from a values file (rows "variable,category,label[,value]",
        /// 1-based) into every category of the table that the file names.
        /// </summary>
        public void ReadValuesFile(string strFile)
        {
            ValuesFile values = ValuesFile.OpenFile(strFile, Settings.CurrentCulture);
            for (int v = 0; v < VariableInfo.VariableCount; v++)
            {
                for (int c = 0; c < VariableInfo.GetVariableCategoryCount(v); c++)
                {
                    string strLabel = null;
                    double dValue = 0;
                    // A category that Query does not find keeps its label and value.
                    if (values.Query(v, c, ref strLabel, ref dValue))
                    {
                        VariableInfo.SetVariableCategoryLabel(v, c, strLabel);
                        VariableInfo.SetVariableCategoryValue(v, c, dValue);
                    }
                }
            }
            // The grids are not bound to IVariableInfo, so they show the new labels and values
            // only after this reload.
            RefreshList();
        }

        private int SelectedVariable
        {
            // -1 when there is no current cell, for example when there are no variables.
            get { return gridVariables.CurrentCell == null ? -1 : gridVariables.CurrentCell.RowIndex; }
        }

        /// <summary>
        /// Fills the categories and the dependency of the selected variable. Any other variable with
        /// categories can be the one a dependent variable depends on; only a dependent variable can
        /// have a dependency.
        /// </summary>
        private void ShowVariable()
        {
            // The previous value is restored rather than cleared, so a caller that is itself
            // filling stays in its loading state after this returns.
            bool bWasLoading = bLoading;
            bLoading = true;
            gridCategories.Rows.Clear();
            selDependency.Clear(true);
            selDependency.Enabled = false;
            int iVar = SelectedVariable;
            // Out of range or -1 leaves both the category grid and the selector empty and
            // disabled.
            if (iVar >= 0 && iVar < VariableInfo.VariableCount)
            {
                for (int c = 0; c < VariableInfo.GetVariableCategoryCount(iVar); c++)
                {
                    gridCategories.Rows.Add(VariableInfo.GetVariableCategoryLabel(iVar, c), VariableInfo.GetVariableCategoryValue(iVar, c), VariableInfo.GetVariableCategoryOffstate(iVar, c));
                }

                for (int v = 0; v < VariableInfo.VariableCount; v++)
                {
                    if (v != iVar && VariableInfo.GetVariableCategoryCount(v) > 0)
                    {
                        selDependency.AddVariable(v, VariableInfo.GetVariableLabel(v), VariableInfo.GetVariableCategoryLabels(v).ToArray());
                    }
                }
                if (VariableInfo.DoesDependencyExist(iVar))
                {
                    int iVar2 = -1;
                    int[] aiCategories = null;
                    VariableInfo.GetDependency(iVar, ref iVar2, ref aiCategories);
                    // Category indices become a check array whose length is the largest index plus
                    // one: {0, 2} gives {true, false, true}. With no indices, DefaultIfEmpty(-1)
                    // gives a length of 0 instead of Max throwing on an empty sequence.
                    bool[] abCategories = new bool[aiCategories.DefaultIfEmpty(-1).Max() + 1];
                    foreach (int c in aiCategories)
                    {
                        abCategories[c] = true;
                    }
                    selDependency.SetSelectedVariable(iVar2, abCategories);
                }
                else
                {
                    selDependency.SetSelectedVariable(-1);
                }
                // Other types still show the selector, but disabled.
                selDependency.Enabled = VariableInfo.GetVariableType(iVar) == VariableType.Dependent;
            }
            bLoading = bWasLoading;
        }

        private void gridVariables_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is the column header row.
            if (bLoading || e.RowIndex < 0)
            {
                return;
            }

            object value = gridVariables[e.ColumnIndex, e.RowIndex].Value;
            if (e.ColumnIndex == colLabel.Index)
            {
                VariableInfo.SetVariableLabel(e.RowIndex, Convert.ToString(value));
            }
            else
            {
                // colType is the only other column, and its combo cell yields a VariableType
                // value.
                VariableType type = (VariableType)value;
                VariableInfo.SetVariableType(e.RowIndex, type);
                // Leaving the Dependent type drops any stored dependency, since only a dependent
                // variable can have one.
                if (type != VariableType.Dependent && VariableInfo.DoesDependencyExist(e.RowIndex))
                {
                    VariableInfo.RemoveDependency(e.RowIndex);
                }
                // Redraws the detail so that the selector's enabled state follows the new type.
                ShowVariable();
            }
        }

        private void gridCategories_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            int iVar = SelectedVariable;
            // iVar is -1 when no variable is current, and then no category edit can be stored.
            if (bLoading || e.RowIndex < 0 || iVar < 0)
            {
                return;
            }

            object value = gridCategories[e.ColumnIndex, e.RowIndex].Value;
            if (e.ColumnIndex == colCategoryLabel.Index)
            {
                VariableInfo.SetVariableCategoryLabel(iVar, e.RowIndex, Convert.ToString(value));
            }
            else if (e.ColumnIndex == colCategoryValue.Index)
            {
                // The column's ValueType is double, so text that does not parse raises DataError
                // instead of reaching this line.
                VariableInfo.SetVariableCategoryValue(iVar, e.RowIndex, Convert.ToDouble(value));
            }
            else
            {
                // A variable has one off-state, so checking a category clears the others.
                bLoading = true;
                // With three categories, checking row 1 stores false, true, false; unchecking it
                // stores all false. bLoading is set because writing each off-state cell raises
                // CellValueChanged again for this column.
                for (int c = 0; c < VariableInfo.GetVariableCategoryCount(iVar); c++)
                {
                    VariableInfo.SetVariableCategoryOffstate(iVar, c, c == e.RowIndex && Convert.ToBoolean(value));
                    gridCategories[colOffstate.Index, c].Value = VariableInfo.GetVariableCategoryOffstate(iVar, c);
                }
                bLoading = false;
            }
        }

        /// <summary>
        /// Combo and check box cells are committed at once, so their change is stored at once.
        /// </summary>
        private void grid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            DataGridView grid = (DataGridView)sender;
            // Text cells are committed as usual, when the cell is left.
            if (grid.CurrentCell is DataGridViewComboBoxCell || grid.CurrentCell is DataGridViewCheckBoxCell)
            {
                grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Mono's combo box editing control never raises CurrentCellDirtyStateChanged, so a type
        /// picked from the list is committed here.
        /// </summary>
        private void gridVariables_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ComboBox combo = e.Control as ComboBox;
            if (combo != null)
            {
                // The grid reuses its editing control, so removing the handler first keeps it
                // attached once and the edit committed once.
                combo.SelectionChangeCommitted -= this.combo_SelectionChangeCommitted;
                combo.SelectionChangeCommitted += this.combo_SelectionChangeCommitted;
            }
        }

        private void combo_SelectionChangeCommitted(object sender, EventArgs e)
        {
            gridVariables.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void gridCategories_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling DataError keeps the grid from showing its default error dialog, and the bad
            // text is not stored.
            MessageBox.Show(this, "The value must be a number.", "Category Value", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void selDependency_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // The new check states are in place only after this event, so they are read after it.
            if (!bLoading && IsHandleCreated)
            {
                // BeginInvoke needs a window handle, so nothing is posted before the control has
                // one.
                BeginInvoke((MethodInvoker)SaveDependency);
            }
        }

        /// <summary>
        /// Stores the dependency shown: the dependent variable counts a task only when the chosen
        /// variable has one of the checked categories. "None", or no checked category, removes it.
        /// </summary>
        private void SaveDependency()
        {
            int iVar = SelectedVariable;
            if (iVar < 0)
            {
                return;
            }

            int iVar2 = -1;
            bool[] abCategories = null;
            selDependency.GetSelectedVariable(ref iVar2, ref abCategories);
            // Check states become category indices: {false, true, true} gives {1, 2}.
            int[] aiCategories = Enumerable.Range(0, abCategories.Length).Where(c => abCategories[c]).ToArray();
            if (iVar2 < 0 || aiCategories.Length == 0)
            {
                VariableInfo.RemoveDependency(iVar);
            }
            else
            {
                VariableInfo.SetDependency(iVar, iVar2, aiCategories);
            }
        }

        private void tsbtReadValues_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = CSVFile.FileFilter;
                dlg.Title = "Read Values File";
                if (dlg.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    // An exception while reading is shown as a message; categories already written
                    // before it stay written, and the grids are not reloaded.
                    ReadValuesFile(dlg.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "Values File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        // DESIGNER

        private ToolStrip toolValues;
        private ToolStripButton tsbtReadValues;
        private SplitContainer splitMain;
        private SplitContainer splitDetail;
        private System.Windows.Forms.DataGridView gridVariables;
        private DataGridViewTextBoxColumn colLabel;
        private DataGridViewComboBoxColumn colType;
        private System.Windows.Forms.DataGridView gridCategories;
        private DataGridViewTextBoxColumn colCategoryLabel;
        private DataGridViewTextBoxColumn colCategoryValue;
        private DataGridViewCheckBoxColumn colOffstate;
        private Label lblDependency;
        private ConditionalVariableSelector selDependency;

        /// <summary>
        /// splitMain is added before toolValues so that the toolbar is docked first and splitMain
        /// fills the space left below it. The SelectionChanged handler wired here refills the
        /// detail whenever the current variable changes outside a fill.
        /// </summary>
        private void InitializeComponent()
        {
            this.toolValues = new ToolStrip();
            this.tsbtReadValues = new ToolStripButton();
            this.splitMain = new SplitContainer();
            this.splitDetail = new SplitContainer();
            this.gridVariables = new System.Windows.Forms.DataGridView();
            this.colLabel = new DataGridViewTextBoxColumn();
            this.colType = new DataGridViewComboBoxColumn();
            this.gridCategories = new System.Windows.Forms.DataGridView();
            this.colCategoryLabel = new DataGridViewTextBoxColumn();
            this.colCategoryValue = new DataGridViewTextBoxColumn();
            this.colOffstate = new DataGridViewCheckBoxColumn();
            this.lblDependency = new Label();
            this.selDependency = new ConditionalVariableSelector();
            this.SuspendLayout();
            //
            // toolValues
            //
            this.toolValues.GripStyle = ToolStripGripStyle.Hidden;
            this.toolValues.Items.Add(this.tsbtReadValues);
            this.tsbtReadValues.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.tsbtReadValues.Text = "Read Values File...";
            this.tsbtReadValues.Click += new EventHandler(this.tsbtReadValues_Click);
            //
            // gridVariables
            //
            this.colLabel.HeaderText = "Variable";
            this.colLabel.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colType.HeaderText = "Type";
            this.colType.Width = 150;
            this.gridVariables.Columns.AddRange(new DataGridViewColumn[] { this.colLabel, this.colType });
            this.gridVariables.AllowUserToAddRows = false;
            this.gridVariables.AllowUserToDeleteRows = false;
            this.gridVariables.Dock = DockStyle.Fill;
            this.gridVariables.MultiSelect = false;
            this.gridVariables.RowHeadersVisible = false;
            this.gridVariables.CellValueChanged += new DataGridViewCellEventHandler(this.gridVariables_CellValueChanged);
            this.gridVariables.CurrentCellDirtyStateChanged += new EventHandler(this.grid_CurrentCellDirtyStateChanged);
            this.gridVariables.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(this.gridVariables_EditingControlShowing);
            this.gridVariables.SelectionChanged += delegate { if (!bLoading) ShowVariable(); };
            //
            // gridCategories
            //
            this.colCategoryLabel.HeaderText = "Category";
            this.colCategoryLabel.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.colCategoryValue.HeaderText = "Value";
            this.colCategoryValue.ValueType = typeof(double);
            this.colCategoryValue.Width = 80;
            this.colOffstate.HeaderText = "Off-state";
            this.colOffstate.Width = 60;
            this.gridCategories.Columns.AddRange(new DataGridViewColumn[] { this.colCategoryLabel, this.colCategoryValue, this.colOffstate });
            this.gridCategories.AllowUserToAddRows = false;
            this.gridCategories.AllowUserToDeleteRows = false;
            this.gridCategories.Dock = DockStyle.Fill;
            this.gridCategories.RowHeadersVisible = false;
            this.gridCategories.CellValueChanged += new DataGridViewCellEventHandler(this.gridCategories_CellValueChanged);
            this.gridCategories.CurrentCellDirtyStateChanged += new EventHandler(this.grid_CurrentCellDirtyStateChanged);
            this.gridCategories.DataError += new DataGridViewDataErrorEventHandler(this.gridCategories_DataError);
            //
            // lblDependency, selDependency
            //
            this.lblDependency.Dock = DockStyle.Top;
            this.lblDependency.Height = 30;
            this.lblDependency.Text = "A dependent variable counts a task only when this variable has one of the checked categories:";
            this.selDependency.Dock = DockStyle.Fill;
            this.selDependency.ItemCheck += new ItemCheckEventHandler(this.selDependency_ItemCheck);
            //
            // splitDetail: the categories above, the dependency below
            //
            this.splitDetail.Dock = DockStyle.Fill;
            this.splitDetail.FixedPanel = FixedPanel.Panel1;
            this.splitDetail.Orientation = Orientation.Horizontal;
            this.splitDetail.Panel1.Controls.Add(this.gridCategories);
            this.splitDetail.Panel2.Controls.Add(this.selDependency);
            this.splitDetail.Panel2.Controls.Add(this.lblDependency);
            //
            // splitMain: the variables left, the selected variable right
            //
            this.splitMain.Dock = DockStyle.Fill;
            this.splitMain.FixedPanel = FixedPanel.Panel1;
            this.splitMain.Panel1.Controls.Add(this.gridVariables);
            this.splitMain.Panel2.Controls.Add(this.splitDetail);
            //
            // VariablesView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.splitMain);
            this.Controls.Add(this.toolValues);
            this.Name = "VariablesView";
            this.Size = new System.Drawing.Size(760, 480);
            this.ResumeLayout(false);
            this.PerformLayout();
            // Set once the split containers have their docked size, which limits the distance.
            this.splitMain.SplitterDistance = 360;
            this.splitDetail.SplitterDistance = 200;
        }
    }
}
