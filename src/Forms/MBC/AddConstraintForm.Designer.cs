namespace BRASATEC.Forms.MBC
{
    partial class AddConstraintForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTable = new System.Windows.Forms.TableLayoutPanel();
            this.lblSelectVariable = new System.Windows.Forms.Label();
            this.lblSelectOption = new System.Windows.Forms.Label();
            this.lbSecondOption = new System.Windows.Forms.ListBox();
            this.lbVariable = new System.Windows.Forms.ListBox();
            this.lbFirstOption = new System.Windows.Forms.ListBox();
            this.btClose = new System.Windows.Forms.Button();
            this.btAdd = new System.Windows.Forms.Button();
            this.toolTipText = new System.Windows.Forms.ToolTip(this.components);
            this.lblSummary = new System.Windows.Forms.Label();
            this.panelTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTable
            // 
            this.panelTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTable.ColumnCount = 3;
            this.panelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.panelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33F));
            this.panelTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.34F));
            this.panelTable.Controls.Add(this.lblSelectVariable, 0, 0);
            this.panelTable.Controls.Add(this.lblSelectOption, 1, 0);
            this.panelTable.Controls.Add(this.lbSecondOption, 2, 1);
            this.panelTable.Controls.Add(this.lbVariable, 0, 1);
            this.panelTable.Controls.Add(this.lbFirstOption, 1, 1);
            this.panelTable.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.panelTable.Location = new System.Drawing.Point(12, 12);
            this.panelTable.Name = "panelTable";
            this.panelTable.RowCount = 2;
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelTable.Size = new System.Drawing.Size(710, 312);
            this.panelTable.TabIndex = 12;
            // 
            // lblSelectVariable
            // 
            this.lblSelectVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectVariable.Location = new System.Drawing.Point(0, 0);
            this.lblSelectVariable.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectVariable.Name = "lblSelectVariable";
            this.lblSelectVariable.Size = new System.Drawing.Size(236, 16);
            this.lblSelectVariable.TabIndex = 2;
            this.lblSelectVariable.Text = "Select Variable";
            // 
            // lblSelectOption
            // 
            this.lblSelectOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectOption.Location = new System.Drawing.Point(236, 0);
            this.lblSelectOption.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectOption.Name = "lblSelectOption";
            this.lblSelectOption.Size = new System.Drawing.Size(236, 16);
            this.lblSelectOption.TabIndex = 3;
            this.lblSelectOption.Text = "Options";
            // 
            // lbSecondOption
            // 
            this.lbSecondOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSecondOption.Enabled = false;
            this.lbSecondOption.HorizontalScrollbar = true;
            this.lbSecondOption.IntegralHeight = false;
            this.lbSecondOption.Items.AddRange(new object[] {
            "Not available for current option"});
            this.lbSecondOption.Location = new System.Drawing.Point(472, 16);
            this.lbSecondOption.Margin = new System.Windows.Forms.Padding(0);
            this.lbSecondOption.Name = "lbSecondOption";
            this.lbSecondOption.Size = new System.Drawing.Size(238, 296);
            this.lbSecondOption.TabIndex = 6;
            this.lbSecondOption.SelectedIndexChanged += new System.EventHandler(this.lbSecondOption_SelectedIndexChanged);
            // 
            // lbVariable
            // 
            this.lbVariable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbVariable.HorizontalScrollbar = true;
            this.lbVariable.IntegralHeight = false;
            this.lbVariable.Location = new System.Drawing.Point(0, 16);
            this.lbVariable.Margin = new System.Windows.Forms.Padding(0);
            this.lbVariable.Name = "lbVariable";
            this.lbVariable.Size = new System.Drawing.Size(236, 296);
            this.lbVariable.TabIndex = 4;
            this.lbVariable.SelectedIndexChanged += new System.EventHandler(this.lbVariable_SelectedIndexChanged);
            // 
            // lbFirstOption
            // 
            this.lbFirstOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbFirstOption.Enabled = false;
            this.lbFirstOption.HorizontalScrollbar = true;
            this.lbFirstOption.IntegralHeight = false;
            this.lbFirstOption.Items.AddRange(new object[] {
            "No variable is selected"});
            this.lbFirstOption.Location = new System.Drawing.Point(236, 16);
            this.lbFirstOption.Margin = new System.Windows.Forms.Padding(0);
            this.lbFirstOption.Name = "lbFirstOption";
            this.lbFirstOption.Size = new System.Drawing.Size(236, 296);
            this.lbFirstOption.TabIndex = 5;
            this.lbFirstOption.SelectedIndexChanged += new System.EventHandler(this.lbFirstOption_SelectedIndexChanged);
            // 
            // btClose
            // 
            this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btClose.Location = new System.Drawing.Point(642, 330);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(72, 23);
            this.btClose.TabIndex = 10;
            this.btClose.Text = "Close";
            // 
            // btAdd
            // 
            this.btAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btAdd.Location = new System.Drawing.Point(564, 330);
            this.btAdd.Name = "btAdd";
            this.btAdd.Size = new System.Drawing.Size(72, 23);
            this.btAdd.TabIndex = 9;
            this.btAdd.Text = "Add";
            this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSummary.AutoSize = true;
            this.lblSummary.Location = new System.Drawing.Point(9, 335);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(373, 13);
            this.lblSummary.TabIndex = 13;
            this.lblSummary.Text = "Select options and click Add to create constraints.  Click Close when finished.";
            // 
            // AddConstraintForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this.btClose;
            this.ClientSize = new System.Drawing.Size(734, 366);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.panelTable);
            this.Controls.Add(this.btClose);
            this.Controls.Add(this.btAdd);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 400);
            this.Name = "AddConstraintForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Constraints";
            this.panelTable.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel panelTable;
        private System.Windows.Forms.Label lblSelectVariable;
        private System.Windows.Forms.Label lblSelectOption;
        private System.Windows.Forms.ListBox lbSecondOption;
        private System.Windows.Forms.ListBox lbVariable;
        private System.Windows.Forms.ListBox lbFirstOption;
        private System.Windows.Forms.Button btClose;
        private System.Windows.Forms.Button btAdd;
        private System.Windows.Forms.ToolTip toolTipText;
        private System.Windows.Forms.Label lblSummary;
    }
}
