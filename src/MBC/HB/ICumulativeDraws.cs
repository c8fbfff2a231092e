using System;
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;

namespace BRASATEC.MBC.HB
{
  /// <summary>
  /// Since we have many simultaneous calculation takes place in HB
  /// there is a need to seperate and compartmentlize the logic 
  /// surrounding the cumulative draws--the logic is handled within 
  /// separate implementations of this interface.
  /// </summary>
  interface ICumulativeDraws : IDisposable
  {
    /// <summary>
    /// The stored values for one respondent and one draw are copied into the caller's variables;
    /// dRLH is kept per draw alongside the betas.
    /// </summary>
    void Get(int resp, int draw, ref double dRLH, ref double[] adBeta);
    /// <summary>
    /// Records the RLH value and betas for a single draw of one respondent.
    /// </summary>
    void Set(int resp, int draw, double dRLH, double[] adBeta);
  }
}
