using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BRASATEC.Data.MBC {
    ///<summary>A custom checkedlistbox that we use to represent conditional variables to the user,
    ///because it simplifies the UI.</summary>
    public class ConditionalVariableSelector : CheckedListBox {
        const int ItemHeightPadding = 3;
        const string RadioTag = "(o)";
        const string CheckTag = "[x]";

        StringFormat oAlign;

        bool bResettingOtherChecks;
        int iDepthCount;
        protected enum ItemType { Radio, Checkbox }

        protected class VarInfo {
            public int ListIndex { get; set; }
            public int VariableIndex { get; set; }
            public int NumCategories { get; set; }
        }
        protected List<VarInfo> lstVarInfo = new List<VarInfo>();

        ///<summary>An item's text as an object of its own: Mono keeps check states by item, so two
        ///categories with the same label would otherwise share one.</summary>
        protected class ItemText {
            public string Text { get; set; }
            public override string ToString() { return Text; }
        }

        public event EventHandler SelectionChanged;

        ///<summary>Overridden to ensure a valid DrawMode</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DrawMode DrawMode {
            get { return base.DrawMode; }
            set {
                if (value != System.Windows.Forms.DrawMode.OwnerDrawFixed)
                    throw new Exception("Invalid value for DrawMode property");
                base.DrawMode = value;
            }
        }

        ///<summary>Overridden to ensure a valid SelectionMode</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override SelectionMode SelectionMode {
            get { return base.SelectionMode; }
            set {
                if (value != System.Windows.Forms.SelectionMode.One)
                    throw new Exception("Invalid value for SelectionMode property");
                base.SelectionMode = value;
            }
        }

        ///<summary>Constructor.</summary>
        public ConditionalVariableSelector()
            : base() {
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.SelectionMode = System.Windows.Forms.SelectionMode.One;
            // Rows are the font height plus a few pixels, which leaves room for the radio and
            // checkbox glyphs.
            this.ItemHeight = this.FontHeight + ItemHeightPadding;
            this.IntegralHeight = false;

            CheckOnClick = true;

            oAlign = new StringFormat(StringFormat.GenericDefault);
            oAlign.LineAlignment = StringAlignment.Center;
        }

        ///<summary>Adds a radio button and its associated checkboxes, for the given variable</summary>
        ///<param name="iVarIdx">Index of the variable to add</param>
        ///<param name="astrCategories">Names of the categories for this variable</param>
        public void AddVariable(int iVarIdx, string strLabel, params string[] astrCategories) {
            // Layout rule: a radio item is followed directly by its NumCategories checkbox items.
            // For example, "None" at 0 and then a variable with three categories gives a radio at
            // 1 and checkboxes at 2 to 4.
            int iListIndex = Items.Add(new ItemText() { Text = RadioTag + strLabel });
            foreach (string strCategory in astrCategories)
                Items.Add(new ItemText() { Text = CheckTag + strCategory });
            lstVarInfo.Add(new VarInfo() { ListIndex = iListIndex, VariableIndex = iVarIdx, NumCategories = astrCategories.Length });
        }

        ///<summary>Clears the control. Must be done before new contents are added.</summary>
        ///<param name="bInsertNone">Whether to add a "None" variables (recommended)</param>
        public void Clear(bool bInsertNone) {
            Items.Clear();
            lstVarInfo.Clear();
            if (bInsertNone)
                AddVariable(-1, "None");
        }

        ///<summary>Sets the selected variable and categories</summary>
        ///<param name="iVarIdx">Index of the variable</param>
        ///<param name="abSelectedCategories">Boolean for each category, indicating whether or not it is selected</param>
        public void SetSelectedVariable(int iVarIdx, params bool[] abSelectedCategories) {
            // Variable indexes are expected to be unique; Single throws if two entries share one.
            IEnumerable<VarInfo> matches = lstVarInfo.Where(i => i.VariableIndex == iVarIdx);
            if (matches.Count() == 0) {
                // An unknown index falls back to "None" (-1). If Clear ran without inserting None,
                // nothing is selected.
                if (iVarIdx != -1)
                    SetSelectedVariable(-1, new bool[0]);
                return;
            }
            VarInfo vi = matches.Single();
            iDepthCount++;
            // Checking the radio first clears every other variable's checks by way of OnItemCheck,
            // before this variable's categories are set.
            SetItemChecked(vi.ListIndex, true);
            if (abSelectedCategories != null) {
                for (int i = 0; i < abSelectedCategories.Length; i++)
                    SetItemChecked(vi.ListIndex + i + 1, abSelectedCategories[i]);
            }
            this.TopIndex = vi.ListIndex;
            iDepthCount--;
        }

        ///<summary>Gets the selected variable and categories</summary>
        ///<param name="iVarIdx">Selected variable index</param>
        ///<param name="abSelectedCategories">Boolean for each category, indicating whether or not it is selected</param>
        public void GetSelectedVariable(ref int iVarIdx, ref bool[] abSelectedCategories) {
            int iIdx = -1;
            // The first checked item is always a radio, because checking a category also checks
            // its parent radio. Single throws if nothing is checked at all.
            for (int i = 0; i < this.Items.Count; i++) {
                if (GetItemChecked(i)) {
                    iIdx = i;
                    break;
                }
            }
            VarInfo vi = lstVarInfo.Where(i => i.ListIndex == iIdx).Single();
            iVarIdx = vi.VariableIndex;

            abSelectedCategories = new bool[vi.NumCategories];
            for (int i = 0; i < vi.NumCategories; i++)
                abSelectedCategories[i] = GetItemChecked(iIdx + i + 1);
        }

        protected override void OnDrawItem(DrawItemEventArgs e) {
            if (e.Index < 0 || e.Index > this.Items.Count - 1) {
                e.Graphics.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);
                return;
            }

            Rectangle bounds = e.Bounds;
            // The last item's rectangle is stretched to the bottom of the client area so that no
            // stale pixels are left below the final row when the list is shorter than the control.
            if (e.Index == Items.Count - 1)
                bounds.Height = this.ClientRectangle.Top + this.ClientRectangle.Height - e.Bounds.Top;
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), bounds);

            Brush foreBrush = this.ForeColor.IsSystemColor ? SystemBrushes.FromSystemColor(this.ForeColor) : new SolidBrush(this.ForeColor);
            if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled || (e.State & DrawItemState.Grayed) == DrawItemState.Grayed)
                foreBrush = SystemBrushes.GrayText;

            bool bChecked = GetItemChecked(e.Index);

            string strLabel;
            if (!string.IsNullOrEmpty(this.DisplayMember))
                //Doing this rather than Items[e.Index].ToString() because we're using a Key/Value pair,
                //and ToString() was returning the namespace in which that object was defined. The issue here is that
                //DisplayMember isn't the same as the item's ToString(); ToString is just ignoring the display member.
                strLabel = ((System.Data.DataRowView)Items[e.Index])[this.DisplayMember].ToString();
            else
                strLabel = Items[e.Index].ToString();

            Size szBox;
            Point ptBox;

            if (GetItemType(e.Index) == ItemType.Radio) {
                System.Windows.Forms.VisualStyles.RadioButtonState state = bChecked ?
                    System.Windows.Forms.VisualStyles.RadioButtonState.CheckedNormal :
                    System.Windows.Forms.VisualStyles.RadioButtonState.UncheckedNormal;
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled || (e.State & DrawItemState.Grayed) == DrawItemState.Grayed)
                    state = bChecked ?
                        System.Windows.Forms.VisualStyles.RadioButtonState.CheckedDisabled :
                        System.Windows.Forms.VisualStyles.RadioButtonState.UncheckedDisabled;

                szBox = System.Windows.Forms.RadioButtonRenderer.GetGlyphSize(e.Graphics, state);
                ptBox = e.Bounds.Location;
                ptBox.X += 4;
                ptBox.Y += (e.Bounds.Height - szBox.Height) / 2;
                System.Windows.Forms.RadioButtonRenderer.DrawRadioButton(e.Graphics, ptBox, state);
                // Drawing strips the prefix that GetItemType relies on, so the user never sees the
                // tag.
                strLabel = strLabel.Substring(RadioTag.Length);
            }
            else {
                System.Windows.Forms.VisualStyles.CheckBoxState state = bChecked ?
                    System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal :
                    System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
                if ((e.State & DrawItemState.Disabled) == DrawItemState.Disabled || (e.State & DrawItemState.Grayed) == DrawItemState.Grayed)
                    state = bChecked ?
                        System.Windows.Forms.VisualStyles.CheckBoxState.CheckedDisabled :
                        System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedDisabled;

                szBox = System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(e.Graphics, state);
                ptBox = e.Bounds.Location;
                ptBox.X += 20;
                ptBox.Y += (e.Bounds.Height - szBox.Height) / 2;
                System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(e.Graphics, ptBox, state);
                strLabel = strLabel.Substring(CheckTag.Length);
            }

            Rectangle rectText = new Rectangle(
                ptBox.X + szBox.Width + ItemHeightPadding, e.Bounds.Y,
                e.Bounds.Width - szBox.Width,
                e.Bounds.Height);
            e.Graphics.DrawString(strLabel, e.Font, foreBrush, rectText, oAlign);

            e.DrawFocusRectangle();
        }

        protected override void OnItemCheck(ItemCheckEventArgs ice) {
            base.OnItemCheck(ice);

            //If we've already handled the event (i.e. reaching here through recursion), return
            if (bResettingOtherChecks)
                return;

            iDepthCount++;

            //If we are checking off a radio, uncheck the others
            if (GetItemType(ice.Index) == ItemType.Radio) {
                // A radio cannot be unchecked by clicking it again; exactly one variable stays
                // selected, as with a real radio group.
                if (ice.NewValue == CheckState.Unchecked && ice.CurrentValue == CheckState.Checked)
                    ice.NewValue = CheckState.Checked;
                // SetItemChecked below re-enters OnItemCheck; this flag makes those nested calls
                // return at once, so unchecking the other radios never triggers the radio or
                // parent logic again.
                bResettingOtherChecks = true;
                for (int i = 0; i < this.Items.Count; i++) {
                    if (i != ice.Index && GetItemType(i) == ItemType.Radio) {
                        SetItemChecked(i, false);
                        // The checkboxes after a radio, up to the next radio, are that radio's
                        // categories, so they are cleared along with it.
                        for (int j = i + 1; j < this.Items.Count && GetItemType(j) == ItemType.Checkbox; j++)
                            SetItemChecked(j, false);
                    }
                }
                bResettingOtherChecks = false;
            }
            //If we are choosing a subitem, check the parent item too
            else if (GetItemType(ice.Index) == ItemType.Checkbox && ice.NewValue == CheckState.Checked) {
                // Walk back over sibling checkboxes to the owning radio. Checking it runs the
                // radio branch above, which clears every other variable, so picking a category
                // always switches the selection to its variable.
                int iParentIdx = ice.Index - 1;
                while (iParentIdx >= 0 && GetItemType(iParentIdx) == ItemType.Checkbox)
                    iParentIdx--;
                SetItemChecked(iParentIdx, true);
            }

            iDepthCount--;
        }

        protected override void OnSelectedIndexChanged(EventArgs e) {
            base.OnSelectedIndexChanged(e);
            // iDepthCount is above zero while this control changes checks itself, so
            // SelectionChanged fires only for changes that start outside it, once and not once per
            // item touched.
            if (iDepthCount == 0 && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        protected ItemType GetItemType(int iIdx) {
            // Item kind is read from the text prefix, so every item must be added through
            // AddVariable; any item without RadioTag or CheckTag makes drawing and check handling
            // throw.
            string s = Items[iIdx].ToString();
            if (s.StartsWith(RadioTag))
                return ItemType.Radio;
            else if (s.StartsWith(CheckTag))
                return ItemType.Checkbox;
            else throw new Exception("Invalid item type");
        }
    }
}
