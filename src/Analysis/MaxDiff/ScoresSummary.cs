/*
 * Gathers score arrays one at a time and reports, for each item, the mean and a normal 95%
 * confidence interval. Create fixes the item count, AddScores stores the arrays, and both
 * properties recompute from every stored array each time they are read. Only the first ItemCount
 * values of an array are read, so each array needs at least that many. When there are too few
 * arrays, the properties return ArithmeticErrorValue in place of numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.MaxDiff
{
  public class ScoresSummary
  {
    #region Initializtion
    private ScoresSummary()
      : base()
    {
      lstScores = new List<double[]>();
    }

    public static ScoresSummary Create(int itemcount)
    {
      return new ScoresSummary()
      {
          ItemCount = itemcount
      };
    }
    #endregion

    #region Public Methods
    public void AddScores(IEnumerable<double> scores)
    {
      // ToArray copies the sequence, so later changes to the caller's source do not change the
      // stored scores.
      lstScores.Add(scores.ToArray());
    }
    #endregion

    #region Public Properties
    public int ItemCount { get; private set; }
    public double[] Averages
    {
      get
      {
        if (lstScores.Count == 0)
        {
          // With no arrays stored, every average is the marker value Double.MinValue.
          return Enumerable.Repeat(ArithmeticErrorValue, ItemCount).ToArray();
        }
        double[] sums = new double[ItemCount];
        foreach (double[] dblScores in lstScores)
        {
          for (int i = 0; i < ItemCount; i++) sums[i] += dblScores[i];
        }
        return sums.Select(x => x / lstScores.Count).ToArray();
      }
    }
    public double[,] Confidences
    {
      get
      {
        double[,] intervals = new double[ItemCount, 2];
        // The sample deviation below divides by n-1, so fewer than two arrays leaves it undefined
        // and every bound gets the marker instead.
        if (lstScores.Count <= 1) intervals.Initialize(ArithmeticErrorValue);
        else
        {
          double[] averages = Averages;
          double[] squaredDeviations = new double[ItemCount];
          foreach (double[] dblScores in lstScores)
          {
            for (int i = 0; i < ItemCount; i++) squaredDeviations[i] += Math.Pow(dblScores[i] - averages[i], 2);
          }
          // This is the sample standard deviation; from here the array holds the margin, not
          // squared deviations.
          for (int i = 0; i < ItemCount; i++) squaredDeviations[i] = System.Math.Sqrt(squaredDeviations[i] / (lstScores.Count - 1.0));
          for (int i = 0; i < ItemCount; i++)
          {
            squaredDeviations[i] /= System.Math.Sqrt((double)lstScores.Count);
            // 1.96 is the two-sided z-value for 95%, e.g. sd 2 with 5 sets gives 2/sqrt(5)*1.96 =
            // about 1.75 on each side.
            squaredDeviations[i] *= 1.96;
          }
          for (int i = 0; i < ItemCount; i++)
          {
            // Column 0 holds the lower bound and column 1 the upper, each at the average plus or
            // minus the margin.
            intervals[i, 0] = averages[i] - squaredDeviations[i];
            intervals[i, 1] = averages[i] + squaredDeviations[i];
          }
        }
        return intervals;
      }
    }
    public const double ArithmeticErrorValue = Double.MinValue;
    #endregion
    #region Members
    private List<double[]> lstScores;
    #endregion
  }
}
