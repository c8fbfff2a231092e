/*
 * Lets the user build preference constraints for one choice-based conjoint attribute and passes
 * them to a constraint store. The caller constructs the form and calls Initialize before it loads,
 * because Load and every handler read AttributeInfo. Selections cascade left to right: choosing an
 * attribute refills the option list, and choosing an option may refill the level-2 list. Each
 * handler calls the next list's handler directly and ends with UpdateSummary, so the Save button
 * and summary always match the current state. Three index arrays map visible rows back to
 * attribute and level numbers, and Save reads them to make one or more ConstraintInfo calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;

using BRASATEC.Data.Conjoint;
using BRASATEC.Data.CBC;

namespace BRASATEC.Forms.CBC
{
    /// <summary>
    /// Form for adding constraints for Choice Based Conjoint
    /// </summary>
    public class AddConstraintForm : Form
    {
        #region Fields

        /// <summary>
        /// Supplies attribute labels, coding methods, level counts and level labels. It is read on
        /// every selection change, so it must be set through Initialize before the form loads.
        /// </summary>
        private IAttributeInfo AttributeInfo;
        /// <summary>
        /// Receives the constraints created when Save is clicked; nothing is written to it while
        /// the user is only making selections.
        /// </summary>
        private IConstraintInfo ConstraintInfo;

        /// <summary>
        /// Indexed by master attribute number; holds that attribute's row in lbSelectAttribute, or
        /// -1 for Ratio attributes, which are not listed. For attributes [Categorical, Ratio,
        /// Linear] it holds [0, -1, 1].
        /// </summary>
        private int[] aiAttributeIndices;
        /// <summary>
        /// One entry per row of lbSelectOption. The two fixed rows hold -1. Later rows hold a level
        /// number for a Categorical attribute, or the master index of the other attribute for
        /// Monotone and Linear. CreateOptionList rebuilds it on every attribute change.
        /// </summary>
        private int[] aiIndicesToOption;
        /// <summary>
        /// One entry per row of lbSelectLevel2, holding the level number shown on that row; rebuilt
        /// by CreateLevel2List.
        /// </summary>
        private int[] aiIndicesToLevel2;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public AddConstraintForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialization
        /// </summary>
        public void Initialize(IAttributeInfo attributes, IConstraintInfo constraints)
        {
            // Only the references are stored here; the attribute list itself is built later, in
            // the Load handler.
            AttributeInfo = attributes;
            ConstraintInfo = constraints;
        }

        #endregion

        #region External Event Handlers

        /// <summary>
        /// Initialize the form
        /// </summary>
        private void AddConstraintForm_Load(object sender, EventArgs e)
        {
            // No row is selected yet, so the direct call takes the empty branch: it disables the
            // option and level-2 lists, disables Save and prompts for an attribute.
            lbSelectAttribute.Items.AddRange(CreateAttributeList());
            lbSelectAttribute_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Respond to attribute selection
        /// </summary>
        private void lbSelectAttribute_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbSelectAttribute.SelectedIndex > -1)
            {
                toolTipText.SetToolTip(lbSelectAttribute, lbSelectAttribute.Items[lbSelectAttribute.SelectedIndex].ToString());

                // Refilling the option list leaves it with no selection, so the direct call resets
                // the level-2 list and disables Save for the new attribute.
                lbSelectOption.Enabled = true;
                lbSelectOption.Items.Clear();
                lbSelectOption.Items.AddRange(CreateOptionList());
                lbSelectOption_SelectedIndexChanged(this, EventArgs.Empty);
            }
            else
            {
                // With no attribute selected, both dependent lists are disabled and show
                // placeholder rows, and Save stays off.
                toolTipText.SetToolTip(lbSelectAttribute, string.Empty);
                btSave.Enabled = false;

                lbSelectOption.Enabled = false;
                lbSelectOption.Items.Clear();
                lbSelectOption.Items.Add("No attribute is selected");

                lbSelectLevel2.Enabled = false;

                lbSelectLevel2.Items.Clear();
                lbSelectLevel2.Items.Add("Not available for current option");
            }

            UpdateSummary();
        }

        /// <summary>
        /// Respond to option selection
        /// </summary>
        private void lbSelectOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Enabled check stops the placeholder row "No attribute is selected" from being
            // treated as a real option.
            if (lbSelectOption.SelectedIndex > -1 && lbSelectOption.Enabled == true)
            {
                toolTipText.SetToolTip(lbSelectOption, lbSelectOption.Items[lbSelectOption.SelectedIndex].ToString());

                // Rows 0 and 1 constrain the whole attribute, so no second choice is needed and
                // Save can be enabled at once.
                if (lbSelectOption.SelectedIndex < 2)
                {
                    btSave.Enabled = true;

                    lbSelectLevel2.Enabled = false;

                    lbSelectLevel2.Items.Clear();
                    lbSelectLevel2.Items.Add("Not available for current option");
                }
                else
                {
                    // Rows from 2 on need a second level for a Categorical attribute. For Monotone
                    // and Linear attributes the row already names the other attribute, so Save is
                    // enabled directly.
                    int iAtt = IdxToAtt(lbSelectAttribute.SelectedIndex);

                    if (AttributeInfo.GetAttributeCodingMethod(iAtt) == AttributeCodingMethod.Categorical)
                    {
                        lbSelectLevel2.Enabled = true;

                        lbSelectLevel2.Items.Clear();
                        lbSelectLevel2.Items.AddRange(CreateLevel2List());

                        // The freshly filled level-2 list has no selection, so this call keeps
                        // Save disabled until a level is picked.
                        lbSelectLevel2_SelectedIndexChanged(this, EventArgs.Empty);
                    }
                    else
                    {
                        btSave.Enabled = true;

                        lbSelectLevel2.Enabled = false;

                        lbSelectLevel2.Items.Clear();
                        lbSelectLevel2.Items.Add("Not available for current option");
                    }
                }
            }
            else
            {
                toolTipText.SetToolTip(lbSelectOption, string.Empty);
                btSave.Enabled = false;

                lbSelectLevel2.Enabled = false;

                lbSelectLevel2.Items.Clear();
                lbSelectLevel2.Items.Add("Not available for current option");
            }

            UpdateSummary();
        }

        /// <summary>
        /// Respond to level 2 selection
        /// </summary>
        private void lbSelectLevel2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the list is disabled it holds only a placeholder; the option handler has
            // already set Save's state in that case.
            if (lbSelectLevel2.Enabled == true)
            {
                if (lbSelectLevel2.SelectedIndex > -1)
                {
                    btSave.Enabled = true;

                    toolTipText.SetToolTip(lbSelectLevel2, lbSelectLevel2.Items[lbSelectLevel2.SelectedIndex].ToString());
                }
                else
                {
                    btSave.Enabled = false;

                    toolTipText.SetToolTip(lbSelectLevel2, string.Empty);
                }
            }
            else
            {
                toolTipText.SetToolTip(lbSelectLevel2, string.Empty);
            }

            UpdateSummary();
        }

        /// <summary>
        /// Save results
        /// </summary>
        private void btSave_Click(object sender, EventArgs e)
        {
            bool bChanged = false;

            if (lbSelectAttribute.SelectedIndex > -1)
            {
                int iAtt = IdxToAtt(lbSelectAttribute.SelectedIndex);

                AttributeCodingMethod iCoding = AttributeInfo.GetAttributeCodingMethod(iAtt);
                int iLevelCount = AttributeInfo.GetAttributeLevelCount(iAtt);

                // These branches mirror those in UpdateSummary, so the constraint that is added is
                // the one the summary described.
                if (lbSelectOption.SelectedIndex >= 2)
                {
                    if (iCoding == AttributeCodingMethod.Categorical)
                    {
                        if (lbSelectLevel2.SelectedIndex > -1)
                        {
                            // Both rows map back to level numbers. The first level is preferred to
                            // the second, matching the summary text.
                            int iLevel1 = aiIndicesToOption[lbSelectOption.SelectedIndex];
                            int iLevel2 = aiIndicesToLevel2[lbSelectLevel2.SelectedIndex];

                            bChanged |= ConstraintInfo.AddLevelConstraint(iAtt, iLevel1, iLevel2);
                        }
                    }
                    else
                    {
                        // For Monotone or Linear attributes the row maps to another attribute's
                        // master index, and the selected attribute is constrained to be greater
                        // than it.
                        int iOppAtt = aiIndicesToOption[lbSelectOption.SelectedIndex];

                        bChanged |= ConstraintInfo.AddTwoLinearsConstraint(iAtt, ConstraintComparator.GreaterThan, iOppAtt);
                    }
                }
                else if (lbSelectOption.SelectedIndex == 1)
                {
                    if (iCoding == AttributeCodingMethod.Categorical)
                    {
                        // Worst-to-best prefers each level to the one before it. With 3 levels
                        // this adds (1,0) and (2,1), which is the levelCount-1 constraints the
                        // summary promises; with one level it adds nothing.
                        for (int iLevel = 0; iLevel < iLevelCount - 1; iLevel++)
                        {
                            bChanged |= ConstraintInfo.AddLevelConstraint(iAtt, iLevel + 1, iLevel);
                        }
                    }
                    else
                    {
                        // Non-categorical attributes get a single sign constraint instead of a
                        // chain.
                        bChanged |= ConstraintInfo.AddLinearZeroConstraint(iAtt, ConstraintComparator.LessThan);
                    }
                }
                else if (lbSelectOption.SelectedIndex == 0)
                {
                    if (iCoding == AttributeCodingMethod.Categorical)
                    {
                        for (int iLevel = 0; iLevel < iLevelCount - 1; iLevel++)
                        {
                            // Best-to-worst prefers each level to the one after it. With 3 levels
                            // this adds (0,1) and (1,2).
                            bChanged |= ConstraintInfo.AddLevelConstraint(iAtt, iLevel, iLevel + 1);
                        }
                    }
                    else
                    {
                        bChanged |= ConstraintInfo.AddLinearZeroConstraint(iAtt, ConstraintComparator.GreaterThan);
                    }
                }
            }

            // The form closes on every Save, and the Save button carries DialogResult.OK back to
            // the caller.
            Close();
        }

        /// <summary>
        /// Drop the dialog
        /// </summary>
        private void btCancel_Click(object sender, EventArgs e)
        {
            // Closes with the Cancel result and adds no constraints.
            Close();
        }

        #endregion

        #region Internal Functions

        /// <summary>
        /// Build the list of attributes for selection
        /// </summary>
        private string[] CreateAttributeList()
        {
            int iAttCount = AttributeInfo.AttributeCount;

            // The array is rebuilt at full attribute count on each call, so the lookups in
            // AttToIdx and IdxToAtt cover every master index.
            aiAttributeIndices = new int[iAttCount];

            List<string> ListOfAttributes = new List<string>();
            int iIdx = 0;

            for (int iAtt = 0; iAtt < iAttCount; iAtt++)
            {
                string sAttLabel = AttributeInfo.GetAttributeLabel(iAtt);
                AttributeCodingMethod iCoding = AttributeInfo.GetAttributeCodingMethod(iAtt);

				// Categorical, Monotone and Linear attributes get consecutive row numbers and a
				// label with their coding description. Ratio attributes get -1 and no row.
				switch (iCoding)
				{
					case AttributeCodingMethod.Categorical:
					case AttributeCodingMethod.Monotone:
					case AttributeCodingMethod.Linear:
                        ListOfAttributes.Add(string.Format("{0} [{1}]", sAttLabel, iCoding.ToDescription()));
                        aiAttributeIndices[iAtt] = iIdx++;
                        break;
                    case AttributeCodingMethod.Ratio:
                        aiAttributeIndices[iAtt] = -1;
                        break;
                }
            }

            return ListOfAttributes.ToArray();
        }

        /// <summary>
        /// Build the list of options for this attribute
        /// </summary>
        private string[] CreateOptionList()
        {
            // Returns null when no attribute is selected.
            if (lbSelectAttribute.SelectedIndex == -1)
            {
                return null;
            }

            int iAtt = IdxToAtt(lbSelectAttribute.SelectedIndex);

            string[] asOptions = null;

            switch(AttributeInfo.GetAttributeCodingMethod(iAtt))
            {
                case AttributeCodingMethod.Categorical:
                    {
                        int iLevelCount = AttributeInfo.GetAttributeLevelCount(iAtt);
                        int iIdx = 0;

                        // The two fixed orderings come first, then one "Prefer '...' to" row per
                        // level. With 3 levels there are 5 rows and aiIndicesToOption is [-1, -1,
                        // 0, 1, 2].
                        asOptions = new string[iLevelCount + 2];
                        aiIndicesToOption = new int[iLevelCount + 2];

                        asOptions[0] = "Constrain best-to-worst";
                        aiIndicesToOption[0] = -1;

                        asOptions[1] = "Constrain worst-to-best";
                        aiIndicesToOption[1] = -1;

                        for (int iLevel = 0; iLevel < iLevelCount; iLevel++)
                        {
                            asOptions[iIdx + 2] = string.Format("Prefer '{0}' to", AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel));
                            aiIndicesToOption[iIdx + 2] = iLevel;
                            iIdx++;
                        }
                    }
                    break;

                case AttributeCodingMethod.Monotone:
                case AttributeCodingMethod.Linear:
                    {
                        int iOppCount = 0;
                        int iAttCount = AttributeInfo.AttributeCount;
                        List<int> ListOfOtherAtts = new List<int>();

                        // Gathers every other Monotone or Linear attribute. Categorical and Ratio
                        // attributes are not offered as comparison targets.
                        for (int iAttIndex = 0; iAttIndex < iAttCount; iAttIndex++)
                        {
                            if (iAttIndex == iAtt)
                            {
                                continue;
                            }

                            AttributeCodingMethod iCoding = AttributeInfo.GetAttributeCodingMethod(iAttIndex);

                            if (iCoding == AttributeCodingMethod.Monotone || iCoding == AttributeCodingMethod.Linear)
                            {
                                iOppCount++;
                                ListOfOtherAtts.Add(iAttIndex);
                            }
                        }

                        // For example, if attribute 1 is selected and attributes 0 and 3 are
                        // Linear or Monotone while 2 is Categorical, the rows are the two sign
                        // options, then 'Prefer to' rows for attributes 0 and 3. The map is then
                        // [-1, -1, 0, 3].
                        asOptions = new string[iOppCount + 2];
                        aiIndicesToOption = new int[iOppCount + 2];

                        asOptions[0] = "Constrain greater than zero";
                        aiIndicesToOption[0] = -1;

                        asOptions[1] = "Constrain less than zero";
                        aiIndicesToOption[1] = -1;

                        for (int iIdx = 0; iIdx < iOppCount; iIdx++)
                        {
                            int iOppIdx = ListOfOtherAtts[iIdx];

                            asOptions[iIdx + 2] = string.Format("Prefer to '{0}'", AttributeInfo.GetAttributeLabel(iOppIdx));
                            aiIndicesToOption[iIdx + 2] = iOppIdx;
                        }
                    }
                    break;
            }

            return asOptions;
        }

        /// <summary>
        /// Build the list of level-2's.  List created may be empty.
        /// </summary>
        private string[] CreateLevel2List()
        {
            // Returns null unless a Categorical attribute and a level row (row 2 or later) are
            // selected; the option handler calls it only in that case.
            if (lbSelectAttribute.SelectedIndex == -1)
            {
                return null;
            }

            if (lbSelectOption.SelectedIndex < 2)
            {
                return null;
            }

            int iAtt = IdxToAtt(lbSelectAttribute.SelectedIndex);

            if (AttributeInfo.GetAttributeCodingMethod(iAtt) != AttributeCodingMethod.Categorical)
            {
                return null;
            }

            // Level rows start at row 2 in level order, so subtracting 2 gives the same level that
            // aiIndicesToOption holds for the row.
            int iLevel1 = lbSelectOption.SelectedIndex - 2;

            string[] asLevel2s = null;

            List<int> iListOfOtherLevels;
            int iLevelCount, iIdx, iLevel;

            switch(AttributeInfo.GetAttributeCodingMethod(iAtt))
            {
                case AttributeCodingMethod.Categorical:
                    {
                        iListOfOtherLevels = new List<int>();

                        iLevelCount = AttributeInfo.GetAttributeLevelCount(iAtt);

                        // Every level except the first one chosen is listed. With 4 levels and row
                        // 3 selected, the first level is 1, so the list maps to levels [0, 2, 3].
                        for (iIdx = 0; iIdx < iLevelCount; iIdx++)
                        {
                            if (iIdx != iLevel1)
                            {
                                iListOfOtherLevels.Add(iIdx);
                            }
                        }

                        // An attribute with a single level produces empty arrays, so Save cannot
                        // be enabled for its level rows.
                        asLevel2s = new string[iLevelCount - 1];
                        aiIndicesToLevel2 = new int[iLevelCount - 1];

                        for (iIdx = 0; iIdx < iLevelCount - 1; iIdx++)
                        {
                            iLevel = iListOfOtherLevels[iIdx];

                            asLevel2s[iIdx] = AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel);
                            aiIndicesToLevel2[iIdx] = iLevel;
                        }
                    }
                    break;
            }

            return asLevel2s;
        }

        /// <summary>
        /// Map from master index to display index accounting for missing requisite attribute
        /// </summary>
        private int AttToIdx(int iAtt)
        {
            // Returns the list row for a master attribute, or -1 for a Ratio attribute.
            return aiAttributeIndices[iAtt];
        }

        /// <summary>
        /// Map from display index to master index accounting for missing requisite attribute
        /// </summary>
        private int IdxToAtt(int iIdx)
        {
            // Scans master indices for the one whose row matches and returns -1 if none does.
            // Callers pass only a selected row of 0 or more, because -1 would match the first
            // Ratio attribute.
            int iAttCount = AttributeInfo.AttributeCount;

            for (int iAtt = 0; iAtt < iAttCount; iAtt++)
            {
                if (AttToIdx(iAtt) == iIdx)
                {
                    return iAtt;
                }
            }

            return -1;
        }

        /// <summary>
        /// Rebuilds the summary text from the current selections. Every selection handler calls it
        /// last, so the text follows the same branches Save will take.
        /// </summary>
        private void UpdateSummary()
        {
            if (lbSelectAttribute.SelectedIndex > -1)
            {
                int iAtt = IdxToAtt(lbSelectAttribute.SelectedIndex);

                string sAttLabel = AttributeInfo.GetAttributeLabel(iAtt);
                AttributeCodingMethod iCoding = AttributeInfo.GetAttributeCodingMethod(iAtt);

                int iLevelCount = AttributeInfo.GetAttributeLevelCount(iAtt);

                if (lbSelectOption.SelectedIndex >= 2)
                {
                    if (iCoding == AttributeCodingMethod.Categorical)
                    {
                        int iLevel1 = aiIndicesToOption[lbSelectOption.SelectedIndex];

                        // Until a second level is chosen, the summary asks for one and names the
                        // first level.
                        if (lbSelectLevel2.SelectedIndex > -1)
                        {
                            int iLevel2 = aiIndicesToLevel2[lbSelectLevel2.SelectedIndex];

                            string sLevel1Label = AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel1);
                            string sLevel2Label = AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel2);

                            lblSummary.Text = string.Format("For '{0}', '{1}' will be preferred to '{2}'.", sAttLabel, sLevel1Label, sLevel2Label);
                        }
                        else
                        {
                            string sLevel1Label = AttributeInfo.GetAttributeLevelLabel(iAtt, iLevel1);

                            lblSummary.Text = string.Format("Please select an option for constraining '{0}', '{1}'.", sAttLabel, sLevel1Label);
                        }
                    }
                    else
                    {
                        int iOppIdx = aiIndicesToOption[lbSelectOption.SelectedIndex];

                        string sOppAttLabel = AttributeInfo.GetAttributeLabel(iOppIdx);

                        lblSummary.Text = string.Format("'{0}' will be preferred to '{1}'.", sAttLabel, sOppAttLabel);
                    }
                }
                else if (lbSelectOption.SelectedIndex == 1)
                {
                    if (iCoding == AttributeCodingMethod.Categorical)
                    {
                        // The count iLevelCount-1 matches the number of adjacent pairs the Save
                        // loop adds.
                        lblSummary.Text = string.Format("'{0}' will be constrained worst-to-best, creating {1} constraint(s).", sAttLabel, iLevelCount - 1);
                    }
                    else
                    {
                        lblSummary.Text = string.Format("'{0}' will be constrained to be less than zero.", sAttLabel);
                    }
                }
                else if (lbSelectOption.SelectedIndex == 0)
                {
                    if (iCoding == AttributeCodingMethod.Categorical)
                    {
                        lblSummary.Text = string.Format("'{0}' will be constrained best-to-worst, creating {1} constraint(s).", sAttLabel, iLevelCount - 1);
                    }
                    else
                    {
                        lblSummary.Text = string.Format("'{0}' will be constrained to be greater than zero.", sAttLabel);
                    }
                }
                else
                {
                    // Reached after an attribute change, when the refilled option list has no
                    // selection yet.
                    lblSummary.Text = string.Format("Please select an option for constraining '{0}'.", sAttLabel);
                }
            }
            else
            {
                lblSummary.Text = "Please select an attribute to constrain.";
            }

            // The tooltip repeats the full summary text, which may not fit in the fixed-size
            // label.
            toolTipText.SetToolTip(lblSummary, lblSummary.Text);
        }

        #endregion

        #region Clean-up

        /// <summary>
        /// Disposing the components container also disposes the tooltip it owns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer Generated Code

        /// <summary>
        /// Container that owns toolTipText and is disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel panelTable;
        private Label lblSelectAttribute;
        private Label lblSelectOption;
        private ListBox lbSelectLevel2;
        private ListBox lbSelectAttribute;
        private ListBox lbSelectOption;
        private Label lblSummary;
        private Button btCancel;
        private Button btSave;
        private ToolTip toolTipText;
        /// <summary>
        /// Places the three lists in a three-column table under their labels, with the option and
        /// level-2 lists starting disabled and showing placeholder rows. Save is the accept button
        /// and returns OK; Cancel is the cancel button. The summary label's initial text is
        /// replaced by UpdateSummary during Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelTable = new System.Windows.Forms.TableLayoutPanel();
            this.lblSelectAttribute = new System.Windows.Forms.Label();
            this.lblSelectOption = new System.Windows.Forms.Label();
            this.lbSelectLevel2 = new System.Windows.Forms.ListBox();
            this.lbSelectAttribute = new System.Windows.Forms.ListBox();
            this.lbSelectOption = new System.Windows.Forms.ListBox();
            this.lblSummary = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.btSave = new System.Windows.Forms.Button();
            this.toolTipText = new System.Windows.Forms.ToolTip(this.components);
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
            this.panelTable.Controls.Add(this.lblSelectAttribute, 0, 0);
            this.panelTable.Controls.Add(this.lblSelectOption, 1, 0);
            this.panelTable.Controls.Add(this.lbSelectLevel2, 2, 1);
            this.panelTable.Controls.Add(this.lbSelectAttribute, 0, 1);
            this.panelTable.Controls.Add(this.lbSelectOption, 1, 1);
            this.panelTable.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
            this.panelTable.Location = new System.Drawing.Point(12, 12);
            this.panelTable.Name = "panelTable";
            this.panelTable.RowCount = 2;
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this.panelTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panelTable.Size = new System.Drawing.Size(710, 302);
            this.panelTable.TabIndex = 0;
            // 
            // lblSelectAttribute
            // 
            this.lblSelectAttribute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectAttribute.Location = new System.Drawing.Point(0, 0);
            this.lblSelectAttribute.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectAttribute.Name = "lblSelectAttribute";
            this.lblSelectAttribute.Size = new System.Drawing.Size(236, 16);
            this.lblSelectAttribute.TabIndex = 0;
            this.lblSelectAttribute.Text = "Select Attribute";
            // 
            // lblSelectOption
            // 
            this.lblSelectOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectOption.Location = new System.Drawing.Point(236, 0);
            this.lblSelectOption.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectOption.Name = "lblSelectOption";
            this.lblSelectOption.Size = new System.Drawing.Size(236, 16);
            this.lblSelectOption.TabIndex = 1;
            this.lblSelectOption.Text = "Options";
            // 
            // lbSelectLevel2
            // 
            this.lbSelectLevel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSelectLevel2.Enabled = false;
            this.lbSelectLevel2.HorizontalScrollbar = true;
            this.lbSelectLevel2.IntegralHeight = false;
            this.lbSelectLevel2.Items.AddRange(new object[] {
            "Not available for current option"});
            this.lbSelectLevel2.Location = new System.Drawing.Point(472, 16);
            this.lbSelectLevel2.Margin = new System.Windows.Forms.Padding(0);
            this.lbSelectLevel2.Name = "lbSelectLevel2";
            this.lbSelectLevel2.Size = new System.Drawing.Size(238, 286);
            this.lbSelectLevel2.TabIndex = 4;
            this.lbSelectLevel2.SelectedIndexChanged += new System.EventHandler(this.lbSelectLevel2_SelectedIndexChanged);
            // 
            // lbSelectAttribute
            // 
            this.lbSelectAttribute.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSelectAttribute.HorizontalScrollbar = true;
            this.lbSelectAttribute.IntegralHeight = false;
            this.lbSelectAttribute.Location = new System.Drawing.Point(0, 16);
            this.lbSelectAttribute.Margin = new System.Windows.Forms.Padding(0);
            this.lbSelectAttribute.Name = "lbSelectAttribute";
            this.lbSelectAttribute.Size = new System.Drawing.Size(236, 286);
            this.lbSelectAttribute.TabIndex = 2;
            this.lbSelectAttribute.SelectedIndexChanged += new System.EventHandler(this.lbSelectAttribute_SelectedIndexChanged);
            // 
            // lbSelectOption
            // 
            this.lbSelectOption.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbSelectOption.Enabled = false;
            this.lbSelectOption.HorizontalScrollbar = true;
            this.lbSelectOption.IntegralHeight = false;
            this.lbSelectOption.Items.AddRange(new object[] {
            "No attribute is selected"});
            this.lbSelectOption.Location = new System.Drawing.Point(236, 16);
            this.lbSelectOption.Margin = new System.Windows.Forms.Padding(0);
            this.lbSelectOption.Name = "lbSelectOption";
            this.lbSelectOption.Size = new System.Drawing.Size(236, 286);
            this.lbSelectOption.TabIndex = 3;
            this.lbSelectOption.SelectedIndexChanged += new System.EventHandler(this.lbSelectOption_SelectedIndexChanged);
            // 
            // lblSummary
            // 
            this.lblSummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSummary.ForeColor = System.Drawing.Color.Blue;
            this.lblSummary.Location = new System.Drawing.Point(12, 317);
            this.lblSummary.Name = "lblSummary";
            this.lblSummary.Size = new System.Drawing.Size(550, 40);
            this.lblSummary.TabIndex = 1;
            this.lblSummary.Text = "This will create xx constraints for this attribute.  This test must be very long " +
                "so that we can test the length of text that can fit into this label control.";
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(642, 331);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(72, 23);
            this.btCancel.TabIndex = 3;
            this.btCancel.Text = "Cancel";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btSave.Location = new System.Drawing.Point(564, 331);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(72, 23);
            this.btSave.TabIndex = 2;
            this.btSave.Text = "Add";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // AddConstraintForm
            // 
            this.AcceptButton = this.btSave;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(734, 366);
            this.Controls.Add(this.panelTable);
            this.Controls.Add(this.lblSummary);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(750, 400);
            this.Name = "AddConstraintForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Add Constraint";
            this.Load += new System.EventHandler(this.AddConstraintForm_Load);
            this.panelTable.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

    }

}
