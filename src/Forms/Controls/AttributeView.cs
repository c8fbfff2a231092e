/*
 * Lets the user edit an IAttributeInfo through three views: a grid of attributes (label, coding
 * method, rank order), a grid of levels for the attribute in the current row, and a list of
 * interactions. Initialize or RefreshDisplay stores the info object, then the Load methods rebuild
 * the views from it. Cell edits and toolbar commands write straight back through the
 * IAttributeInfo setters, then reload whichever views depend on the changed value. While the Load
 * methods fill the grids, the bLoading flag blocks the change handlers, so loading never writes
 * back. AttributeInfo stays null until Initialize runs, so every load and handler needs that call
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATEC;
using BRASATEC.Data.Conjoint;
using BRASATEC.Forms;

namespace BRASATEC.Forms.Controls
{
    public partial class AttributeView : UserControl
    {
        /// <summary>
        /// filled in with a value of "true" to show coding method or "false" to hide it.
        /// </summary>
        [System.ComponentModel.DefaultValue("true")]
        public bool ShowCodingMethods
        {
            get
            {
                // Column 1 is the coding-method combo column, in the order the columns are added
                // to the attribute grid.
                return gridAttributes.Columns[1].Visible;
            }
            set
            {
                gridAttributes.Columns[1].Visible = value;
            }
        }

        /// <summary>
        /// true to show the ranking order, false to hide it
        /// </summary>
        [System.ComponentModel.DefaultValue("true")]
        public bool ShowRankOrders
        {
            get
            {
                // Column 2 is the rank-order combo column.
                return gridAttributes.Columns[2].Visible;
            }
            set
            {
                gridAttributes.Columns[2].Visible = value;
            }
        }

        
        /// <summary>
        /// filled in with a value of "true" to show the interactions, or "false" to hide them.
        /// </summary>
        [System.ComponentModel.DefaultValue("true")]
        public bool ShowInteractions
        {
            get
            {
                // Panel2 holds both the interactions list and its toolbar, so collapsing it hides
                // both. This is separate from the show/hide toolbar button, which only moves the
                // splitter.
                return !splitContainerAttInt.Panel2Collapsed;
            }
            set
            {
                splitContainerAttInt.Panel2Collapsed = !value;
            }
        }

        [System.ComponentModel.DefaultValue("false")]
        public bool ReadOnly
        {
            get
            {
                // Only the attribute grid is affected; the level grid, the interaction list and
                // the toolbar commands stay editable.
                return this.gridAttributes.ReadOnly;
            }
            set
            {
                this.gridAttributes.ReadOnly = value;
            }
        }

        public AttributeView()
        {
            // Only builds the controls; nothing can be loaded until Initialize supplies the
            // attribute info.
            InitializeComponent();
        }
        
        public void Initialize(IAttributeInfo attinfo, IEnumerable<ToolStripItem> colAdditionalTasks, EventHandler funcImportLevels)
        {
            // Stores the info object, hides the change-all menu items for methods this info does
            // not offer, and adds the caller's extra menu items. It wires or hides the import
            // button, then loads attributes (which also loads the current attribute's levels) and
            // interactions.
            AttributeInfo = attinfo;
            // Available, unlike Enabled, removes the item from the drop-down entirely, so only the
            // methods the info offers are listed.
            menuChangeAllPartWorth.Available	= AttributeInfo.AvailableCodingMethods.Contains(AttributeCodingMethod.PartWorth);
            menuChangeAllLinear.Available		= AttributeInfo.AvailableCodingMethods.Contains(AttributeCodingMethod.Linear);
            menuChangeAllUserSpecified.Available	= AttributeInfo.AvailableCodingMethods.Contains(AttributeCodingMethod.UserSpecified);
            menuChangeAllLogLinear.Available		= AttributeInfo.AvailableCodingMethods.Contains(AttributeCodingMethod.LogLinear);
            menuChangeAllPiecewise.Available        = AttributeInfo.AvailableCodingMethods.Contains(AttributeCodingMethod.Piecewise);
            menuChangeAllExcluded.Available		= AttributeInfo.AvailableCodingMethods.Contains(AttributeCodingMethod.Excluded);
            if (colAdditionalTasks != null)
            {
                foreach (ToolStripItem menu in colAdditionalTasks)
                {
                    // The Contains check lets Initialize be called again with the same items
                    // without listing them twice in the Other Tasks drop-down.
                    if (!tsbtOtherTasks.DropDownItems.Contains(menu))
                        tsbtOtherTasks.DropDownItems.Add(menu);
                }
            }
            if (funcImportLevels != null)
            {
                // The import action belongs to the caller; without a handler the button is not
                // shown at all.
                tsbtImportLevels.Available	= true;
                tsbtImportLevels.Click		+= funcImportLevels;
            }
            else
            {
                tsbtImportLevels.Available	= false;
            }

            LoadAttributeInformation();
            LoadInteractionInformation();
        }
        
        public void RefreshDisplay(IAttributeInfo attinfo = null)
        {
            if (attinfo != null)
            {
                // With no argument, the current info object is reloaded, so changes made to it
                // elsewhere become visible.
                AttributeInfo = attinfo;
            }
            // The row indexes are saved before reloading because the reload clears both grids; a
            // saved row past the new row count is not selected again.
            int attSelect, levSelect;
            //get current cells and save them
            attSelect = gridAttributes.CurrentCellAddress.Y;
            levSelect = gridLevels.CurrentCellAddress.Y;
            LoadAttributeInformation();
            LoadInteractionInformation();
            //set the saved cells to the current cells
            if (attSelect >= 0 && attSelect < gridAttributes.RowCount)
                gridAttributes[0, attSelect].Selected	= true;
            if (levSelect >= 0 && levSelect < gridLevels.RowCount)
                gridLevels[0, levSelect].Selected		= true;
        }

        private void LoadAttributeInformation()
        {
            // The flag stays set while the rows are filled, so the value assignments below do not
            // go back through gridAttributes_CellValueChanged into AttributeInfo.
            bLoading = true;

            // Create item HelperBoxes for attribute coding methods and rank orders
            {
                DataGridViewComboBoxColumn comboboxes = gridAttributes.Columns[1] as DataGridViewComboBoxColumn;
                // The combo items are rebuilt on each load, because the set of available coding
                // methods comes from whichever info object is current.
                DataGridViewComboBoxHelper<AttributeCodingMethod>.CreateHelpers(ref comboboxes, AttributeInfo.AvailableCodingMethods);
            }
            {
                DataGridViewComboBoxColumn comboboxes = gridAttributes.Columns[2] as DataGridViewComboBoxColumn;
                // Rank orders are not filtered: every AttributeRankOrder value is offered.
                DataGridViewComboBoxHelper<AttributeRankOrder>.CreateHelpers(ref comboboxes, EnumerationExtensions.GetValues<AttributeRankOrder>());
            }

            gridAttributes.Rows.Clear();
            int attcount = AttributeInfo.AttributeCount;
            // Setting RowCount creates empty rows that the loop then fills; with zero attributes
            // the grid stays empty and the loop does not run.
            gridAttributes.RowCount = attcount;
            for (int iAtt = 0; iAtt < attcount; iAtt++)
            {
                gridAttributes[0, iAtt].Value = AttributeInfo.GetAttributeLabel(iAtt);
                gridAttributes[1, iAtt].Value = AttributeInfo.GetAttributeCodingMethod(iAtt);
                gridAttributes[2, iAtt].Value = AttributeInfo.GetAttributeRankOrder(iAtt);
            }
            bLoading = false;
            // Called directly so the level grid follows the attribute now current, even when the
            // reload leaves the current cell address unchanged.
            gridAttributes_CurrentCellChanged(this, EventArgs.Empty);
        }
        private void LoadLevelInformation(int iAtt)
        {
            // Fills the level grid for attribute iAtt. The value column is shown only for Linear,
            // and the whole grid is hidden for Excluded. For UserSpecified the grid is left empty,
            // and the visibility of the grid and its value column stays as the previous attribute
            // left it.
            bLoading = true;
            gridLevels.Rows.Clear();
            AttributeCodingMethod method = AttributeInfo.GetAttributeCodingMethod(iAtt);

            if (method != AttributeCodingMethod.UserSpecified)
            {
                gridLevels.Columns[1].Visible = (method == AttributeCodingMethod.Linear);
                gridLevels.Visible = !(method == AttributeCodingMethod.Excluded);
                int levelcount = AttributeInfo.GetAttributeLevelCount(iAtt);
                gridLevels.RowCount = levelcount;
                for (int iLev = 0; iLev < levelcount; iLev++)
                {
                    gridLevels[0, iLev].Value = AttributeInfo.GetAttributeLevelLabel(iAtt, iLev);
                    gridLevels[1, iLev].Value = AttributeInfo.GetAttributeLevelValue(iAtt, iLev, false);
                }
            }
            // Copying and pasting levels is turned off for UserSpecified, since that method lists
            // no level rows. Pasting values is allowed only for Linear, the one method that shows
            // the value column.
            tsbtCopyLevLabels.Enabled = !(method == AttributeCodingMethod.UserSpecified);
            tsbtPasteLev.Enabled = !(method == AttributeCodingMethod.UserSpecified);
            menuPasteLevelValues.Enabled = (method == AttributeCodingMethod.Linear);
            bLoading = false;
        }

        private void LoadInteractionInformation()
        {
            // Clearing the items also clears the selection, which is why the selection handler is
            // run again at the end to update Edit and Remove.
            lvInteractions.Items.Clear();
            int intcount = AttributeInfo.InteractionCount;
            for (int iInt = 0; iInt < intcount; iInt++)
            {
                // The two attribute indexes start at 0 only because ref arguments must be
                // assigned; GetInteraction sets them.
                int att1 = 0, att2 = 0;
                AttributeInfo.GetInteraction(iInt, ref att1, ref att2);
                lvInteractions.Items.Add(new ListViewItem(new string[]{AttributeInfo.GetAttributeSummary(att1), AttributeInfo.GetAttributeSummary(att2), AttributeInfo.GetInteractionTermCount(iInt).ToString()}));
            }
            if (intcount > 0)
                tslblInteractionTotals.Text	= string.Format("[{0} interaction(s), {1} total interaction terms]", intcount, AttributeInfo.GetTotalInteractionTerms());
            else
                tslblInteractionTotals.Text	= string.Empty;

            lvInteractions_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void gridAttributes_CurrentCellChanged(object sender, EventArgs e)
        {
            // CurrentCell is null when the grid is empty or its current cell has been cleared; the
            // level grid then keeps whatever it showed before.
            if (gridAttributes.CurrentCell != null)
                LoadLevelInformation(gridAttributes.CurrentCellAddress.Y);
        }

        private void gridAttributes_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes made by the Load methods are skipped here; only user edits and pasted values
            // reach AttributeInfo.
            if (bLoading)
                return;
            int iAtt = e.RowIndex;
            // A row index of -1 is a header cell and carries no attribute.
            if (iAtt != -1)
            {
                switch (e.ColumnIndex)
                {
                    case 0: // label
                        {
                            string val = string.Empty;
                            // An empty or cleared cell gives null or DBNull, which is stored as an
                            // empty label.
                            if (gridAttributes[0, iAtt].Value != null && gridAttributes[0, iAtt].Value		!= DBNull.Value)
                                val = (string)gridAttributes[0, iAtt].Value;
                            AttributeInfo.SetAttributeLabel(iAtt, val);
                            // The interaction list is rebuilt because its first two columns show
                            // GetAttributeSummary text for the attributes involved.
                            LoadInteractionInformation();
                        }
                        break;
                    case 1: // coding method
                        AttributeInfo.SetAttributeCodingMethod(iAtt, (AttributeCodingMethod)gridAttributes[1, iAtt].Value);
                        // Levels are reloaded because the coding method decides which level rows,
                        // columns and buttons appear. Interactions are reloaded so their summaries
                        // and term counts are read again.
                        LoadLevelInformation(iAtt);
                        LoadInteractionInformation();
                        break;
                    case 2: // rank order
                        // Rank order affects neither the levels nor the interaction views, so
                        // nothing is reloaded.
                        AttributeInfo.SetAttributeRankOrder(iAtt, (AttributeRankOrder)gridAttributes[2, iAtt].Value);
                        break;
                }
            }
        }

        private void gridAttributes_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // A combo cell normally commits only when focus leaves the cell. Committing on the
            // first dirty change makes CellValueChanged fire as soon as a new item is picked.
            gridAttributes.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void menuChangeAllPartWorth_Click(object sender, EventArgs e)
        {
            // Sets every attribute to PartWorth, then reloads both views. LoadAttributeInformation
            // also reloads the current attribute's levels, so the level grid follows the new
            // method. The other change-all handlers below work the same way.
            int count = AttributeInfo.AttributeCount;
            for (int iAtt = 0; iAtt < count; iAtt++)
                AttributeInfo.SetAttributeCodingMethod(iAtt, AttributeCodingMethod.PartWorth);
            LoadAttributeInformation();
            LoadInteractionInformation();
        }

        private void menuChangeAllLinear_Click(object sender, EventArgs e)
        {
            int count = AttributeInfo.AttributeCount;
            for (int iAtt = 0; iAtt < count; iAtt++)
                AttributeInfo.SetAttributeCodingMethod(iAtt, AttributeCodingMethod.Linear);
            LoadAttributeInformation();
            LoadInteractionInformation();
        }

        private void menuChangeAllUserSpecified_Click(object sender, EventArgs e)
        {
            int count = AttributeInfo.AttributeCount;
            for (int iAtt = 0; iAtt < count; iAtt++)
                AttributeInfo.SetAttributeCodingMethod(iAtt, AttributeCodingMethod.UserSpecified);
            LoadAttributeInformation();
            LoadInteractionInformation();
        }

        private void menuChangeAllLogLinear_Click(object sender, EventArgs e)
        {
            int count = AttributeInfo.AttributeCount;
            for (int iAtt = 0; iAtt < count; iAtt++)
                AttributeInfo.SetAttributeCodingMethod(iAtt, AttributeCodingMethod.LogLinear);
            LoadAttributeInformation();
            LoadInteractionInformation();
        }

        private void menuChangeAllPiecewise_Click(object sender, EventArgs e)
        {
            int count = AttributeInfo.AttributeCount;
            for (int iAtt = 0; iAtt < count; iAtt++)
                AttributeInfo.SetAttributeCodingMethod(iAtt, AttributeCodingMethod.Piecewise);
            LoadAttributeInformation();
            LoadInteractionInformation();
        }

        private void menuChangeAllExcluded_Click(object sender, EventArgs e)
        {
            // After this, each attribute is Excluded, so the level grid is hidden for whichever
            // row is current.
            int count = AttributeInfo.AttributeCount;
            for (int iAtt = 0; iAtt < count; iAtt++)
                AttributeInfo.SetAttributeCodingMethod(iAtt, AttributeCodingMethod.Excluded);
            LoadAttributeInformation();
            LoadInteractionInformation();
        }

        /// <summary>
        /// True only while LoadAttributeInformation or LoadLevelInformation fills a grid; both
        /// CellValueChanged handlers return early while it is set.
        /// </summary>
        private bool bLoading = false;
        /// <summary>
        /// The single data source for this control: every view is loaded from it and every edit is
        /// written into it.
        /// </summary>
        private BRASATEC.Data.Conjoint.IAttributeInfo AttributeInfo;

        private void btCopyAttLabels_Click(object sender, EventArgs e)
        {
            // Labels are copied one per line in row order; a null cell becomes an empty line in
            // string.Join.
            string[] rgs = new string[gridAttributes.RowCount];
            for (int i = 0; i < gridAttributes.RowCount; i++)
                rgs[i] = (string)gridAttributes[0, i].Value;
            Clipboard.SetText(string.Join(Environment.NewLine, rgs), TextDataFormat.UnicodeText);
        }

        private void btPasteAttLabels_Click(object sender, EventArgs e)
        {
            IDataObject objData = Clipboard.GetDataObject();
            // get the data, source, a string of values
            string str = objData.GetData(DataFormats.UnicodeText) as string;
            if (str == null)
                return;
            // Splitting on both CR and LF with empty entries removed handles CRLF line ends but
            // also drops blank lines. For example, "A\r\n\r\nB" gives A and B for rows 0 and 1.
            // Lines past the row count are ignored, and rows past the line count keep their
            // labels.
            string[] items = str.Split(new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < gridAttributes.RowCount && i < items.Length; i++)
                gridAttributes[0, i].Value	= items[i];
            // Clearing the current cell raises CurrentCellChanged with a null cell, so the level
            // grid keeps showing the attribute it showed before the paste.
            gridAttributes.CurrentCell = null;
        }

        private void gridLevels_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (bLoading)
                return;
            // The level grid always belongs to the attribute row that is current. If the attribute
            // grid has no current cell, Y is -1 and the edit is not stored.
            int iAtt = gridAttributes.CurrentCellAddress.Y;
            if (iAtt != -1)
            {
                int iLev = e.RowIndex;
                switch (e.ColumnIndex)
                {
                    case 0: // label
                        {
                            string val = string.Empty;
                            if (gridLevels[0, iLev].Value != null && gridLevels[0, iLev].Value != DBNull.Value)
                                val = (string)gridLevels[0,iLev].Value;
                            AttributeInfo.SetAttributeLevelLabel(iAtt, iLev, val);
                        }
                        break;
                    case 1: // value
                        // An empty value cell is not stored, so the attribute keeps its previous
                        // value for that level.
                        if (gridLevels[1, iLev].Value != null && gridLevels[1, iLev].Value != DBNull.Value)
                            AttributeInfo.SetAttributeLevelValue(iAtt, iLev, (double)gridLevels[1, iLev].Value);
                        break;
                }
            }
        }

        private void gridLevels_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
        }

        private void gridLevels_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Suppresses the grid's default error dialog and exception. The invalid text is not
            // committed, so no CellValueChanged reaches AttributeInfo.
            e.Cancel			= true;
            e.ThrowException	= false;
        }

        private void btCopyLevLabels_Click(object sender, EventArgs e)
        {
            // Same format as the attribute label copy: one level label per line.
            string[] rgs = new string[gridLevels.RowCount];
            for (int i = 0; i < gridLevels.RowCount; i++)
                rgs[i] = (string)gridLevels[0, i].Value;
            Clipboard.SetText(string.Join(Environment.NewLine, rgs), TextDataFormat.UnicodeText);
        }

        private void menuPasteLevelLabels_Click(object sender, EventArgs e)
        {
            IDataObject objData = Clipboard.GetDataObject();
            // get the data, source, a string of values
            string str = objData.GetData(DataFormats.UnicodeText) as string;
            if (str == null)
                return;
            string[] items = str.Split(new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < gridLevels.RowCount && i < items.Length; i++)
                gridLevels[0, i].Value	= items[i];
            gridLevels.CurrentCell	= null;
        }

        private void menuPasteLevelValues_Click(object sender, EventArgs e)
        {
            // Runs two passes: the first checks that each line parses as a double, the second
            // writes the values. The question is asked once for each line that does not parse, and
            // answering No to any of them stops before anything is written.
            IDataObject objData = Clipboard.GetDataObject();
            // get the data, source, a string of values
            string str = objData.GetData(DataFormats.UnicodeText) as string;
            if (str == null)
                return;
            string[] items = str.Split(new char[]{'\r','\n'}, StringSplitOptions.RemoveEmptyEntries);
            double d = 0;
            foreach (string item in items)
                if (!double.TryParse(item, out d))
                    if (MessageBox.Show("Some of the values on the clipboard are not numeric, and the corresponding level values will be set to zero.  Do you want to continue?",
                        "Paste", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        return;

            // Lines that fail to parse are written as 0. For example, "1.5", "abc" and "3", under
            // a culture that uses a dot for decimals, give 1.5, 0 and 3. Each write goes through
            // gridLevels_CellValueChanged into AttributeInfo.
            for (int i = 0; i < gridLevels.RowCount && i < items.Length; i++)
            {
                d	= 0;
                double.TryParse(items[i], out d);
                gridLevels[1, i].Value	= d;
            }
            gridLevels.CurrentCell	= null;
        }

        /// <summary>
        /// The splitter distance saved when the interactions are hidden, or -1 if they have never
        /// been hidden. It is used to restore the panel when they are shown again.
        /// </summary>
        private int iInteractionsPos	= -1;

        private void btShowHideInteractions_Click(object sender, EventArgs e)
        {
            // CheckOnClick flips Checked before Click runs, so Checked here is the new state: true
            // means show.
            if (tsbtShowHideInteractions.Checked)
            {
                tsbtShowHideInteractions.Image		= BRASATEC.Data.Properties.Resources.HideInteractions;
                // The saved position is restored only if it leaves more than 150 pixels for the
                // interactions panel; otherwise exactly 150 are left. For example, with a height
                // of 600, a saved 500 is not below 450, so the splitter goes to 450.
                if (iInteractionsPos != -1 && iInteractionsPos < splitContainerAttInt.Height - 150)
                    splitContainerAttInt.SplitterDistance	= iInteractionsPos;
                else
                    splitContainerAttInt.SplitterDistance	= splitContainerAttInt.Height - 150;
                splitContainerAttInt.IsSplitterFixed		= false;
            }
            else
            {
                tsbtShowHideInteractions.Image		= BRASATEC.Data.Properties.Resources.ShowInteractions;
                iInteractionsPos		= splitContainerAttInt.SplitterDistance;
                // When hidden, only the toolbar's height is left below the splitter (600 − 25 =
                // 575 with the default sizes). The splitter is then fixed so the panel cannot be
                // dragged open while hidden.
                splitContainerAttInt.SplitterDistance	= splitContainerAttInt.Height - toolStripIntTasks.Height;
                splitContainerAttInt.IsSplitterFixed	= true;
            }
        }

        private void lvInteractions_SizeChanged(object sender, EventArgs e)
        {
            // The two attribute columns share the width left after the parameters column and a
            // 20-pixel margin. For example, 798 − 120 − 20 = 658, so each column is 329 wide.
            int width		= lvInteractions.Width - columnParameters.Width - 20;
            columnIntAtt1.Width	= width / 2;
            columnIntAtt2.Width	= width / 2;
        }

        private void tsbtAddInteraction_Click(object sender, EventArgs e)
        {
            BRASATEC.Forms.InteractionForm frm = new BRASATEC.Forms.InteractionForm();
            frm.SetAddMode(AttributeInfo);
            // The list is rebuilt only when the dialog returns OK; a cancelled dialog leaves it
            // unchanged.
            if (frm.ShowDialog(this) == DialogResult.OK)
                LoadInteractionInformation();
        }

        private void tsbtEditInteraction_Click(object sender, EventArgs e)
        {
            if (lvInteractions.SelectedIndices.Count == 1)
            {
                BRASATEC.Forms.InteractionForm frm = new BRASATEC.Forms.InteractionForm();
                // List positions match interaction indexes, because LoadInteractionInformation
                // adds one item per interaction in index order.
                frm.SetEditMode(AttributeInfo, lvInteractions.SelectedIndices[0]);
                if (frm.ShowDialog(this) == DialogResult.OK)
                    LoadInteractionInformation();
            }
        }

        private void tsbtRemoveInteraction_Click(object sender, EventArgs e)
        {
            if (lvInteractions.SelectedIndices.Count > 0)
            {
                if (MessageBox.Show("This will remove the selected interaction(s).  Are you sure?", "Remove Interactions",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The selection is walked from last to first, so each removal leaves the lower
                    // selected indexes pointing at the same interactions. For example, with 1 and
                    // 3 selected, 3 is removed before 1.
                    for (int i = lvInteractions.SelectedIndices.Count - 1; i >= 0; i--)
                        AttributeInfo.RemoveInteraction(lvInteractions.SelectedIndices[i]);
                    LoadInteractionInformation();
                }
            }
        }

        private void lvInteractions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Edit needs exactly one selected interaction; Remove accepts any number above zero.
            tsbtEditInteraction.Enabled		= (lvInteractions.SelectedIndices.Count == 1);
            tsbtRemoveInteraction.Enabled	= (lvInteractions.SelectedIndices.Count > 0);
        }

        private void lvInteractions_DoubleClick(object sender, EventArgs e)
        {
            // Unlike the Edit button, a double-click with several rows selected still opens the
            // first selected interaction.
            if (lvInteractions.SelectedIndices.Count > 0)
            {
                BRASATEC.Forms.InteractionForm frm = new BRASATEC.Forms.InteractionForm();
                frm.SetEditMode(AttributeInfo, lvInteractions.SelectedIndices[0]);
                if (frm.ShowDialog(this) == DialogResult.OK)
                    LoadInteractionInformation();
            }
        }
    }
}
