using System;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls.CBC
{
    public class TaskFilterView : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Task list information shown in the grid
        /// </summary>
        private BRASATEC.Data.CBC.IChoiceTaskListInfo TaskInfo;

        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblTaskListInfo;
        private System.Windows.Forms.LinkLabel linkRefresh;
        private DataGridView gridTaskList;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colInclude;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLabel;
        private System.Windows.Forms.DataGridViewComboBoxColumn colType;
        #region Events

        /// <summary>
        /// Event that occurs when the task list needs to be rebuilt
        /// </summary>
        public event EventHandler BuildTaskList;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor that initializes the component.
        /// </summary>
        public TaskFilterView() {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes the view/grid information given the TaskListInfo object.
        /// </summary>
        public void Initialize(BRASATEC.Data.CBC.IChoiceTaskListInfo taskinfo) {
            TaskInfo = taskinfo;
            if (TaskInfo != null) {
                gridTaskList.Rows.Clear();
                int iLimit = TaskInfo.TaskCount, i;
                for (i=0;i<iLimit;i++) {
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(gridTaskList,
                        new object[] {
                            TaskInfo.GetIncludeTask(i),
                            TaskInfo.GetTaskLabel(i),
                            TaskInfo.GetTaskType(i).ToString()
                            }
                        );
                    gridTaskList.Rows.Add(row);
                }
            }
        }
        #endregion

        #region UI Event Handlers

        /// <summary>
        /// Used whenever the value in a row has changed.
        /// This method sets the corresponding element in the task list info object.
        /// </summary>
        private void gridTaskList_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            if (e.RowIndex == -1) return;
            int row = e.RowIndex;
            switch(e.ColumnIndex) {
                case 0:
                    bool bValue = (bool)gridTaskList[0, row].Value;
                    this.TaskInfo.SetIncludeTask(row, bValue);
                    break;
                case 1:
                    string strValue = string.Empty;
                    if (gridTaskList[1, row].Value != null && gridTaskList[1, row].Value != DBNull.Value) {
                        strValue = (string)gridTaskList[1, row].Value;
                    }
                    this.TaskInfo.SetTaskLabel(row, strValue);
                    break;
                case 2:
                    BRASATEC.Data.CBC.ChoiceTaskType type =  BRASATEC.Data.CBC.ChoiceTaskType.Random;
                    if ((string)gridTaskList[2, row].Value == "Fixed") {
                        type = BRASATEC.Data.CBC.ChoiceTaskType.Fixed;
                    }
                    this.TaskInfo.SetTaskType(row, type);
                    break;
            }
        }

        /// <summary>
        /// Used to cause the changes to commit whenever the grid changes
        /// </summary>
        private void gridTaskList_CurrentCellDirtyStateChanged(object sender, EventArgs e) {
            this.gridTaskList.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Allows manual start of rebuilding the task grid -- used whenever the task choice file changes
        /// </summary>
        private void linkRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (BuildTaskList != null) {
                BuildTaskList(this, EventArgs.Empty);

                // Update our view
                gridTaskList.Rows.Clear();
                int iLimit = TaskInfo.TaskCount, i;
                for (i = 0; i < iLimit; i++)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    row.CreateCells(gridTaskList,
                        new object[] {
                            TaskInfo.GetIncludeTask(i),
                            TaskInfo.GetTaskLabel(i),
                            TaskInfo.GetTaskType(i).ToString()
                            }
                        );
                    gridTaskList.Rows.Add(row);
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.lblTaskListInfo = new System.Windows.Forms.Label();
            this.linkRefresh = new System.Windows.Forms.LinkLabel();
            this.gridTaskList = new BRASATEC.Forms.Controls.DataGridView();
            this.colInclude = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridTaskList)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTaskListInfo
            // 
            this.lblTaskListInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTaskListInfo.Location = new System.Drawing.Point(0, 0);
            this.lblTaskListInfo.Name = "lblTaskListInfo";
            this.lblTaskListInfo.Size = new System.Drawing.Size(509, 28);
            this.lblTaskListInfo.TabIndex = 6;
            this.lblTaskListInfo.Text = "This list contains information about the choice tasks available in the study.  U" +
                "ncheck any tasks that should not be used in analysis.  Holdout tasks are not inc" +
                "luded by default.";
            // 
            // linkRefresh
            // 
            this.linkRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkRefresh.Location = new System.Drawing.Point(515, 0);
            this.linkRefresh.Name = "linkRefresh";
            this.linkRefresh.Padding = new System.Windows.Forms.Padding(3);
            this.linkRefresh.Size = new System.Drawing.Size(85, 28);
            this.linkRefresh.TabIndex = 7;
            this.linkRefresh.TabStop = true;
            this.linkRefresh.Text = "Refresh List";
            this.linkRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.linkRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRefresh_LinkClicked);
            // 
            // gridTaskList
            // 
            this.gridTaskList.AllowUserToAddRows = false;
            this.gridTaskList.AllowUserToDeleteRows = false;
            this.gridTaskList.AllowUserToResizeRows = false;
            this.gridTaskList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridTaskList.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridTaskList.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridTaskList.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colInclude,
            this.colLabel,
            this.colType});
            this.gridTaskList.GridColor = System.Drawing.SystemColors.Control;
            this.gridTaskList.Location = new System.Drawing.Point(0, 31);
            this.gridTaskList.Name = "gridTaskList";
            this.gridTaskList.RowHeadersVisible = false;
            this.gridTaskList.ShowRowNumbers = false;
            this.gridTaskList.Size = new System.Drawing.Size(600, 369);
            this.gridTaskList.TabIndex = 8;
            this.gridTaskList.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridTaskList_CellValueChanged);
            this.gridTaskList.CurrentCellDirtyStateChanged += new System.EventHandler(this.gridTaskList_CurrentCellDirtyStateChanged);
            // 
            // colInclude
            // 
            this.colInclude.HeaderText = "Include";
            this.colInclude.Name = "colInclude";
            this.colInclude.Width = 50;
            // 
            // colLabel
            // 
            this.colLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colLabel.HeaderText = "Label";
            this.colLabel.Name = "colLabel";
            // 
            // colType
            // 
            this.colType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colType.HeaderText = "Type";
            this.colType.Items.AddRange(new object[] {
            "Random",
            "Fixed"});
            this.colType.Name = "colType";
            // 
            // TaskFilterView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.gridTaskList);
            this.Controls.Add(this.linkRefresh);
            this.Controls.Add(this.lblTaskListInfo);
            this.Name = "TaskFilterView";
            this.Size = new System.Drawing.Size(600, 400);
            ((System.ComponentModel.ISupportInitialize)(this.gridTaskList)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
