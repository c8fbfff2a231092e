using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data.MBC;
using BRASATEC.Data.Simulation.MBC;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// Lists the netted variables; the selected net shows its label and the (dependent variable,
    /// category) pairs it adds up, checked. Every edit goes straight to INettedVariableInfo.
    /// </summary>
    public class NettedVariableView : UserControl
    {
        INettedVariableInfo NettedVarInfo;
        IVariableInfo VariableInfo;
        /// <summary>
        /// Every category of every dependent variable, in the order of clbCategories.
        /// </summary>
        List<NettedVariable.VariableCategoryPair> lstPairs = new List<NettedVariable.VariableCategoryPair>();
        /// <summary>
        /// Set while the controls are filled from a net, so the handlers do not write it back.
        /// </summary>
        bool bFilling;

        private ListBox lbNets;
        private Button btAdd;
        private Button btRemove;
        private TextBox txtLabel;
        private CheckedListBox clbCategories;

        public NettedVariableView()
        {
            // Sized first, so the anchored controls keep the bounds given below.
            Size = new System.Drawing.Size(520, 254);
            lbNets = new ListBox() { Name = "lbNets", IntegralHeight = false };
            lbNets.SetBounds(3, 22, 200, 200);
            lbNets.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            lbNets.SelectedIndexChanged += lbNets_SelectedIndexChanged;
            btAdd = new Button() { Name = "btAdd", Text = "Add" };
            btAdd.SetBounds(3, 228, 75, 23);
            btAdd.Click += btAdd_Click;
            btRemove = new Button() { Name = "btRemove", Text = "Remove" };
            btRemove.SetBounds(84, 228, 75, 23);
            btRemove.Click += btRemove_Click;
            btAdd.Anchor = btRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

            txtLabel = new TextBox() { Name = "txtLabel" };
            txtLabel.SetBounds(260, 22, 257, 20);
            txtLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtLabel.Validated += (o, e) => CommitLabel();
            txtLabel.KeyDown += (o, e) => { if (e.KeyCode == Keys.Enter) CommitLabel(); };
            clbCategories = new CheckedListBox() { Name = "clbCategories", CheckOnClick = true, IntegralHeight = false };
            clbCategories.SetBounds(214, 70, 303, 181);
            clbCategories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            clbCategories.ItemCheck += clbCategories_ItemCheck;

            Controls.AddRange(new Control[] {
                new Label() { Text = "Netted variables:", Left = 3, Top = 4, AutoSize = true }, lbNets, btAdd, btRemove,
                new Label() { Text = "Label:", Left = 214, Top = 25, AutoSize = true }, txtLabel,
                new Label() { Text = "Categories added up in the net:", Left = 214, Top = 52, AutoSize = true }, clbCategories });
        }

        public void Initialize(INettedVariableInfo netinfo, IVariableInfo varinfo)
        {
            NettedVarInfo = netinfo;
            VariableInfo = varinfo;
            FillCategories();
            FillNets(null);
        }

        /// <summary>
        /// Lists every category of every dependent variable. Filled again each time the view is
        /// shown, since the variables view may have changed them since.
        /// </summary>
        private void FillCategories()
        {
            lstPairs.Clear();
            bFilling = true;
            clbCategories.Items.Clear();
            foreach (int dv in VariableInfo.DependentVariables)
            {
                for (int c = 0; c < VariableInfo.GetVariableCategoryCount(dv); c++)
                {
                    lstPairs.Add(new NettedVariable.VariableCategoryPair() { Variable = dv, Category = c });
                    clbCategories.Items.Add(string.Format("{0}: {1}", VariableInfo.GetVariableLabel(dv), VariableInfo.GetVariableCategoryLabel(dv, c)));
                }
            }
            bFilling = false;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && VariableInfo != null)
            {
                FillCategories();
                FillNets(SelectedLabel);
            }
        }

        /// <summary>
        /// The label of the selected net, or null.
        /// </summary>
        private string SelectedLabel
        {
            get { return (string)lbNets.SelectedItem; }
        }

        /// <summary>
        /// Lists the nets and selects strLabel, or the first net when it is null.
        /// </summary>
        private void FillNets(string strLabel)
        {
            lbNets.Items.Clear();
            lbNets.Items.AddRange(NettedVarInfo.VariableLabels.ToArray());
            if (lbNets.Items.Count > 0)
            {
                lbNets.SelectedIndex = System.Math.Max(lbNets.Items.IndexOf(strLabel ?? lbNets.Items[0]), 0);
            }
            else
            {
                lbNets_SelectedIndexChanged(lbNets, EventArgs.Empty);
            }
        }

        private void lbNets_SelectedIndexChanged(object sender, EventArgs e)
        {
            NettedVariable net = (SelectedLabel == null) ? null : NettedVarInfo.GetVariable(SelectedLabel);
            bFilling = true;
            txtLabel.Text = (net == null) ? string.Empty : net.Label;
            for (int i = 0; i < lstPairs.Count; i++)
            {
                clbCategories.SetItemChecked(i, net != null && net.Contains(lstPairs[i]));
            }
            bFilling = false;
            txtLabel.Enabled = clbCategories.Enabled = btRemove.Enabled = (net != null);
        }

        private void btAdd_Click(object sender, EventArgs e)
        {
            string[] astrLabels = NettedVarInfo.VariableLabels.ToArray();
            int n = astrLabels.Length + 1;
            while (astrLabels.Contains(string.Format("Net {0}", n)))
            {
                n++;
            }
            string strLabel = string.Format("Net {0}", n);
            NettedVarInfo.AddVariable(new NettedVariable() { Label = strLabel, Categories = new NettedVariable.VariableCategoryPair[0] });
            FillNets(strLabel);
        }

        private void btRemove_Click(object sender, EventArgs e)
        {
            if (SelectedLabel == null)
                return;

            NettedVarInfo.RemoveVariable(SelectedLabel);
            FillNets(null);
        }

        /// <summary>
        /// ItemCheck comes before the check changes, so the new state is taken from e.
        /// </summary>
        private void clbCategories_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (bFilling || SelectedLabel == null)
                return;

            List<int> lstChecked = clbCategories.CheckedIndices.Cast<int>().Where(i => i != e.Index).ToList();
            if (e.NewValue == CheckState.Checked)
            {
                lstChecked.Add(e.Index);
            }

            NettedVariable net = NettedVarInfo.GetVariable(SelectedLabel);
            net.Categories = lstChecked.OrderBy(i => i)
                .Select(i => new NettedVariable.VariableCategoryPair() { Variable = lstPairs[i].Variable, Category = lstPairs[i].Category })
                .ToArray();
            NettedVarInfo.SetVariable(SelectedLabel, net);
        }

        /// <summary>
        /// Renames the selected net. A blank label, or one another net has, is not taken.
        /// </summary>
        private void CommitLabel()
        {
            if (bFilling || SelectedLabel == null)
                return;

            string strOld = SelectedLabel;
            string strNew = txtLabel.Text.Trim();
            if (strNew == strOld)
                return;

            if (strNew.Length == 0 || NettedVarInfo.VariableLabels.Contains(strNew))
            {
                txtLabel.Text = strOld;
                return;
            }

            NettedVariable net = NettedVarInfo.GetVariable(strOld);
            net.Label = strNew;
            NettedVarInfo.SetVariable(strOld, net);
            FillNets(strNew);
        }
    }
}
