using System.Collections.Generic;
using System.Reflection.Emit;

namespace BRASATEC.Analysis.MaxDiff
{
  #region Data Provider
  public enum AnchorMethod
  {
    None, DirectBinary, DualResponse, Both
  }
  public enum BinaryAnchorResponse
  {
    Unknown, GreaterThan, LessThan
  }
  public enum DualAnchorResponse
  {
    Missing, AllAreImportant, SomeAreImportant, NoneAreImportant
  }
  public enum MaxDiffIncludedResponses
  {
    Best, Worst, BestAndWorst
  }
  /// <summary>
  /// Supplies the survey data to be scored: item labels, design size and respondents, read by
  /// index.
  /// </summary>
  public interface IMaxDiffDataProvider
  {
    /// <summary>
    /// The anchoring method used and wether Direct Binary or Dual Response
    /// </summary>
    AnchorMethod AnchorMethod { get; }
    /// <summary>
    /// returns a list of the item labels to be scored
    /// </summary>
    IEnumerable<string> ItemLabels { get; }
    /// <summary>
    /// the number of items being scored.  This is also the number of design columns.
    /// </summary>
    int VariableCount { get; }
    /// <summary>
    /// items per set
    /// </summary>
    int ItemsPerSet { get; }
    /// <summary>
    /// The Respondent count
    /// </summary>
    int RespondentCount { get; }
    /// <summary>
    /// The respondent at the specified index in zero based order corresponding to 
    /// the sequence of the data.
    /// </summary>
    /// <param name="idx">zero based order corresponding to 
    /// the sequence of the data</param>
    BuildRespondent GetRespondent(int idx);
  }
  #endregion

  #region Engine Support
  /// <summary>
  /// Progress and cancellation callbacks used while estimation runs; UtilityGraphAdapter relays
  /// them to a utility graph.
  /// </summary>
  public interface IHBProgress
  {
    void Start();
    void SetGraphLegendText(string strTitle, string strHorzAxis, string strVertAxis);
    void SetGraphXScale(int iXConvergence, int iTotalIters);
    void SetGraphingSkipFactor(int iSkipFactor);
    void SetStatusMessage(string strMsg, double dProgress);
    void SetGraphStatistics(string strStats);
    void SetVariableLabels(string[] astrLabels);
    void AddGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils);
    /// <summary>
    /// Returning true requests that estimation stop.
    /// </summary>
    bool CheckForCancel();
    void WaitForClose();
    /// <summary>
    /// Reports the final EstimationResult after estimation ends.
    /// </summary>
    void Finished(BRASATEC.Analysis.HB.EstimationResult result);
  }
  /// <summary>
  /// Settings for the estimation run, including iteration counts, priors, seeding and covariates.
  /// </summary>
  public interface IHBSettings
  {
    int BurnInIterations { get; }
    int NumDrawsToSave { get; }
    int SkipDraws { get; }
    int SkipGraph { get; }
    int[][] Constraints { get; }
    int PriorDegreesOfFreedom { get; }
    double PriorVariance { get; }
    double TargetAcceptance { get; }
    int RandomSeed { get; }
    BRASATEC.Analysis.HB.GraphData GraphData { get; }
    bool UseCovariates { get; }
    string[] Covariates { get; }
  }
  /// <summary>
  /// Per-respondent utilities read by index, together with an RLH value returned through the ref
  /// parameter.
  /// </summary>
  public interface IHBUtilities
  {
    int RespondentCount { get; }
    void GetUtilities(int idx, ref double dRLH, ref double[] adUtilities);
  }
  public interface ILClassProgress
  {
    void ShowProgress();
    void AddMessage(string strText, double dProgress);
    bool CheckForCancel();
    void HideProgress();
  }
  /// <summary>
  /// Solutions are requested by group count, which should lie between MinGroups and MaxGroups.
  /// </summary>
  public interface ILClassResults
  {
    int VariableCount { get; }
    int MinGroups { get; }
    int MaxGroups { get; }
    /// <summary>
    /// The arrays are returned through ref parameters, one utility and standard-error row per
    /// group.
    /// </summary>
    void GetSolution(int numgroups, ref double[][] aadUtilities, ref double[][] aadStdErrors, ref double[] adMembership);
    int RespondentCount { get; }
    void GetRespondent(int idx, int numgroups, ref string strID, ref double dWeight, ref double[] adUtilities);
  }
  public interface ILClassSettings
  {
    int MinGroups { get; }
    int MaxGroups { get; }
    int NumReplications { get; }
    int MaxIterations { get; }
    double ConvergenceLimit { get; }
    int[][] Constraints { get; }
    bool ReportStandardErrors { get; }
    bool TabulateSolutions { get; }
    int RandomSeed { get; }
  }
  public enum LClassResult
  {
    Success, Canceled, Failure
  }
  public interface ILogitProgress
  {
    void ShowProgress();
    void AddMessage(string strText, double dProgress);
    bool CheckForCancel();
    void HideProgress();
  }
  public interface ILogitSettings
  {
    double StepValue { get; }
    int MaxIterations { get; }
    double ConvergenceLimit { get; }
    int[][] Constraints { get; }
    bool DisplayCovarianceMatrix { get; }
  }
  public enum LogitResult
  {
    Success, DidNotConverge, IllConditioned, Canceled
  }            
  #endregion

}
