/*
 * Rescales raw scores against a zero anchor, which is a 0 appended by default and kept in the
 * output. One path stretches the scores linearly so that max minus min spans 100. The other turns
 * each score into a choice probability and scales it by the set size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.MaxDiff
{
  public static class AnchoredScoreRescaler
  {
    #region Public Methods
    public static IEnumerable<double> ToAnchoredIntervalScores(IEnumerable<double> scores, bool bAddAnchor = true)
    {
      double x = 0;
      return ToAnchoredIntervalScores(scores, ref x, bAddAnchor);
    }

    public static IEnumerable<double> ToAnchoredIntervalScores(IEnumerable<double> scores, ref double scalefactor, bool bAddAnchor = true)
    {
      List<double> scrs = scores.ToList();
      if (bAddAnchor)
      {
        scrs.Add(0);
      }
      double range = scrs.Max() - scrs.Min();
      // For example, {2, -3} plus the anchor has a range of 5 and a scale of 20, giving {40, -60,
      // 0}; if all scores are equal, the scale is 0 and every output is 0.
      double dScale = range != 0 ? 100 / range : 0.0;
      scalefactor = dScale;
      return scrs.Select(s => s*dScale);
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Unlike the interval path, this one does not center the scores: with 4 items per set the
    /// anchor becomes exp(0)/(1+3)*400 = 100.
    /// </summary>
    public static IEnumerable<double> ToProbabilityScaledScores(IEnumerable<double> scores, int itemsperset, bool bAddAnchor = true)
    {
      List<double> scrs = scores.ToList();
      if (bAddAnchor)
      {
        scrs.Add(0);
      }
      return scrs
        .Select(s => Math.Exp(s))
        .Select(s => s / (s + itemsperset - 1.0))
        .Select(s => s*100*itemsperset);
    }
    #endregion
  }
}
