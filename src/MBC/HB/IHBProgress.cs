/*
 * Receives progress from an HB estimation run. Its members cover starting, graph labels, scaling
 * and skip factor, status text with a progress value, per-iteration utilities for graphing and
 * display, cancel polling, and finishing with an EstimationResult or aborting with a reason.
 */
using BRASATEC.Analysis.HB;

namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// Interface for the HB processing
    /// </summary>
    public interface IHBProgress
    {
        void Abort(string strReason);
        void Start();
        void SetGraphLegendText(string strLegend, string strHorzAxis, string strVertAxis);
        void SetGraphXScale(int iXConvergence, int iTotalIters);
        void SetGraphingSkipFactor(int iSkipFactor);
        void SetStatusMessage(string strMsg, double dProgress);
        void SetGraphStatistics(string strStats);
        void SetVariableLabels(string[] astrLabels);
        void SetGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils);
        bool CheckForCancel();
        void Finished(EstimationResult result);
    }
}
