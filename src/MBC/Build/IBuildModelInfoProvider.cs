/*
 * Describes the model that Build.Open and Build.CreateVariableLabelList use: the dependent
 * variable, whether an alternative-specific constant is included, and NumVariableSpecs indexed
 * variable specs. Each spec can be read as one variable with categories or as a labeled group with
 * a mapping.
 */
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.IO;
using BRASATEC.Data.MBC;
using System.Collections.Generic;

namespace BRASATEC.MBC.Build {
  using CONJ = BRASATEC.Data.Conjoint;

  public interface IBuildModelInfoProvider {
    int DependentVariable { get; }
    bool IncludeAlternativeSpecificConstant { get; }
    int NumVariableSpecs { get; }
    bool IsGroup(int idx);
    void GetVariableSpec(int idx, ref int iIndependentVariable, ref CONJ.AttributeCodingMethod enumCoding, ref int[] aiCategories);
    void GetVariableSpec(int idx, ref string strLabel, ref int[] aiIndependentVariables, ref CONJ.AttributeCodingMethod enumCoding, ref int[] aiMapping);
    string GetVariableSpecID(int idx);
    IEnumerable<string> GetVariableSpecLabels(bool bIncludeNonGroups=false);
  }
}
