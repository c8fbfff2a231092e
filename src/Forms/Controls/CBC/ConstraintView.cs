/*
 * Shows the constraints held by an IConstraintInfo as readable sentences, naming attributes and
 * levels through an IAttributeInfo. It lets the user add constraints through a wizard or grid
 * dialog and remove the selected ones. Initialize must run before any button is used, since every
 * handler reads both sources. PopulateConstraints rebuilds the list box together with a parallel
 * list that maps rows to constraint indices. It reruns after attribute changes, after an add
 * dialog closes with OK, and after removals. Attribute event handlers are detached on
 * re-initialization and on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BRASATEC.Data.Conjoint;
using BRASATEC.Data.CBC;
using BRASATEC.Forms.CBC;

namespace BRASATEC.Forms.Controls.CBC
{
    public partial class ConstraintView : UserControl
    {
        private IAttributeInfo   AttributeInfo;
        private IConstraintInfo  ConstraintInfo;
        /// <summary>
        /// ConstraintIndices[row] is the constraint index for that list row; rows and indices can
        /// differ because constraints with an empty label are skipped. For example, if constraint 1
        /// of 0,1,2 produces no label, rows 0 and 1 map to 0 and 2.
        /// </summary>
        private List<int>        ConstraintIndices = new List<int>();

        public ConstraintView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unhooks the previous attribute source first, so re-initializing with a new one does not
        /// leave the old source calling this control; attributes and constraints must be non-null,
        /// since both are dereferenced here and in PopulateConstraints.
        /// </summary>
        public void Initialize(IAttributeInfo attributes, IConstraintInfo constraints)
        {
            //clean up attribute events
            if (this.AttributeInfo != null )
            {
                AttributeInfo.AttributeLabelChanged      -= AttributeChanged;
                AttributeInfo.AttributeCodingMethodChanged -= AttributeChanged;
                AttributeInfo.AttributeLevelLabelChanged -= AttributeLevelChanged;
            }
        
            // initialize the attribute info
            this.AttributeInfo = attributes;
            // All three events rebuild the whole list, because every label embeds current
            // attribute and level names.
            AttributeInfo.AttributeLabelChanged      += AttributeChanged;
            AttributeInfo.AttributeCodingMethodChanged += AttributeChanged;
            AttributeInfo.AttributeLevelLabelChanged += AttributeLevelChanged;

            // store where the constraintlives
            this.ConstraintInfo = constraints;
                
            // populate constraint view
            PopulateConstraints();
        }

        private void AttributeChanged(int att)
        {
            PopulateConstraints();
        }

        private void AttributeLevelChanged(int att, int lev)
        {
            PopulateConstraints();
        }

        private void lbConstraints_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Remove is enabled only while at least one row is selected; PopulateConstraints also
            // calls this to refresh the button after clearing the list.
            tsbtRemove.Enabled = this.lbConstraints.SelectedIndices.Count > 0;
        }

        private void tsbtAdd_ButtonClick(object sender, EventArgs e)
        {
            //show add wizard
            AddConstraintForm form = new AddConstraintForm();
            // The dialog edits the same constraint source, so the list is rebuilt only when it
            // closes with OK.
            form.Initialize(AttributeInfo, ConstraintInfo);
            // Help requests from the dialog are relayed through this control's own HelpRequested.
            form.HelpRequested += ConstraintView_HelpRequested;
            if ( form.ShowDialog(this) == DialogResult.OK )
            {
                //repopulate constraint list
                PopulateConstraints();
            }
        }

        private void menuWizard_Click(object sender, EventArgs e)
        {
            // The wizard menu entry behaves exactly like clicking the main part of the split
            // button.
            tsbtAdd_ButtonClick(sender,e);
        }

        private void menuGrid_Click(object sender, EventArgs e)
        {
            //show add grid
            AddConstraintGridForm form = new AddConstraintGridForm();
            form.Initialize(AttributeInfo, ConstraintInfo);
            form.HelpRequested += ConstraintView_HelpRequested;
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                //repopulate constraint list
                PopulateConstraints();
            }
        }

        private void tsbtRemove_Click(object sender, EventArgs e)
        {
            //remove all selected constraints
            if ( this.lbConstraints.SelectedIndices.Count > 0 )
            {
                DialogResult result = MessageBox.Show("Are you sure you want to remove the selected constraint(s)?", "Remove Constraints", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                // With Yes/No buttons only No aborts; anything else proceeds to removal.
                if (result == DialogResult.No)
                {
                    //do nothing
                    return;
                }

                // Walks the selection from last to first, so if removal renumbers later
                // constraints, the lower indices still pending are unaffected; ConstraintIndices
                // is not rebuilt until the loop ends. For example, rows 1 and 3 mapping to
                // constraints 1 and 4 remove 4 and then 1.
                for (int i = (this.lbConstraints.SelectedIndices.Count - 1); i >= 0; i--)
                {
                    this.ConstraintInfo.RemoveConstraint(this.ConstraintIndices[this.lbConstraints.SelectedIndices[i]]);
                }

                //repopulate constraint list
                PopulateConstraints();
            }
        }

        /// <summary>
        /// Falls back to UNKNOWNATT_n and UNKNOWNLEV_n placeholders for out-of-range indices; with
        /// a bad attribute, both levels become placeholders too, since their labels cannot be
        /// looked up.
        /// </summary>
        private string FormatLevelConstraint(int iAtt, int iLev1, int iLev2)
        {
            string strAtt  = string.Empty;
            string strLev1 = string.Empty;
            string strLev2 = string.Empty;

            int iAttCount  = this.AttributeInfo.AttributeCount;
            if (iAtt >= 0 && iAtt < iAttCount)
            {
                strAtt = this.AttributeInfo.GetAttributeLabel(iAtt);

                int iLevCount = this.AttributeInfo.GetAttributeLevelCount(iAtt);
                // Each level is checked against this attribute's own level count; for an attribute
                // with 3 levels, iLev2 = 5 shows as UNKNOWNLEV_5.
                if (iLev1 >= 0 && iLev1 < iLevCount)
                {
                    strLev1 = this.AttributeInfo.GetAttributeLevelLabel(iAtt, iLev1);
                }
                else
                {
                    strLev1 = String.Format("UNKNOWNLEV_{0}", iLev1);
                }

                if (iLev2 >= 0 && iLev2 < iLevCount)
                {
                    strLev2 = this.AttributeInfo.GetAttributeLevelLabel(iAtt, iLev2);
                }
                else
                {
                    strLev2 = String.Format("UNKNOWNLEV_{0}", iLev2);
                }
            }
            else
            {
                strAtt  = String.Format("UNKNOWNATT_{0}", iAtt);
                strLev1 = String.Format("UNKNOWNLEV_{0}", iLev1);
                strLev2 = String.Format("UNKNOWNLEV_{0}", iLev2);
            }

            return string.Format("'{0}', '{1}' should be preferred over '{2}'", strAtt, strLev1, strLev2);
        }

        private string FormatLinearZeroConstraint(int iAtt, ConstraintComparator comparator)
        {
            string strAtt = string.Empty;

            int iAttCount = AttributeInfo.AttributeCount;
            if (iAtt >= 0 && iAtt < iAttCount)
            {
                strAtt = AttributeInfo.GetAttributeLabel(iAtt);
            }
            else
            {
                strAtt = String.Format("UNKNOWNATT_{0}", iAtt);
            }

            // Any comparator other than GreaterThan or LessThan leaves this blank, giving a label
            // such as "'A' should be  zero".
            string strComparison = string.Empty;
            if (comparator == ConstraintComparator.GreaterThan)
            {
                strComparison = "greater than";
            }
            else if (comparator == ConstraintComparator.LessThan)
            {
                strComparison = "less than";
            }

            return string.Format("'{0}' should be {1} zero", strAtt, strComparison);
        }

        private string FormatTwoLinearsConstraint(int iAtt1, ConstraintComparator comparator, int iAtt2)
        {
            int iAttCount = this.AttributeInfo.AttributeCount;
            string strAtt1 = string.Empty;
            string strAtt2 = string.Empty;
            if (iAtt1 >= 0 && iAtt1 < iAttCount)
            {
                strAtt1 = this.AttributeInfo.GetAttributeLabel(iAtt1);
            }
            else
            {
                strAtt1 = String.Format("UNKNOWNATT_{0}", iAtt1);
            }

            if (iAtt2 >= 0 && iAtt2 < iAttCount)
            {
                strAtt2 = this.AttributeInfo.GetAttributeLabel(iAtt2);
            }
            else
            {
                strAtt2 = String.Format("UNKNOWNATT_{0}", iAtt2);
            }

            string strResult = string.Empty;
            // LessThan swaps the order so the preferred attribute is always named first:
            // attributes A and B with LessThan read "'B' should be preferred over 'A'".
            if (comparator == ConstraintComparator.GreaterThan)
            {
                strResult = "'{0}' should be preferred over '{1}'";
            }
            else if (comparator == ConstraintComparator.LessThan)
            {
                strResult = "'{1}' should be preferred over '{0}'";
            }

            // For any other comparator, the format string is empty, so the label is empty and
            // PopulateConstraints leaves that constraint out of the list.
            return string.Format(strResult, strAtt1, strAtt2);
        }

        /// <summary>
        /// populates the constraint list view from model data
        /// </summary>
        private void PopulateConstraints()
        {
            //clear out view
            lbConstraints.Items.Clear();
            // Both lists are cleared together so they stay parallel.
            ConstraintIndices.Clear();

            // query for constraint count
            int iCount = this.ConstraintInfo.ConstraintCount;
            // With no constraints, the list stays empty and the trailing refresh disables Remove.
            if (iCount > 0)
            {
                //model has constraints
                for (int i = 0; i < iCount; i++)
                {
                    //compose a label
                    string strLabel = string.Empty;

                    // The switch has no default, so a type not listed here leaves the label empty
                    // and the constraint is not shown.
                    ConstraintType type = ConstraintInfo.GetConstraintType(i);
                    switch (type)
                    {
                        case ConstraintType.Level:
                            int    iAtt  = 0;
                            int    iLev1 = 0;
                            int    iLev2 = 0;
                            // The ref locals are preset to 0 and GreaterThan because ref arguments
                            // must be assigned before the call.
                            ConstraintInfo.GetLevelConstraint(i, ref iAtt, ref iLev1, ref iLev2);
                            strLabel = FormatLevelConstraint(iAtt, iLev1, iLev2);
                            break;

                        case ConstraintType.LinearZero:
                            int iAttLin = 0;
                            ConstraintComparator comparatorLin = ConstraintComparator.GreaterThan;
                            ConstraintInfo.GetLinearZeroConstraint(i, ref iAttLin, ref comparatorLin);
                            strLabel = FormatLinearZeroConstraint(iAttLin, comparatorLin);
                            break;
                            
                        case ConstraintType.TwoLinears:
                            int    iAtt1Lin    = 0;
                            int    iAtt2Lin    = 0;
                            ConstraintComparator comparatorTwo = ConstraintComparator.GreaterThan;
                            ConstraintInfo.GetTwoLinearsConstraint(i, ref iAtt1Lin, ref comparatorTwo, ref iAtt2Lin);
                            strLabel = FormatTwoLinearsConstraint(iAtt1Lin, comparatorTwo, iAtt2Lin);
                            break;
                    }

                    //add label to listbox
                    if ( strLabel != string.Empty )
                    {
                        //add item to list
                        lbConstraints.Items.Add( strLabel );
                        // Records which constraint this row stands for, so that removal can map a
                        // selection back to it.
                        ConstraintIndices.Add( i );
                    }
                }
            }

            //update UI - remove enabled if listbox is empty
            this.lbConstraints_SelectedIndexChanged(this, EventArgs.Empty);
        }

        private void ConstraintView_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // Raises this control's HelpRequested with the same arguments, so handlers on the
            // hosting form see help asked for in the add dialogs.
            this.OnHelpRequested(hlpevent);
        }
        
        /// <summary>
        /// Detaches the attribute handlers before the base disposal runs, so the attribute source
        /// stops holding and calling this control; this happens on both the disposing and finalizer
        /// paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //clean up attribute events
            if (this.AttributeInfo != null)
            {
                AttributeInfo.AttributeLabelChanged      -= AttributeChanged;
                AttributeInfo.AttributeCodingMethodChanged -= AttributeChanged;
                AttributeInfo.AttributeLevelLabelChanged -= AttributeLevelChanged;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
