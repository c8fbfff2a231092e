/*
 * Describes one entry of a sensitivity table: either a dependent variable with its chosen
 * categories, or a netted variable referred to by label. In both cases it also lists the
 * independent variables to vary and how each one is stepped. Equality compares only the fields
 * that matter for the item's kind, so a netted item ignores DependentVariable and
 * DependentCategories, and an ordinary item ignores the label. The XmlElement attributes make the
 * arrays serialize as repeated elements.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace BRASATEC.Data.Simulation.MBC
{
    public class SensitivityTableItem
    {
        public enum InterpolationSteps
        {
            [Description("No interpolation")]
            None,
            [Description("Two steps")]
            Two,
            [Description("Four steps")]
            Four,
            [Description("Five steps")]
            Five, 
            [Description("Ten steps")]
            Ten,
            [Description("User-specified values")]
            Custom
        }

        public int DependentVariable { get; set; }
        [XmlElement("DependentCategory")]
        public int[] DependentCategories { get; set; }

        public string NettedVariableLabel { get; set; }

        [XmlElement("IndependentVariable")]
        public IVInfo[] IndependentVariables { get; set; }

        public bool IsNettedVariable
        {
            // An empty label counts the same as null, so an item whose label is "" is treated as
            // an ordinary dependent-variable item.
            get { return !String.IsNullOrEmpty(NettedVariableLabel); }
        }

        public override bool Equals(object obj)
        {
            return (obj is SensitivityTableItem) && Equals(obj as SensitivityTableItem);
        }

        public bool Equals(SensitivityTableItem item)
        {
            // Items of different kinds are never equal, even if their other fields match.
            if (this.IsNettedVariable != item.IsNettedVariable)
                return false;


            if (!this.IsNettedVariable)
            {
                if (DependentVariable != item.DependentVariable)
                    return false;

                if (!DependentCategories.Compare(item.DependentCategories))
                    return false;
            }
            else
            {
                // String.Compare with two arguments is culture-sensitive and case-sensitive, so
                // "a" and "A" differ.
                if (String.Compare(this.NettedVariableLabel, item.NettedVariableLabel) != 0)
                    return false;
            }

            // The independent variables are compared for both kinds of item.
            if (!IndependentVariables.Compare(item.IndependentVariables))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public class IVInfo
        {
            public int Variable { get; set; }
            public InterpolationSteps InterpolationStep { get; set; }
            [XmlElement("Step")]
            public double[] CustomSteps { get; set; }

            public override bool Equals(object obj)
            {
                return (obj is IVInfo) && Equals(obj as IVInfo);
            }

            /// <summary>
            /// Equal when the variable, the step kind and the custom steps all match. CustomSteps
            /// is compared even when InterpolationStep is not Custom.
            /// </summary>
            public bool Equals(IVInfo info)
            {
                if (Variable != info.Variable)
                    return false;

                if (InterpolationStep != info.InterpolationStep)
                    return false;

                if (!CustomSteps.Compare(info.CustomSteps))
                    return false;

                return true;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }
    }

}
