/*
 * Lets the user build model constraints one selection at a time. Initialize turns every variable
 * spec into a SubmodelInfo and adds it to lstSubmodels and lbVariable in the same order, so the
 * handlers use lbVariable.SelectedIndex as an index into lstSubmodels. Selection changes cascade
 * from the variable list to the first option list to the second option list, and each step
 * rechecks through IsValid whether Add is enabled. Add turns the chosen indices into one or more
 * Constraint objects and passes each to the IConstraintInfo. Initialize must run first, since
 * every handler reads the fields it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data.Conjoint;
using BRASATEC.Data.MBC;

namespace BRASATEC.Forms.MBC
{
    public partial class AddConstraintForm : Form
    {
        /// <summary>
        /// One selectable variable spec. IndependentVariable is -1 for groups, whose Categories are
        /// generated labels. Options stays null until the second pass in Initialize fills it.
        /// </summary>
        class SubmodelInfo
        {
            public string ID {get;set;}
            public int IndependentVariable { get; set; }
            public string Label { get; set; }
            public AttributeCodingMethod Coding { get; set; }
            public string[] Categories { get; set; }
            public Option[] Options { get; set; }

            public override string ToString()
            {
                // lbVariable displays items through this, e.g. the label followed by the coding
                // description in brackets.
                return string.Format("{0} [{1}]", Label, Coding.ToDescription());
            }

            /// <summary>
            /// For PartWorth, entries 0 and 1 are the two orderings and entry k+2 is category k.
            /// For the linear codings, 0 and 1 are the sign choices and k+2 is Options[k]. Each
            /// case jumps straight to the return. Excluded yields an empty list and any
            /// other coding throws.
            /// </summary>
            public string[] GetFirstOptions()
            {
                List<string> lstOptions = new List<string>();
                switch (Coding)
                {
                    case AttributeCodingMethod.PartWorth:
                        lstOptions.Add("Constrain best-to-worst");
                        lstOptions.Add("Constrain worst-to-best");
                        lstOptions.AddRange(Options.Select((o) => o.Label));
                        // C# forbids falling through a non-empty case, so the shared return is
                        // reached with goto case.
                        goto case AttributeCodingMethod.Excluded;
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                    case AttributeCodingMethod.UserSpecified:
                        lstOptions.Add("Constrain greater than zero");
                        lstOptions.Add("Constrain less than zero");
                        lstOptions.AddRange(Options.Select((o) => string.Format("Prefer to '{0}'", o.Label)));
                        goto case AttributeCodingMethod.Excluded;
                    case AttributeCodingMethod.Excluded:
                        return lstOptions.ToArray();
                    default:
                        throw new Exception();
                }
            }

            /// <summary>
            /// Returns null for non-part-worth codings and for the two ordering choices, which the
            /// first-option handler takes as the cue to disable the second list. Otherwise it lists
            /// every category except the one chosen first. With 4 categories and first option 3
            /// (category 1), it returns categories 0, 2 and 3.
            /// </summary>
            public string[] GetSecondOptions(int iFirstOption)
            {
                if (Coding != AttributeCodingMethod.PartWorth) return null;
                if (iFirstOption < 2) return null;
                return Options.Where((o,i)=>i != iFirstOption - 2).Select((o)=>o.Label).ToArray();
            }

            
            /// <summary>
            /// A first option is always required. A part-worth category choice also needs a second
            /// pick. An Excluded entry has an empty first list, so its first index stays -1 and Add
            /// stays disabled.
            /// </summary>
            public bool IsValid(int iFirstOption, int iSecondOption)
            {
                if (iFirstOption == -1) return false;
                if (Coding == AttributeCodingMethod.PartWorth && iFirstOption >= 2 && iSecondOption == -1) return false;
                return true;
            }
            
            /// <summary>
            /// Maps the two list indices back to constraints. Its input is assumed to have passed
            /// IsValid.
            /// </summary>
            public Constraint[] CreateConstraint(int iFirstOption, int iSecondOption)
            {
                List<Constraint> con = new List<Constraint>();
                if (Coding == AttributeCodingMethod.PartWorth)
                {
                    if (iFirstOption == 0)
                    {
                        // With n categories the ordering choices make n-1 adjacent pairs. For 3
                        // categories option 0 gives (0,1),(1,2) and option 1 gives the reversed
                        // pairs (1,0),(2,1).
                        for (int iCat = 0; iCat < Categories.Length - 1; iCat++)
                        {
                            PartWorthConstraint pwc = new PartWorthConstraint() { Variable = ID };
                            pwc.Category1 = iCat; pwc.Category2 = iCat + 1;
                            con.Add(pwc);
                        }
                    }
                    else if (iFirstOption == 1)
                    {
                        for (int iCat = 0; iCat < Categories.Length - 1; iCat++)
                        {
                            PartWorthConstraint pwc = new PartWorthConstraint() { Variable = ID };
                            pwc.Category1 = iCat + 1; pwc.Category2 = iCat;    
                            con.Add(pwc);
                        }
                    }
                    else
                    {
                        PartWorthConstraint pwc = new PartWorthConstraint() { Variable = ID };
                        pwc.Category1 = iFirstOption - 2; 
                        pwc.Category2 = iSecondOption;
                        // The second list omits the first category, so indices at or past it shift
                        // up by one. With first option 3, Category1 = 1. A second index of 1
                        // becomes category 2, while 0 stays category 0.
                        if (pwc.Category2 >= pwc.Category1) pwc.Category2++;
                        con.Add(pwc);
                    }
                }
                else
                {
                    // Indices 0 and 1 match the labels from GetFirstOptions: greater than zero,
                    // then less than zero.
                    if (iFirstOption == 0)
                    {
                        LinearZeroConstraint lzc = new LinearZeroConstraint() { Variable = ID };
                        lzc.Comparator = ConstraintComparator.GreaterThan;
                        con.Add(lzc);
                    }
                    else if (iFirstOption == 1)
                    {
                        LinearZeroConstraint lzc = new LinearZeroConstraint() { Variable = ID };
                        lzc.Comparator = ConstraintComparator.LessThan;
                        con.Add(lzc);
                    }
                    else
                    {
                        // Options[k] came from another linear-type spec in the second pass of
                        // Initialize, so its ID names that spec. This constraint is always created
                        // with GreaterThan.
                        TwoLinearsConstraint tlc = new TwoLinearsConstraint() { Variable1 = ID, Variable2 = Options[iFirstOption - 2].ID };
                        tlc.Comparator = ConstraintComparator.GreaterThan;
                        con.Add(tlc);
                    }                        
                }
                return con.ToArray();
            }

            /// <summary>
            /// For part-worth entries, ID is the owning spec and Index the category. For linear
            /// entries, ID is the other spec and Index its independent variable, which is -1 for a
            /// group.
            /// </summary>
            public class Option
            {
                public string ID {get;set;}
                public int Index {get;set;}
                public string Label {get;set;}
                public AttributeCodingMethod Coding { get; set; }

                public override string ToString()
                {
                    return Label;
                }
            }
        }

        /// <summary>
        /// Kept parallel to lbVariable.Items, and read by position in every handler.
        /// </summary>
        List<SubmodelInfo> lstSubmodels = new List<SubmodelInfo>();

        IConstraintInfo ConstraintInfo;
        IConstraintDataProvider DataProvider;
        IVariableInfo VariableInfo;

        /// <summary>
        /// Counts Add clicks for the summary label, one per click however many constraints that
        /// click created.
        /// </summary>
        int iAddCount;

        /// <summary>
        /// Raised once for each constraint added, so a single ordering choice can raise it several
        /// times.
        /// </summary>
        public event EventHandler ConstraintAdded;

        public AddConstraintForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds lstSubmodels and the variable list from the provider, then sets the initial
        /// disabled state of the option lists.
        /// </summary>
        public void Initialize(IConstraintInfo constraints, IConstraintDataProvider provider, IVariableInfo varinfo)
        {
            this.ConstraintInfo = constraints;
            this.DataProvider = provider;
            this.VariableInfo = varinfo;

            lbVariable.Items.Clear();
            for (int iVariableSpecIdx = 0; iVariableSpecIdx < DataProvider.NumVariableSpecs; iVariableSpecIdx++)
            {
                if (!DataProvider.IsGroup(iVariableSpecIdx))
                {
                    // The ref arguments need definite values. -1 stays as a sentinel if the
                    // provider leaves it unchanged, and such specs are skipped.
                    int iIndependentVariable = -1;
                    AttributeCodingMethod enumCoding = AttributeCodingMethod.Linear;
                    int[] aiCategories = null;
                    DataProvider.GetVariableSpec(iVariableSpecIdx, ref iIndependentVariable, ref enumCoding, ref aiCategories);
                    if (iIndependentVariable != -1)
                    {
                        var ss = new SubmodelInfo()
                        {
                            ID = DataProvider.GetVariableSpecID(iVariableSpecIdx),
                            IndependentVariable = iIndependentVariable,
                            Label = VariableInfo.GetVariableLabel(iIndependentVariable),
                            Categories = VariableInfo.GetVariableCategoryLabels(iIndependentVariable).ToArray(),
                            Coding = enumCoding
                        };
                        lstSubmodels.Add(ss);
                        lbVariable.Items.Add(ss);
                    }
                }
                else
                {
                    string strLabel = string.Empty;
                    AttributeCodingMethod enumCoding = AttributeCodingMethod.Linear;
                    int[] aiIndVars = null;
                    int[] aiMapping = null;
                    DataProvider.GetVariableSpec(iVariableSpecIdx, ref strLabel, ref aiIndVars, ref enumCoding, ref aiMapping);
                    List<string> lstLabels = new List<string>();
                    // Group category labels come from the category count of the first member
                    // variable only, e.g. label "Price" with 3 categories gives Price_1, Price_2,
                    // Price_3.
                    for (int idx = 0; idx < VariableInfo.GetVariableCategoryCount(aiIndVars[0]); idx++)
                        lstLabels.Add(string.Format("{0}_{1}", strLabel, idx + 1));
                    var ss = new SubmodelInfo()
                    {
                        ID = DataProvider.GetVariableSpecID(iVariableSpecIdx),
                        IndependentVariable = -1,
                        Label = strLabel,
                        Categories = lstLabels.ToArray(),
                        Coding = enumCoding
                    };
                    lstSubmodels.Add(ss);
                    lbVariable.Items.Add(ss);
                }
            }

            // Options are filled in a second pass because linear options need the complete list.
            // Other linear variables are matched by label, not ID. Excluded
            // entries keep null Options.
            for (int i = 0; i < lstSubmodels.Count; i++)
            {
                switch (lstSubmodels[i].Coding)
                {
                    case AttributeCodingMethod.PartWorth:
                        // ToArray evaluates the lambda at once, while i still holds the current
                        // entry. A deferred query would read i after the loop, when it is out of
                        // range.
                        lstSubmodels[i].Options = lstSubmodels[i].Categories.Select((s, idx) => new SubmodelInfo.Option() { ID =  lstSubmodels[i].ID, Index = idx, Label = s, Coding = lstSubmodels[i].Coding }).ToArray();
                        break;
                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.LogLinear:
                    case AttributeCodingMethod.UserSpecified:
                        // Here too ToArray evaluates the filter immediately, for the same reason
                        // about the captured i.
                        lstSubmodels[i].Options = lstSubmodels.Where((s) =>
                            {
                                return string.Compare(s.Label, lstSubmodels[i].Label) != 0 &&
                                (s.Coding == AttributeCodingMethod.Linear
                                || s.Coding == AttributeCodingMethod.LogLinear || s.Coding == AttributeCodingMethod.UserSpecified);
                            }).Select((s)=> new SubmodelInfo.Option() { ID = s.ID, Index = s.IndependentVariable, Label = s.Label, Coding = s.Coding}).ToArray();
                        break;
                    case AttributeCodingMethod.Excluded:
                        break;
                }
            }
			// With nothing selected this shows the placeholder in the first list and disables Add.
			lbVariable_SelectedIndexChanged(this,EventArgs.Empty);
        }

        private void lbVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Despite the name, this is the lbVariable position, used as the lstSubmodels index.
            int iIndependentVariable = lbVariable.SelectedIndex;

            lbFirstOption.Enabled = (lbVariable.SelectedIndex != -1);
            lbFirstOption.Items.Clear();

            if (iIndependentVariable != -1)
            {
                // Clearing the items just above resets lbFirstOption's selection to -1, so IsValid
                // returns false and Add stays off until a first option is picked.
                lbFirstOption.Items.AddRange(lstSubmodels[iIndependentVariable].GetFirstOptions());
                btAdd.Enabled = lstSubmodels[iIndependentVariable].IsValid(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex);
            }
            else
            {
                lbFirstOption.Items.Add("No variable is selected");
                btAdd.Enabled = false;
            }

            // Cascades so the second list is rebuilt for the new first list.
            lbFirstOption_SelectedIndexChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds the second list from the chosen first option, or shows a disabled placeholder
        /// when GetSecondOptions returns null or no variable is selected.
        /// </summary>
        private void lbFirstOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iIndependentVariable = lbVariable.SelectedIndex;
            string[] asOptions = null;
            if (iIndependentVariable != -1)
                asOptions = lstSubmodels[iIndependentVariable].GetSecondOptions(lbFirstOption.SelectedIndex);

            if (iIndependentVariable != -1 && asOptions != null)
            {
                lbSecondOption.Enabled = true;
                lbSecondOption.Items.Clear();
                lbSecondOption.Items.AddRange(asOptions);
            }
            else
            {
                lbSecondOption.Enabled = false;
                lbSecondOption.Items.Clear();
                lbSecondOption.Items.Add("Not available");
            }

            // Clearing the second list drops any earlier pick, so a part-worth category choice
            // needs a fresh second selection before Add is enabled again.
            lbSecondOption_SelectedIndexChanged(this, EventArgs.Empty);

            if (iIndependentVariable != -1)
            {
                btAdd.Enabled = lstSubmodels[iIndependentVariable].IsValid(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex);
            }
        }

        private void lbSecondOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            int iIndependentVariable = lbVariable.SelectedIndex;
            if (iIndependentVariable != -1)
            {
                btAdd.Enabled = lstSubmodels[iIndependentVariable].IsValid(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex);
            }
        }

        /// <summary>
        /// Runs only while Add is enabled, which IsValid allows only with a variable and a valid
        /// option selection.
        /// </summary>
        private void btAdd_Click(object sender, EventArgs e)
        {
            int iIndependentVariable = lbVariable.SelectedIndex;
            Constraint[] constraints = lstSubmodels[iIndependentVariable].CreateConstraint(lbFirstOption.SelectedIndex, lbSecondOption.SelectedIndex);

            for (int i = 0; i < constraints.Length; i++)
            {
                Constraint con = constraints[i];
                ConstraintInfo.AddConstraint(con);
                if (ConstraintAdded != null) ConstraintAdded(this, System.EventArgs.Empty);
            }
            // The pre-increment makes the first click show 1.
            lblSummary.Text = string.Format("{0} constraints added", ++iAddCount);
        }
    }
}
