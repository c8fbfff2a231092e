using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.MaxDiff
{
  public static class ScoreRescaler
  {

    #region Zero Centered Scores
    /// <summary>
    /// zero centered scores will be raw scores minus the average score.
    /// </summary>
    /// return an IENumerable<double> of zero centered scores
    public static IEnumerable<double> ToZeroCenteredScores(IEnumerable<double> scores, bool bAddReferenceItem = true)
    {
      List<double> lstScores = scores.ToList();
      if (bAddReferenceItem)
      {
        // The reference item is 0 and is included in both the average and the output, so the
        // result has one more element than the input.
        lstScores.Add(0);
      }
      // Average() is re-evaluated for every element inside the lambda, and the query runs lazily
      // over lstScores, so each enumeration recomputes it.
      return lstScores.Select(s => s - lstScores.Average());
    }

    /// <summary>
    /// zero centered interval scores will be the (select scores - average) * (100 / (max - min)) so that scores 
    /// span a range of 100.  If all scores are equal every score will be zero.
    /// </summary>
    /// return an IENumerable<double> of zero centered scores
    public static IEnumerable<double> ToZeroCenteredIntervalScores(IEnumerable<double> scores, bool bAddReferenceItem = true)
    {
      List<double> lstScores = scores.ToList(); ;
      if (bAddReferenceItem)
      {
        lstScores.Add(0);
      }

      double min = lstScores.Min(), max = lstScores.Max(),
        avg = lstScores.Average(),
        constant = 0.0;

      // With all scores equal the range is zero; the constant stays 0 so every score is 0 instead
      // of dividing by zero.
      if (min != max)
      {
        constant = (100 / (max - min));
      }

      // For example, scores 2 and 4 plus the reference 0 have average 2 and range 4, giving -50, 0
      // and 50.
      return lstScores.Select(s => (s - avg) * constant);
    }
    #endregion

    #region Probability Scaled Scores
    /// <summary>
    /// Each raw score is zero centered and exponentiated, converted to the probability 
    /// of being chosen from a set of itemsperset items (e / (e + itemsperset - 1)), and 
    /// the resulting probabilities are rescaled so that they sum to 100.
    /// </summary>
    /// 
    /// <param name="scores">scores from the Analysis Utility Estimation Engine</param>
    /// <param name="itemsperset">number of items per set</param>
    /// <param name="bAddReferenceItem">whether to add a zero item to the average such as when performing a full zero centering</param>
    /// <returns>an IENumerable<double> of probability variable scores</returns>
    public static IEnumerable<double> ToProbabilityScaledScores(IEnumerable<double> scores, int itemsperset, bool bAddReferenceItem = true)
    {
      List<double> lstScores = scores.ToList();
      if (bAddReferenceItem)
      {
        lstScores.Add(0);
      }
      lstScores = lstScores
        .Select(s => System.Math.Exp(s - lstScores.Average()))
        .Select(s => s / (s + itemsperset - 1.0))
        .ToList();

      double sum = lstScores.Sum();
      // Returning the raw probabilities when the sum is zero avoids dividing by zero.
      if (sum == 0) return lstScores;
      // Rescales so the values sum to 100, e.g. probabilities 0.2 and 0.3 become 40 and 60.
      return lstScores.Select(s => (s / sum) * 100);
    }
    #endregion
  }
}
