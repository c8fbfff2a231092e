/*
 * Modal dialog that picks two different attributes for an interaction, built in code. Callers must
 * call SetAddMode or SetEditMode before showing it: these fill both combo boxes from the attribute
 * info and keep that info for btOK_Click. Both lists hold the same labels in attribute order, so
 * each SelectedIndex is the attribute index that is passed on. The attribute info is changed only
 * when OK is clicked; Cancel leaves it as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BRASATEC.Data.Conjoint;

namespace BRASATEC.Forms
{
    /// <summary>
    /// Picks the two attributes of an interaction. On OK it adds the interaction, or in edit mode
    /// changes the one it was opened on, through the attribute info.
    /// </summary>
    public class InteractionForm : Form
    {
        private readonly ComboBox cbAttribute1 = new ComboBox();
        private readonly ComboBox cbAttribute2 = new ComboBox();
        private readonly Button btOK = new Button();
        private readonly Button btCancel = new Button();

        /// <summary>
        /// Set by FillAttributes and used only when OK is clicked.
        /// </summary>
        private IAttributeInfo AttributeInfo;

        // -1 in add mode, otherwise the interaction being edited.
        private int iInteraction = -1;

        public InteractionForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(320, 110);

            Label lblAttribute1 = new Label { Text = "Attribute 1", Location = new Point(10, 13), AutoSize = true };
            Label lblAttribute2 = new Label { Text = "Attribute 2", Location = new Point(10, 43), AutoSize = true };

            this.cbAttribute1.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbAttribute1.SetBounds(90, 10, 220, 21);
            this.cbAttribute2.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbAttribute2.SetBounds(90, 40, 220, 21);
            // Both combos share one handler, so any change in either one rechecks whether OK may
            // be enabled.
            this.cbAttribute1.SelectedIndexChanged += cbAttribute_SelectedIndexChanged;
            this.cbAttribute2.SelectedIndexChanged += cbAttribute_SelectedIndexChanged;

            this.btOK.Text = "OK";
            this.btOK.SetBounds(154, 75, 75, 23);
            this.btOK.Click += btOK_Click;
            this.btCancel.Text = "Cancel";
            this.btCancel.SetBounds(235, 75, 75, 23);
            // Cancel closes through its DialogResult alone, without any handler, so nothing is
            // written.
            this.btCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.btOK;
            this.CancelButton = this.btCancel;
            this.Controls.AddRange(new Control[] { lblAttribute1, this.cbAttribute1, lblAttribute2, this.cbAttribute2, this.btOK, this.btCancel });
        }

        public void SetAddMode(IAttributeInfo attinfo)
        {
            this.Text = "Add Interaction";
            this.iInteraction = -1;
            // The -1 set just above tells btOK_Click to add rather than replace.
            this.FillAttributes(attinfo);
        }

        public void SetEditMode(IAttributeInfo attinfo, int iIdx)
        {
            this.Text = "Edit Interaction";
            this.iInteraction = iIdx;
            this.FillAttributes(attinfo);

            int iAtt1 = 0, iAtt2 = 0;
            // Fills both indices by ref. Setting each SelectedIndex then fires the change handler;
            // after the first assignment the second combo is still -1, so OK stays disabled until
            // both are set and differ.
            attinfo.GetInteraction(iIdx, ref iAtt1, ref iAtt2);
            this.cbAttribute1.SelectedIndex = iAtt1;
            this.cbAttribute2.SelectedIndex = iAtt2;
        }

        private void FillAttributes(IAttributeInfo attinfo)
        {
            this.AttributeInfo = attinfo;
            this.cbAttribute1.Items.Clear();
            this.cbAttribute2.Items.Clear();
            for (int i = 0; i < attinfo.AttributeCount; i++)
            {
                this.cbAttribute1.Items.Add(attinfo.GetAttributeLabel(i));
                this.cbAttribute2.Items.Add(attinfo.GetAttributeLabel(i));
            }
            // Each fill starts with OK disabled, so a reused dialog cannot confirm until a valid
            // pair is chosen again.
            this.btOK.Enabled = false;
        }

        /// <summary>
        /// OK needs two different attributes.
        /// </summary>
        private void cbAttribute_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both combos must have a choice and the choices must differ: 1 and 1 leaves OK
            // disabled, while 0 and 2 enables it.
            this.btOK.Enabled = this.cbAttribute1.SelectedIndex >= 0 && this.cbAttribute2.SelectedIndex >= 0 &&
                this.cbAttribute1.SelectedIndex != this.cbAttribute2.SelectedIndex;
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            if (this.iInteraction == -1)
                this.AttributeInfo.AddInteraction(this.cbAttribute1.SelectedIndex, this.cbAttribute2.SelectedIndex);
            else
                this.AttributeInfo.SetInteraction(this.iInteraction, this.cbAttribute1.SelectedIndex, this.cbAttribute2.SelectedIndex);
            // OK has no DialogResult of its own, so the modal dialog closes only here, after the
            // attribute info has been updated.
            this.DialogResult = DialogResult.OK;
        }
    }
}
