/*
 * Reads estimated draws by respondent and draw index, along with counts, a mean constrained beta,
 * and Reset.
 */
using System.Collections.Concurrent;

namespace BRASATEC.MBC.HB
{
  /// <summary>
  /// Interface for HB utilities
  /// </summary>
  public interface IHBUtilities
  {
    void Reset();
    int GetNumRespondents();
    int GetNumDraws();
    void GetDraw(int iResp, int iDraw, ref double dRLH, ref double[] adUtils);
    double[] GetMeanConstrainedBeta();
  }
}
