using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BRASATEC.Data.Conjoint;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.Controls.CBC
{
    partial class ConstraintView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources      = new ComponentResourceManager(typeof(ConstraintView));
            this.lbConstraints = new System.Windows.Forms.ListBox();
            this.tools = new System.Windows.Forms.ToolStrip();
            this.tsbtAdd = new System.Windows.Forms.ToolStripSplitButton();
            this.menuWizard = new System.Windows.Forms.ToolStripMenuItem();
            this.menuGrid = new System.Windows.Forms.ToolStripMenuItem();
            this.tsbtRemove = new System.Windows.Forms.ToolStripButton();
            this.tools.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbConstraints
            // 
            this.lbConstraints.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbConstraints.IntegralHeight = false;
            this.lbConstraints.Location = new System.Drawing.Point(0, 25);
            this.lbConstraints.Name = "lbConstraints";
            this.lbConstraints.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbConstraints.Size = new System.Drawing.Size(500, 275);
            this.lbConstraints.TabIndex = 1;
            this.lbConstraints.SelectedIndexChanged += new System.EventHandler(this.lbConstraints_SelectedIndexChanged);
            // 
            // tools
            // 
            this.tools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.tools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtAdd,
            this.tsbtRemove});
            this.tools.Location = new System.Drawing.Point(0, 0);
            this.tools.Name = "tools";
            this.tools.Size = new System.Drawing.Size(500, 25);
            this.tools.TabIndex = 0;
            this.tools.Text = "tools";
            // 
            // tsbtAdd
            // 
            this.tsbtAdd.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuWizard,
            this.menuGrid});
            this.tsbtAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbtAdd.Image")));
            this.tsbtAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtAdd.Name = "tsbtAdd";
            this.tsbtAdd.Size = new System.Drawing.Size(70, 22);
            this.tsbtAdd.Text = "Add...";
            this.tsbtAdd.ButtonClick += new System.EventHandler(this.tsbtAdd_ButtonClick);
            // 
            // menuWizard
            // 
            this.menuWizard.Name = "menuWizard";
            this.menuWizard.Size = new System.Drawing.Size(174, 22);
            this.menuWizard.Text = "Add using wizard...";
            this.menuWizard.Click += new System.EventHandler(this.menuWizard_Click);
            // 
            // menuGrid
            // 
            this.menuGrid.Name = "menuGrid";
            this.menuGrid.Size = new System.Drawing.Size(174, 22);
            this.menuGrid.Text = "Add using grid...";
            this.menuGrid.Click += new System.EventHandler(this.menuGrid_Click);
            // 
            // tsbtRemove
            // 
            this.tsbtRemove.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRemove.Image")));
            this.tsbtRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRemove.Name = "tsbtRemove";
            this.tsbtRemove.Size = new System.Drawing.Size(70, 22);
            this.tsbtRemove.Text = "Remove";
            this.tsbtRemove.Click += new System.EventHandler(this.tsbtRemove_Click);
            // 
            // ConstraintView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.lbConstraints);
            this.Controls.Add(this.tools);
            this.Name = "ConstraintView";
            this.Size = new System.Drawing.Size(500, 300);
            this.tools.ResumeLayout(false);
            this.tools.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private ListBox lbConstraints;
        private ToolStrip tools;
        private ToolStripSplitButton tsbtAdd;
        private ToolStripMenuItem menuWizard;
        private ToolStripMenuItem menuGrid;
        private ToolStripButton tsbtRemove;
        #endregion
    }
}
