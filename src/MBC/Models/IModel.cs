using System.Collections.Generic;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;

namespace BRASATEC.MBC.Models
{
    /// <summary>
    /// The model for one dependent variable: its variable specs, constraints and estimation
    /// settings. Members that both base interfaces declare are redeclared here so calls through
    /// IModel are not ambiguous.
    /// </summary>
    public interface IModel : IBuildModelInfoProvider, IConstraintDataProvider
    {
        new bool IncludeAlternativeSpecificConstant { get; set; }
        new int NumVariableSpecs { get; }
        new bool IsGroup(int idx);
        /// <summary>
        /// This overload is for a plain spec and the one below is for a group. Model throws when
        /// either is used on the other kind.
        /// </summary>
        new void GetVariableSpec(int idx, ref int iIndependentVariable, ref AttributeCodingMethod enumCoding, ref int[] aiCategories);
        new void GetVariableSpec(int idx, ref string strLabel, ref int[] aiIndependentVariables, ref AttributeCodingMethod enumCoding, ref int[] aiMapping);
        new string GetVariableSpecID(int idx);

        IConstraintInfo ConstraintInfo { get; }
        ILogitProjectSettings LogitSettings { get; }
        IHBProjectSettings HBSettings { get; }

        /// <summary>
        /// The model as XML, as stored with an estimation run.
        /// </summary>
        string SerializeModel();

        int GetVariableSpecVariable(int idx);
        int[] GetVariableSpecVariables(int idx);
        int[] GetVariableSpecCategories(int idx);
        AttributeCodingMethod GetVariableSpecCoding(int idx);

        /// <summary>
        /// Adds iNumToAdd placeholder specs with variable -1 and no categories. This and the other
        /// edit methods return the model's dirty flag afterwards, not whether this call changed
        /// anything.
        /// </summary>
        bool AddVariableSpec(int iNumToAdd);
        bool AddVariableSpec(int iIndependentVariable, AttributeCodingMethod enumCoding, int[] aiCategories);
        bool RemoveVariableSpec(int idx);
        bool RemoveEmptyVariableSpecs();
        bool SwapVariableSpec(int a, int b);
        bool SetVariableSpecVariable(int idx, int iIndependentVariable);
        bool SetVariableSpecVariable(int idx, int iIndependentVariable, AttributeCodingMethod enumCoding);
        bool SetVariableSpecCoding(int idx, AttributeCodingMethod enumCoding);
        bool SetVariableSpecCategories(int idx, int[] aiCategories);

        bool CanChangeCollapsedCoding(IVariableInfo varinfo, int idx, AttributeCodingMethod coding);
        /// <summary>
        /// Returns an empty string when the collapse is allowed, otherwise a message to show.
        /// aiVariables are positions in the spec list.
        /// </summary>
        string CanCollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables);
        bool CollapseVariables(IVariableInfo varinfo, string strLabel, params int[] aiVariables);
        /// <summary>
        /// The group is found by its label.
        /// </summary>
        bool UncollapseVariables(string strLabel);
    }
}
