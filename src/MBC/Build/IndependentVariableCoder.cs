/*
 * Turns a category index or a fractional category code of an independent variable into numeric
 * predictors: dummy vectors for part-worth coding, and centered, range-scaled values for linear
 * and log-linear coding. Every method first throws if the variable's type is not Independent, then
 * reads the category count or the category values from the variable info.
 */
using BRASATEC.Data;
using System;
using System.Linq;

namespace BRASATEC.MBC.Build {
  using MBC = BRASATEC.Data.MBC;
  using CONJ = BRASATEC.Data.Conjoint;

  internal static class IndependentVariableCoder {
    public static int[] PartWorth(MBC.IVariableInfo varinfo, int var, int cat) {
      if (varinfo.GetVariableType(var) != MBC.VariableType.Independent)
        throw new Exception(string.Format("The variable '{0}' cannot be coded as a part-worth function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));

      int iNumCat = varinfo.GetVariableCategoryCount(var);

      return VariableCoder.DummyHead(iNumCat, cat).ToArray();
    }

    public static double[] PartWorth(MBC.IVariableInfo varinfo, int var, double code) {
      if (varinfo.GetVariableType(var) != MBC.VariableType.Independent)
        throw new Exception(string.Format("The variable '{0}' cannot be coded as a part-worth function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));

      int iNumCat = varinfo.GetVariableCategoryCount(var);
      // Codes must lie from 0 to the category count minus one, and values outside that range
      // throw.
      if (((code < 0) || (code > iNumCat - 1))) throw new Exception("Extrapolated values cannot be used with part worth coding.");
      // Category 0 is the reference level and has no column, so a variable with 4 categories
      // yields 3 entries.
      var result = new double[iNumCat - 1];
      // A code of exactly Double.Epsilon leaves every entry zero, and so does a code of 0.
      if (code != Double.Epsilon) {
        int iPart = Convert.ToInt32(Math.Floor(code));
        int iPartNext = Convert.ToInt32(Math.Ceiling(code));
        // A fractional code splits its weight between the two neighbouring categories. With 4
        // categories, 1.25 gives iPart 1, iPartNext 2 and dMore 0.25, so the result is [0.75,
        // 0.25, 0]. A whole code such as 2 sets only result[1] to 1.
        double dMore = code % 1;
        if (iPart > 0)
          result[iPart - 1] = 1 - dMore;
        if (iPart < iPartNext)
          result[iPartNext - 1] = dMore;
      }

      return result;
    }

    public static double Linear(MBC.IVariableInfo varinfo, int var, int cat) {
      if (varinfo.GetVariableType(var) != MBC.VariableType.Independent)
        throw new Exception(string.Format("The variable '{0}' cannot be coded as a linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));

      double[] aLevels = varinfo.GetVariableCategoryValues(var).ToArray();

      // The level value is centered on the mean of all levels and divided by their range. Levels
      // {10, 20, 40} give a mean of 23.33 and a range of 30, so category 0 codes to -0.44 and
      // category 2 codes to 0.56.
      return (aLevels[cat] - aLevels.Average()) / (aLevels.Max() - aLevels.Min());
    }

    public static double Linear(MBC.IVariableInfo varinfo, int var, double code) {
      if (varinfo.GetVariableType(var) != MBC.VariableType.Independent)
        throw new Exception(string.Format("The variable '{0}' cannot be coded as a linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));

      // Double.Epsilon codes to 0. Any other code is shifted by one before
      // LevelValues.ToLevelValue maps it onto the level values, and the result is then centered
      // and scaled as in the integer overload.
      if (code == Double.Epsilon) return 0;
      double[] aLevels = varinfo.GetVariableCategoryValues(var).ToArray();

      return (LevelValues.ToLevelValue(code + 1, aLevels) - aLevels.Average()) / (aLevels.Max() - aLevels.Min());
    }

    public static double LogLinear(MBC.IVariableInfo varinfo, int var, int cat) {
      if (varinfo.GetVariableType(var) != MBC.VariableType.Independent)
        throw new Exception(string.Format("The variable '{0}' cannot be coded as a log-linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));

      // Natural logs are taken before centering, so level values must be positive for finite
      // results. Levels {1, 10, 100} give logs 0, 2.30 and 4.61, which code categories 0 and 2 to
      // -0.5 and 0.5.
      double[] aLevels = varinfo.GetVariableCategoryValues(var).Select(d => Math.Log(d)).ToArray();

      return (aLevels[cat] - aLevels.Average()) / (aLevels.Max() - aLevels.Min());
    }

    public static double LogLinear(MBC.IVariableInfo varinfo, int var, double code) {
      if (varinfo.GetVariableType(var) != MBC.VariableType.Independent)
        throw new Exception(string.Format("The variable '{0}' cannot be coded as a log-linear function.  Only Independent (Categorical) variables can be used in coding.", varinfo.GetVariableLabel(var)));

      // As in Linear, Double.Epsilon codes to 0, and other codes go through
      // LevelValues.ToLevelValue on the log values.
      if (code == Double.Epsilon) return 0;

      double[] aLevels = varinfo.GetVariableCategoryValues(var).Select(d => Math.Log(d)).ToArray();

      return (LevelValues.ToLevelValue(code + 1, aLevels) - aLevels.Average()) / (aLevels.Max() - aLevels.Min());
    }
  }
}
