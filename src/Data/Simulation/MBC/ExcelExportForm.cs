/*
 * Dialog that collects the options for creating an Excel simulator: dependent-variable utilities,
 * segmentation variables and respondent weights. After construction the caller must call
 * Initialize to fill the three child views, subscribe to Create, and then show the form. Pressing
 * Create, or Enter since it is the accept button, passes the chosen segmentation variables to
 * subscribers and then closes the dialog. Cancel, or Escape, only closes it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BRASATEC.Forms.Controls;
using BRASATEC.Forms.Controls.MBC;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Utilities;
using BRASATEC.Data;
using BRASATEC.Forms;

namespace BRASATEC.Data.Simulation.MBC
{
    public class ExcelExportForm : Form
    {
        /// <summary>
        /// Subscribers receive only the segmentation variable indices from the segment view; the
        /// utility and weight selections are not part of the argument.
        /// </summary>
        public delegate void CreateHandler(IEnumerable<int> segmentationvariables);
        public event CreateHandler Create;

        private System.ComponentModel.IContainer components = null;
        private GroupPanel groupRespWeights;
        private RespondentWeightMiniView viewRespondentWeights;
        private GroupPanel panelDepVars;
        private UtilitySelectionView viewUtilitySelection;
        private GroupPanel groupSegments;
        private Button btCreate;
        private Button btCancel;
        private ExcelSegmentMiniView viewSegmentVar;
        private Label lblSegments;
        private TableLayoutPanel table;
        private TableLayoutPanel tableSegments;

        #region Initialization

        public ExcelExportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run before the form is shown so the child views have data. The scenario supplies
        /// both the utility selection context and, through Settings.RespondentWeightInfo, the
        /// initial weight choice.
        /// </summary>
        public void Initialize(IMBCScenario scenario, IVariableInfo varinfo, 
            IUtilityManager utilmgr, IDemographicData demographics)
        {
            viewUtilitySelection.Initialize(varinfo, utilmgr, scenario);
            viewSegmentVar.Initialize(demographics);
            viewRespondentWeights.Initialize(demographics, scenario.Settings.RespondentWeightInfo);
        }

        #endregion

        #region UI Events

        private void btCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btCreate_Click(object sender, EventArgs e)
        {
            if (Create != null)
            {
                // The wait cursor is shown while the handler runs synchronously on the UI thread.
                Cursor = Cursors.WaitCursor;
                Create(viewSegmentVar.SegmentationVariables);
                Cursor = Cursors.Default;
            }
            // The form closes whether or not anyone subscribed, so with no handler this button
            // behaves like Cancel.
            Close();
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.groupRespWeights = new GroupPanel();
            this.viewRespondentWeights = new RespondentWeightMiniView();
            this.panelDepVars = new GroupPanel();
            this.viewUtilitySelection = new UtilitySelectionView();
            this.groupSegments = new GroupPanel();
            this.tableSegments = new TableLayoutPanel();
            this.lblSegments = new Label();
            this.viewSegmentVar = new ExcelSegmentMiniView();
            this.btCreate = new Button();
            this.btCancel = new Button();
            this.table = new TableLayoutPanel();
            this.groupRespWeights.SuspendLayout();
            this.panelDepVars.SuspendLayout();
            this.groupSegments.SuspendLayout();
            this.tableSegments.SuspendLayout();
            this.table.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupRespWeights
            // 
            this.groupRespWeights.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupRespWeights.BackColor = System.Drawing.SystemColors.Window;
            this.table.SetColumnSpan(this.groupRespWeights, 2);
            this.groupRespWeights.Controls.Add(this.viewRespondentWeights);
            this.groupRespWeights.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupRespWeights.Location = new System.Drawing.Point(0, 473);
            this.groupRespWeights.Margin = new Padding(0, 5, 0, 0);
            this.groupRespWeights.Name = "groupRespWeights";
            this.groupRespWeights.ShowClose = false;
            this.groupRespWeights.Size = new System.Drawing.Size(676, 50);
            this.groupRespWeights.StartColor = System.Drawing.SystemColors.Control;
            this.groupRespWeights.TabIndex = 2;
            this.groupRespWeights.TabStop = false;
            this.groupRespWeights.Text = "Respondent Weights";
            // 
            // viewRespondentWeights
            // 
            this.viewRespondentWeights.Location = new System.Drawing.Point(3, 23);
            this.viewRespondentWeights.Name = "viewRespondentWeights";
            this.viewRespondentWeights.NoneText = "Do not weight respondents";
            this.viewRespondentWeights.Size = new System.Drawing.Size(400, 21);
            this.viewRespondentWeights.TabIndex = 0;
            // 
            // panelDepVars
            // 
            this.panelDepVars.BackColor = System.Drawing.SystemColors.Window;
            this.table.SetColumnSpan(this.panelDepVars, 2);
            this.panelDepVars.Controls.Add(this.viewUtilitySelection);
            this.panelDepVars.Dock = DockStyle.Fill;
            this.panelDepVars.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.panelDepVars.Location = new System.Drawing.Point(0, 0);
            this.panelDepVars.Margin = new Padding(0);
            this.panelDepVars.Name = "panelDepVars";
            this.panelDepVars.ShowClose = false;
            this.panelDepVars.Size = new System.Drawing.Size(676, 269);
            this.panelDepVars.StartColor = System.Drawing.SystemColors.Control;
            this.panelDepVars.TabIndex = 0;
            this.panelDepVars.TabStop = false;
            this.panelDepVars.Text = "Dependent Variable Utilities";
            // 
            // viewUtilitySelection
            // 
            this.viewUtilitySelection.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.viewUtilitySelection.Location = new System.Drawing.Point(3, 23);
            this.viewUtilitySelection.Name = "viewUtilitySelection";
            this.viewUtilitySelection.Size = new System.Drawing.Size(670, 243);
            this.viewUtilitySelection.TabIndex = 0;
            // 
            // groupSegments
            // 
            this.groupSegments.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupSegments.BackColor = System.Drawing.SystemColors.Window;
            this.table.SetColumnSpan(this.groupSegments, 2);
            this.groupSegments.Controls.Add(this.tableSegments);
            this.groupSegments.EndColor = System.Drawing.SystemColors.ControlLightLight;
            this.groupSegments.Location = new System.Drawing.Point(0, 274);
            this.groupSegments.Margin = new Padding(0, 5, 0, 0);
            this.groupSegments.Name = "groupSegments";
            this.groupSegments.ShowClose = false;
            this.groupSegments.Size = new System.Drawing.Size(676, 194);
            this.groupSegments.StartColor = System.Drawing.SystemColors.Control;
            this.groupSegments.TabIndex = 1;
            this.groupSegments.TabStop = false;
            this.groupSegments.Text = "Respondent Segments";
            // 
            // tableSegments
            // 
            this.tableSegments.ColumnCount = 1;
            this.tableSegments.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableSegments.Controls.Add(this.lblSegments, 0, 0);
            this.tableSegments.Controls.Add(this.viewSegmentVar, 0, 1);
            this.tableSegments.Location = new System.Drawing.Point(3, 23);
            this.tableSegments.Margin = new Padding(0);
            this.tableSegments.Name = "tableSegments";
            this.tableSegments.RowCount = 2;
            this.tableSegments.RowStyles.Add(new RowStyle());
            this.tableSegments.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableSegments.Size = new System.Drawing.Size(670, 168);
            this.tableSegments.TabIndex = 0;
            // 
            // lblSegments
            // 
            this.lblSegments.AutoSize = true;
            this.lblSegments.Location = new System.Drawing.Point(3, 3);
            this.lblSegments.Margin = new Padding(3);
            this.lblSegments.Name = "lblSegments";
            this.lblSegments.Size = new System.Drawing.Size(170, 13);
            this.lblSegments.TabIndex = 0;
            this.lblSegments.Text = "Include as segmentation variables:";
            // 
            // viewSegmentVar
            // 
            this.viewSegmentVar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.viewSegmentVar.Location = new System.Drawing.Point(0, 19);
            this.viewSegmentVar.Margin = new Padding(0);
            this.viewSegmentVar.Name = "viewSegmentVar";
            this.viewSegmentVar.Size = new System.Drawing.Size(670, 149);
            this.viewSegmentVar.TabIndex = 1;
            // 
            // btCreate
            // 
            this.btCreate.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCreate.AutoSize = true;
            this.btCreate.Location = new System.Drawing.Point(520, 535);
            this.btCreate.Margin = new Padding(0, 12, 6, 0);
            this.btCreate.Name = "btCreate";
            this.btCreate.Size = new System.Drawing.Size(75, 23);
            this.btCreate.TabIndex = 3;
            this.btCreate.Text = "Create...";
            this.btCreate.UseVisualStyleBackColor = true;
            this.btCreate.Click += new EventHandler(this.btCreate_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btCancel.AutoSize = true;
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(601, 535);
            this.btCancel.Margin = new Padding(0, 12, 0, 0);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 4;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // table
            // 
            this.table.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.table.ColumnCount = 2;
            this.table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.table.ColumnStyles.Add(new ColumnStyle());
            this.table.Controls.Add(this.panelDepVars, 0, 0);
            this.table.Controls.Add(this.btCancel, 1, 3);
            this.table.Controls.Add(this.groupSegments, 0, 1);
            this.table.Controls.Add(this.btCreate, 0, 3);
            this.table.Controls.Add(this.groupRespWeights, 0, 2);
            this.table.Location = new System.Drawing.Point(9, 9);
            this.table.Margin = new Padding(0);
            this.table.Name = "table";
            this.table.RowCount = 4;
            this.table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.table.RowStyles.Add(new RowStyle());
            this.table.RowStyles.Add(new RowStyle());
            this.table.RowStyles.Add(new RowStyle());
            this.table.Size = new System.Drawing.Size(676, 558);
            this.table.TabIndex = 0;
            // 
            // ExcelExportForm
            // 
            this.AcceptButton = this.btCreate;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(694, 576);
            this.Controls.Add(this.table);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExcelExportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Create Excel Simulator";
            this.groupRespWeights.ResumeLayout(false);
            this.panelDepVars.ResumeLayout(false);
            this.groupSegments.ResumeLayout(false);
            this.tableSegments.ResumeLayout(false);
            this.tableSegments.PerformLayout();
            this.table.ResumeLayout(false);
            this.table.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
