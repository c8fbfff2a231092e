using System;

namespace BRASATEC.Data.MBC
{
    /// <summary>
    /// Supplys data to the Constraints GUI
    /// </summary>
    public interface IConstraintDataProvider
    {
        /// <summary>
        /// Fired when the model changes and GUIs should refresh their data
        /// </summary>
        event EventHandler ModelChanged;

        /// <summary>
        /// Valid indices for the index-based members run from 0 to NumVariableSpecs - 1.
        /// </summary>
        int NumVariableSpecs { get; }

        /// <summary>
        /// Returns if the VariableSpec at the index is a Group
        /// </summary>
        bool IsGroup(int idx);
        bool IsGroup(string id);

        /// <summary>
        /// This overload is for specs where IsGroup is false. AddConstraintForm seeds the index
        /// with -1 and treats -1 after the call as "no independent variable".
        /// </summary>
        void GetVariableSpec(int idx, ref int iIndependentVariable, ref Data.Conjoint.AttributeCodingMethod enumCoding, ref int[] aiCategories);
        /// <summary>
        /// This overload is for group specs. AddConstraintForm reads category labels from the first
        /// entry of aiIndependentVariables.
        /// </summary>
        void GetVariableSpec(int idx, ref string strLabel, ref int[] aiIndependentVariables, ref Data.Conjoint.AttributeCodingMethod enumCoding, ref int[] aiMapping);

        void GetVariableSpec(string id, ref int iIndependentVariable, ref Data.Conjoint.AttributeCodingMethod enumCoding, ref int[] aiCategories);
        void GetVariableSpec(string id, ref string strLabel, ref int[] aiIndependentVariables, ref Data.Conjoint.AttributeCodingMethod enumCoding, ref int[] aiMapping);

        /// <summary>
        /// Gives the id that the string-based overloads accept.
        /// </summary>
        string GetVariableSpecID(int idx);
        
        Conjoint.AttributeCodingMethod GetVariableSpecCoding(string id);
        bool ContainsVariableSpec(string id);

    }
}
