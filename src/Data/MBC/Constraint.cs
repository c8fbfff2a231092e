/*
 * Defines the serializable constraint types and how they sort and how each renders itself as text.
 * Each subclass names one or two variables by string key. Its ToString overload asks the
 * IConstraintDataProvider whether that key has a spec and whether it is a group. Group labels come
 * straight from the provider, while single variables are first resolved to an index and then
 * labelled through IVariableInfo. CompareTo orders a mixed list by first variable name. Ties
 * between different kinds are broken so part-worth comes before linear-zero, and linear-zero
 * before two-linears.
 */
using System;
using System.Xml.Serialization;

namespace BRASATEC.Data.MBC {
    /// <summary>
    /// XmlSerializer can only write and read the concrete subclasses held in a Constraint-typed
    /// array if each one is declared here. A new subclass needs its own XmlInclude.
    /// </summary>
    [XmlInclude(typeof(PartWorthConstraint))]
    [XmlInclude(typeof(LinearZeroConstraint))]
    [XmlInclude(typeof(TwoLinearsConstraint))]
    public abstract class Constraint:IComparable {
        /// <summary>
        /// Builds the user-facing sentence for the constraint. The provider resolves the variable
        /// key, and varinfo supplies labels for non-group variables.
        /// </summary>
        public abstract string ToString(IVariableInfo varinfo, IConstraintDataProvider provider);

        protected Constraint() {
        }

        //Supports programmatically sorting a list of constraints
        public int CompareTo(object obj) {
            // Anything that is not a Constraint sorts before this one.
            if (!(obj is Constraint))
                return -1;
            if (this is PartWorthConstraint) {
                var con1 = this as PartWorthConstraint;
                if (obj is PartWorthConstraint) {
                    var con2 = obj as PartWorthConstraint;
                    // Ordering is by variable name first, then by Category1, then by Category2.
                    // This uses string.CompareTo, so this constraint's Variable must not be null.
                    int iVarCmp1 = con1.Variable.CompareTo(con2.Variable);
                    if (iVarCmp1 < 0) return -1;
                    if (iVarCmp1 > 0) return 1;
                    if (con1.Category1 < con2.Category1) return -1;
                    if (con1.Category1 > con2.Category1) return 1;
                    if (con1.Category2 < con2.Category2) return -1;
                    if (con1.Category2 > con2.Category2) return 1;
                    return 0;
                }
                else if (obj is LinearZeroConstraint) {
                    var con2 = obj as LinearZeroConstraint;
                    // If the variable names match, the part-worth constraint sorts first.
                    int c = con1.Variable.CompareTo(con2.Variable);
                    if (c != 0)
                        return c;
                    return -1;
                }
                else if (obj is TwoLinearsConstraint) {
                    var con2 = obj as TwoLinearsConstraint;
                    // A two-linears constraint is keyed by its Variable1 when compared with a
                    // single-variable constraint.
                    int c = con1.Variable.CompareTo(con2.Variable1);
                    if (c != 0)
                        return c;
                    return -1;
                }
            }
            else if (this is LinearZeroConstraint) {
                var con1 = this as LinearZeroConstraint;
                if (obj is PartWorthConstraint) {
                    var con2 = obj as PartWorthConstraint;
                    int c = con1.Variable.CompareTo(con2.Variable);
                    if (c != 0)
                        return c;
                    // This mirrors the part-worth-versus-linear-zero case with the sign reversed,
                    // so the two directions agree.
                    return 1;
                }
                else if (obj is LinearZeroConstraint) {
                    var con2 = obj as LinearZeroConstraint;
                    return con1.Variable.CompareTo(con2.Variable);
                }
                else if (obj is TwoLinearsConstraint) {
                    var con2 = obj as TwoLinearsConstraint;
                    int c = con1.Variable.CompareTo(con2.Variable1);
                    if (c != 0)
                        return c;
                    // With equal names, linear-zero sorts before two-linears.
                    return -1;
                }
            }
            else if (this is TwoLinearsConstraint) {
                var con1 = this as TwoLinearsConstraint;
                if (obj is PartWorthConstraint) {
                    var con2 = obj as PartWorthConstraint;
                    int c = con1.Variable1.CompareTo(con2.Variable);
                    if (c != 0)
                        return c;
                    // With equal names, two-linears sorts after both single-variable kinds.
                    return 1;
                }
                else if (obj is LinearZeroConstraint) {
                    var con2 = obj as LinearZeroConstraint;
                    int c = con1.Variable1.CompareTo(con2.Variable);
                    if (c != 0)
                        return c;
                    return 1;
                }
                else if (obj is TwoLinearsConstraint) {
                    var con2 = obj as TwoLinearsConstraint;
                    int c = con1.Variable1.CompareTo(con2.Variable1);
                    if (c != 0)
                        return c;
                    // Two two-linears constraints with the same Variable1 are ordered by
                    // Variable2.
                    return con1.Variable2.CompareTo(con2.Variable2);
                }
            }
            // This is reached only when this or obj is some other Constraint subclass.
            return -1;
        }


        /// <summary>
        /// This is serialized with the constraint. The two-linears and linear-zero ToString
        /// overloads accept only GreaterThan or LessThan.
        /// </summary>
        public ConstraintComparator Comparator { get; set; }

        /// <summary>
        /// Type is not serialized. It is restored because XmlSerializer runs the subclass's
        /// parameterless constructor, which sets it.
        /// </summary>
        [XmlIgnore]
        public ConstraintType Type { get; protected set; }
    }


    public class PartWorthConstraint:Constraint {
        public PartWorthConstraint():base() {
            this.Type = ConstraintType.PartWorth;
            // Part-worth constraints default to GreaterThan, meaning Category1 is preferred over
            // Category2.
            this.Comparator = ConstraintComparator.GreaterThan;
        }

        public string Variable { get; set; }
        /// <summary>
        /// Category1 and Category2 are zero-based category indexes of Variable.
        /// </summary>
        public int Category1 { get; set; }
        public int Category2 { get; set; }

        public override string ToString(IVariableInfo varinfo, IConstraintDataProvider provider) {
            // These placeholders survive into the text when the provider has no spec for Variable.
            string strVariableLabel = "(no label)";
            string strCategory1Label = "(no label)";
            string strCategory2Label = "(no label)";

            if (provider.ContainsVariableSpec(Variable)) {
                if (provider.IsGroup(Variable)) {
                    int[] aiLabels = null;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    provider.GetVariableSpec(Variable, ref strVariableLabel, ref aiLabels, ref enumCode, ref aiFlags);

                    // A group has no category labels, so the category number is shown one-based
                    // after the group label. For example, group "Brand" with Category1 = 0 gives
                    // "Brand_1".
                    strCategory1Label = strVariableLabel + "_" + (Category1 + 1).ToString();
                    strCategory2Label = strVariableLabel + "_" + (Category2 + 1).ToString();
                }
                else {
                    int iVarIndex = -1;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    // For a non-group variable the provider yields its index, which is then used
                    // for the label lookups in varinfo.
                    provider.GetVariableSpec(Variable, ref iVarIndex, ref enumCode, ref aiFlags);

                    strVariableLabel = varinfo.GetVariableLabel(iVarIndex);
                    strCategory1Label = varinfo.GetVariableCategoryLabel(iVarIndex, Category1);
                    strCategory2Label = varinfo.GetVariableCategoryLabel(iVarIndex, Category2);
                }
            }

            return string.Format(
                "'{0}': Prefer '{1}' to '{2}'",
                strVariableLabel,
                strCategory1Label, strCategory2Label
                );
        }
    }

    public class LinearZeroConstraint:Constraint {
        public LinearZeroConstraint():base() {
            this.Type = ConstraintType.LinearZero;
        }

        public string Variable { get; set; }

        public override string ToString(IVariableInfo varinfo, IConstraintDataProvider provider) {
            string strVariableLabel = "(no label)";

            if (provider.ContainsVariableSpec(Variable)) {
                if (provider.IsGroup(Variable)) {
                    int[] aiLabels = null;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    provider.GetVariableSpec(Variable, ref strVariableLabel, ref aiLabels, ref enumCode, ref aiFlags);
                }
                else {
                    int iVarIndex = -1;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    provider.GetVariableSpec(Variable, ref iVarIndex, ref enumCode, ref aiFlags);

                    strVariableLabel = varinfo.GetVariableLabel(iVarIndex);
                }
            }

            // The comparator picks the sign. Any value other than GreaterThan or LessThan throws.
            if (Comparator == ConstraintComparator.GreaterThan)
                return string.Format("'{0}' should be greater than zero", strVariableLabel);
            else if (Comparator == ConstraintComparator.LessThan)
                return string.Format("'{0}' should be less than zero", strVariableLabel);
            else
                throw new Exception("how did we get here?");
        }
    }

    public class TwoLinearsConstraint:Constraint {
        public string Variable1 { get; set; }
        public string Variable2 { get; set; }

        public TwoLinearsConstraint()
            : base() {
                this.Type = ConstraintType.TwoLinears;
        }        

        public override string ToString(IVariableInfo varinfo, IConstraintDataProvider provider) {
            // Unlike the other kinds, missing specs leave the labels empty rather than "(no
            // label)".
            string strVariableLabel1 = string.Empty;
            string strVariableLabel2 = string.Empty;

            if (provider.ContainsVariableSpec(Variable1)) {
                if (provider.IsGroup(Variable1)) {
                    int[] aiLabels = null;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    provider.GetVariableSpec(Variable1, ref strVariableLabel1, ref aiLabels, ref enumCode, ref aiFlags);
                }
                else {
                    int iVarIndex = -1;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    provider.GetVariableSpec(Variable1, ref iVarIndex, ref enumCode, ref aiFlags);

                    strVariableLabel1 = varinfo.GetVariableLabel(iVarIndex);
                }
            }
            if (provider.ContainsVariableSpec(Variable2)) {
                if (provider.IsGroup(Variable2)) {
                    int[] aiLabels = null;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    provider.GetVariableSpec(Variable2, ref strVariableLabel2, ref aiLabels, ref enumCode, ref aiFlags);
                }
                else {
                    int iVarIndex = -1;
                    Conjoint.AttributeCodingMethod enumCode = Conjoint.AttributeCodingMethod.PartWorth;
                    int[] aiFlags = null;
                    provider.GetVariableSpec(Variable2, ref iVarIndex, ref enumCode, ref aiFlags);

                    strVariableLabel2 = varinfo.GetVariableLabel(iVarIndex);
                }
            }

            // LessThan swaps the arguments, so the sentence always names the preferred variable
            // first. For example, A LessThan B reads "Prefer 'B' to 'A'".
            if (Comparator == ConstraintComparator.GreaterThan)
                return string.Format("Prefer '{0}' to '{1}'", strVariableLabel1, strVariableLabel2);
            else if (Comparator == ConstraintComparator.LessThan)
                return string.Format("Prefer '{0}' to '{1}'", strVariableLabel2, strVariableLabel1);
            else
                throw new Exception("how did we get here?");
        }
    }
}
