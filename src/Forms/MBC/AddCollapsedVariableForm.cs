/*
 * Lets the user pick at least two model variable specs and a new label, then has the model
 * collapse those specs into one grouped variable. Initialize must run before the form is shown: it
 * stores the variable info and model, loads existing labels into the label manager, proposes a
 * unique default label and fills the checked list. The label validator sets bIsLabelValid and the
 * check handler sets bAreVariablesValid, and OK is enabled only while both are true. On OK the
 * checked spec indices, sorted, go to Model.CollapseVariables, and the button's DialogResult then
 * closes the dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Conjoint;
using BRASATEC.MBC.Models;

namespace BRASATEC.Forms.MBC
{
    public partial class AddCollapsedVariableForm : Form
    {
        #region Constructor

        public AddCollapsedVariableForm()
        {
            InitializeComponent();

            lvgCategorical.Header = "Categorical";
            lvgCategorical.Name = "lvgCategorical";
            lvgContinuous.Header = "Continuous";
            lvgContinuous.Name = "lvgContinuous";
            // The groups are registered with the list view here so that the items Initialize
            // creates can be placed under them.
            lvVariableSpecs.Groups.AddRange(new ListViewGroup[] { lvgCategorical, lvgContinuous });

            // Replaces the null handler set by the designer, so each label edit is checked by
            // txtVariable_IsValid; a non-empty return is the error message.
            extenderLabel.SetHandler(this.txtVariable, new TextBoxExtenderIsValidHandler(this.txtVariable_IsValid));
        }

        #endregion

        #region Properties

        private IVariableInfo VariableInfo { get; set; }
        private IModel Model { get; set; }

        private UniqueLabelManager labelmgr = new UniqueLabelManager();

        // These are to group the categorical and continuous attributes together:
        ListViewGroup lvgCategorical = new ListViewGroup("Categorical", HorizontalAlignment.Left);
        ListViewGroup lvgContinuous = new ListViewGroup("Continuous", HorizontalAlignment.Left);

        /// <summary>
        /// ImageIndex does not point at an image here: Initialize stores the model's variable spec
        /// index in it. Checking specs 5 and then 2 gives {2, 5}.
        /// </summary>
        private int[] Variables
        {
            get
            {
                int[] iVariables = new int[lvVariableSpecs.CheckedItems.Count];
                for (int ii = 0; ii < lvVariableSpecs.CheckedItems.Count; ii++)
                {
                    iVariables[ii] = lvVariableSpecs.CheckedItems[ii].ImageIndex;
                }
                // Sort in numeric order:
                Array.Sort(iVariables);
                return iVariables;
            }
        }

        #endregion

        public void Initialize(IVariableInfo varinfo, IModel model)
        {
            VariableInfo = varinfo;
            Model = model;

            // disallow new variables from being added with the same label as other variables
            labelmgr.AddRange(Model.GetVariableSpecLabels(false), true);
            txtVariable.Text = labelmgr.Uniqueify("Var", false);
            // The label comes from Uniqueify, so it is marked valid without running the validator.
            bIsLabelValid = true;

            // Now populate the list view:
            lvVariableSpecs.Items.Clear();
            // A spec is listed only if it is not a group, maps to a variable other than -1, and
            // has a coding handled in the switch below.
            for (int ii = 0; ii < Model.NumVariableSpecs; ii++)
            {
                // Only add variable specs and not grouped ones:
                if (Model.IsGroup(ii) == false)
                {
                    int iVariable = Model.GetVariableSpecVariable(ii);
                    // Populate the readable string to smartly display category and codingtypes:
                    if (iVariable != -1)
                    {
                        // The text reads "<variable label> [<coding description>]", followed by "
                        // { <cat>, <cat> }" when the spec has categories. Category labels are
                        // looked up on the model's dependent variable.
                        string strCategories = 
                            string.Format("{0} [{1}]", VariableInfo.GetVariableLabel(iVariable), Model.GetVariableSpecCoding(ii).ToDescription());
                        int[] iCategories = Model.GetVariableSpecCategories(ii);
                        if ((iCategories != null) && (iCategories.Length > 0))
                        {
                            strCategories += string.Format(" {{ {0} }}", 
                                string.Join(", ", iCategories.Select(c => VariableInfo.GetVariableCategoryLabel(Model.DependentVariable, c)))); 
                        }
                        // Now actually add new list view items:
                        switch (Model.GetVariableSpecCoding(ii))
                        {
                            // Just exclude this as it cannot be collapsed/grouped.
                            case AttributeCodingMethod.Excluded:
                                break;
                            // Categorical variables:
                            case AttributeCodingMethod.PartWorth:
                            case AttributeCodingMethod.Linear:
                            case AttributeCodingMethod.LogLinear:
                                lvVariableSpecs.Items.Add(new ListViewItem(strCategories, ii, lvgCategorical));
                                break;
                            // Continuous variables:
                            case AttributeCodingMethod.UserSpecified:
                                lvVariableSpecs.Items.Add(new ListViewItem(strCategories, ii, lvgContinuous));
                                break;
                        }
                    }
                }
            }
            // Clears the designer's placeholder "Error" text.
            lblError.Text = string.Empty;
        }

        #region Event Handlers

        /// <summary>
        /// Returns an empty string when the label is valid and a message otherwise. Changing the
        /// label does not re-run CanCollapseVariables.
        /// </summary>
        private string txtVariable_IsValid(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                bIsLabelValid = false;
                btOK.Enabled = false;
                return "The variable label cannot be empty.";
            }
            else if (!labelmgr.IsUnique(str))
            {
                bIsLabelValid = false;
                btOK.Enabled = false;
                return "A variable with this label already exists.";
            }
            else
            {
                bIsLabelValid = true;
                btOK.Enabled = bAreVariablesValid;
                return string.Empty;
            }
        }
        /// <summary>
        /// With fewer than two checked items the selection fails at once. Otherwise the model
        /// checks the current label and the sorted indices, and any non-empty reply is shown as the
        /// error. The error text is cleared only when OK ends up enabled.
        /// </summary>
        private void lvVariables_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            bAreVariablesValid = lvVariableSpecs.CheckedItems.Count >= 2;
            if (!bAreVariablesValid)
            {
                btOK.Enabled = false;
                lblError.Text = "At least two variables must be chosen.";
            }
            else
            {
                string strValid = this.Model.CanCollapseVariables(this.VariableInfo, txtVariable.Text, Variables);
                if (!string.IsNullOrEmpty(strValid))
                {
                    bAreVariablesValid = false;
                    lblError.Text = strValid;
                }
                btOK.Enabled = bAreVariablesValid && bIsLabelValid;
                if (btOK.Enabled)
                {
                    lblError.Text = string.Empty;
                }
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Runs before the form closes, because btOK's DialogResult is OK.
            Model.CollapseVariables(this.VariableInfo, txtVariable.Text, Variables);
        }

        #endregion
    }

}
