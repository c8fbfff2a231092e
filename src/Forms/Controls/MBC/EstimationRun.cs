/*
 * Tracks one dependent variable's queued logit or HB estimation and is the progress sink that
 * estimation writes to. The queue calls Queue, then Run on its own thread. Run hands the object to
 * the host's handler, whose logit or HB callbacks set the message, progress, reports, utilities
 * and graph, and may set the outcome to failed or cancelled. That outcome becomes the visible
 * state only when the handler returns. Meanwhile the UI thread polls Status, Progress and the
 * report members, and may call Cancel, which the estimation sees through CheckForCancel.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using BRASATEC.Analysis.HB;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// One dependent variable's logit or HB run in the estimation queue. The estimation writes its
    /// progress here from the queue's thread; the view reads the report from the UI thread, so
    /// every member takes the lock.
    /// </summary>
    public class EstimationRun : ILogitProgress, IHBProgress, IEstimationQueueReport
    {
        /// <summary>
        /// NotRun holds until the run is first queued. Queued and Running count as estimating.
        /// Finished, Cancelled and Failed are end states from which Queue can start the run again.
        /// </summary>
        private enum RunState { NotRun, Queued, Running, Finished, Cancelled, Failed }

        private readonly object m_lock = new object();
        private RunState m_state = RunState.NotRun;
        /// <summary>
        /// The state Run moves to when the handler returns. Queue presets it to Finished and the
        /// callbacks lower it to Failed or Cancelled, so m_state stays Running, and the row keeps
        /// its bar, until the estimation has ended.
        /// </summary>
        private RunState m_outcome;
        /// <summary>
        /// Set by Cancel on a running run and read by the estimation through CheckForCancel. It
        /// only asks; the state changes when Run ends.
        /// </summary>
        private bool m_bCancel;
        private string m_strMessage = string.Empty;
        private double m_dProgress;

        private StringBuilder m_sbLogitMessages = new StringBuilder();
        private string m_strLogitReport;

        private string m_strHBStatistics = string.Empty;
        private string[] m_astrLabels;
        private double[] m_adUtilities;
        private bool m_bResetDisplay;
        private UtilityGraph m_graph;
        /// <summary>
        /// Iterations added to the current graph. Queue and Start reset it, so GetHBGraph returns
        /// null until the new run has added at least one.
        /// </summary>
        private int m_iNumGraphIterations;

        public EstimationRun(EstimationType type, int iVariable, string strLabel)
        {
            Type = type;
            Variable = iVariable;
            Model = strLabel;
        }

        public EstimationType Type { get; private set; }

        /// <summary>
        /// The dependent variable whose model is estimated.
        /// </summary>
        public int Variable { get; private set; }

        /// <summary>
        /// The dependent variable's label.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// True while the run waits in the queue or runs.
        /// </summary>
        public bool IsEstimating
        {
            get { lock (m_lock) { return m_state == RunState.Queued || m_state == RunState.Running; } }
        }

        /// <summary>
        /// The line the queue shows for the run.
        /// </summary>
        public string Status
        {
            get
            {
                lock (m_lock)
                {
                    switch (m_state)
                    {
                        case RunState.NotRun: return "Not estimated";
                        case RunState.Queued: return "Queued";
                        // While a cancel is pending, this line replaces the estimation's last
                        // message. A Failed run with message "Not enough choices" shows "Failed:
                        // Not enough choices".
                        case RunState.Running: return m_bCancel ? "Cancelling..." : m_strMessage;
                        case RunState.Finished: return "Finished";
                        case RunState.Cancelled: return "Cancelled";
                        default: return "Failed: " + m_strMessage;
                    }
                }
            }
        }

        /// <summary>
        /// The running step's progress, 0 to 1.
        /// </summary>
        public double Progress
        {
            // Written by AddMessage and SetStatusMessage; the queue's drawing clamps it to 0 to 1
            // before sizing the bar.
            get { lock (m_lock) { return m_dProgress; } }
        }

        /// <summary>
        /// Puts the run in the queue, clearing the last run's results; false while it is estimating.
        /// </summary>
        internal bool Queue()
        {
            lock (m_lock)
            {
                // IsEstimating takes m_lock again, which a Monitor allows on the thread that
                // already holds it.
                if (IsEstimating)
                    return false;

                m_state = RunState.Queued;
                // A run whose handler returns without an abort, an incomplete final report or a
                // failed or cancelled result counts as finished.
                m_outcome = RunState.Finished;
                m_bCancel = false;
                m_strMessage = string.Empty;
                m_dProgress = 0;
                m_sbLogitMessages.Clear();
                m_strLogitReport = null;
                m_strHBStatistics = string.Empty;
                m_astrLabels = null;
                m_adUtilities = null;
                m_iNumGraphIterations = 0;
                return true;
            }
        }

        /// <summary>
        /// A queued run is dropped at once; a running one stops at the estimation's next cancel
        /// check.
        /// </summary>
        internal void Cancel()
        {
            lock (m_lock)
            {
                if (m_state == RunState.Queued)
                    m_state = RunState.Cancelled;
                else if (m_state == RunState.Running)
                    m_bCancel = true;
            }
        }

        /// <summary>
        /// Runs on the queue's thread: the host's handler does the estimation and returns when it
        /// ends. An exception from it fails the run with its message.
        /// </summary>
        internal void Run(EstimationView.LogitEstimationItemClickedHandler logit, EstimationView.HBEstimationItemClickedHandler hb)
        {
            lock (m_lock)
            {
                // A run cancelled while queued is already Cancelled, so the queue's thread skips
                // it and takes the next.
                if (m_state != RunState.Queued)
                    return;
                m_state = RunState.Running;
                m_strMessage = "Starting...";
            }

            // The handler runs outside the lock so the UI thread can read the report and call
            // Cancel meanwhile; each callback takes the lock for its own write. With no handler
            // for the type, the run ends at once as Finished.
            try
            {
                if (Type == EstimationType.Logit && logit != null)
                    logit(Variable, this);
                else if (Type == EstimationType.HB && hb != null)
                    hb(Variable, this);
            }
            catch (Exception ex)
            {
                lock (m_lock)
                {
                    m_strMessage = ex.Message;
                    m_outcome = RunState.Failed;
                }
            }

            lock (m_lock)
            {
                // Only here does the run leave Running. A finished run shows a full bar; cancelled
                // and failed ones keep their last progress.
                m_state = m_outcome;
                if (m_state == RunState.Finished)
                    m_dProgress = 1.0;
            }
        }

        #region IEstimationQueueReport

        /// <summary>
        /// The iteration messages until the final report comes, and the error of a failed run.
        /// </summary>
        public string LogitReport
        {
            get
            {
                lock (m_lock)
                {
                    // Once the final report is set, it replaces the collected messages. Messages
                    // "Iteration 1\r\nIteration 2\r\n" come back as "Iteration 1\nIteration 2\n".
                    string strReport = m_strLogitReport ?? m_sbLogitMessages.ToString();
                    if (m_state == RunState.Failed)
                        strReport += "\nError: " + m_strMessage;
                    return strReport.Replace("\r\n", "\n");
                }
            }
        }

        public string HBStatistics
        {
            get
            {
                // Status takes the lock itself, so the statistics are joined to a status read
                // under a separate lock.
                string strStatus = Status;
                lock (m_lock) { return (strStatus + "\n\n" + m_strHBStatistics).Replace("\r\n", "\n"); }
            }
        }

        public IEnumerable<string> HBUtilityLabels
        {
            // This is the array SetVariableLabels stored, while the utilities below are handed out
            // as a copy the caller may keep.
            get { lock (m_lock) { return m_astrLabels; } }
        }

        public double[] HBUtilities
        {
            get { lock (m_lock) { return m_adUtilities == null ? null : (double[])m_adUtilities.Clone(); } }
        }

        /// <summary>
        /// Reading it clears it.
        /// </summary>
        public bool ResetDisplay
        {
            get
            {
                lock (m_lock)
                {
                    // Set by SetVariableLabels, so a reader sees it once for each new set of
                    // labels.
                    bool bReset = m_bResetDisplay;
                    m_bResetDisplay = false;
                    return bReset;
                }
            }
        }

        public Bitmap GetHBGraph(Size size)
        {
            lock (m_lock)
            {
                if (m_graph == null || m_iNumGraphIterations == 0)
                    return null;
                // The graph is drawn under the lock so SetGraphUtilities cannot add an iteration
                // while it is read.
                return m_graph.CreateGraph(size);
            }
        }

        #endregion

        #region ILogitProgress

        void ILogitProgress.Abort(string strReason)
        {
            // The state stays Running, so Status shows the reason alone until Run ends and then
            // prefixes it with "Failed: ".
            lock (m_lock) { m_strMessage = strReason; m_outcome = RunState.Failed; }
        }

        void ILogitProgress.ShowProgress()
        {
        }

        void ILogitProgress.AddMessage(string strText, double dProgress)
        {
            lock (m_lock)
            {
                m_strMessage = strText;
                m_dProgress = dProgress;
                m_sbLogitMessages.AppendLine(strText);
            }
        }

        public bool CheckForCancel()
        {
            lock (m_lock) { return m_bCancel; }
        }

        void ILogitProgress.SetFinalReport(bool bCompleted, string strReport)
        {
            lock (m_lock)
            {
                // A report from an estimation that did not complete marks the run Cancelled when
                // Run ends.
                m_strLogitReport = strReport;
                if (!bCompleted)
                    m_outcome = RunState.Cancelled;
            }
        }

        #endregion

        #region IHBProgress

        void IHBProgress.Abort(string strReason)
        {
            lock (m_lock) { m_strMessage = strReason; m_outcome = RunState.Failed; }
        }

        /// <summary>
        /// A new graph for each run.
        /// </summary>
        void IHBProgress.Start()
        {
            lock (m_lock)
            {
                // Disposes the previous run's graph. The graph setters below dereference m_graph,
                // so Start must come first in each HB run.
                if (m_graph != null)
                    m_graph.Dispose();
                m_graph = new UtilityGraph();
                m_iNumGraphIterations = 0;
            }
        }

        void IHBProgress.SetGraphLegendText(string strLegend, string strHorzAxis, string strVertAxis)
        {
            lock (m_lock)
            {
                m_graph.Title = strLegend;
                m_graph.HorizontalAxis = strHorzAxis;
                m_graph.VerticalAxis = strVertAxis;
            }
        }

        void IHBProgress.SetGraphXScale(int iXConvergence, int iTotalIters)
        {
            lock (m_lock)
            {
                m_graph.ConvergencePoint = iXConvergence;
                m_graph.TotalIterations = iTotalIters;
            }
        }

        void IHBProgress.SetGraphingSkipFactor(int iSkipFactor)
        {
        }

        void IHBProgress.SetStatusMessage(string strMsg, double dProgress)
        {
            lock (m_lock)
            {
                m_strMessage = strMsg;
                m_dProgress = dProgress;
            }
        }

        void IHBProgress.SetGraphStatistics(string strStats)
        {
            lock (m_lock) { m_strHBStatistics = strStats; }
        }

        void IHBProgress.SetVariableLabels(string[] astrLabels)
        {
            lock (m_lock)
            {
                m_astrLabels = astrLabels;
                // Tells the view through ResetDisplay that the labels have changed.
                m_bResetDisplay = true;
            }
        }

        /// <summary>
        /// The engine reuses its arrays, so the display values are copied.
        /// </summary>
        void IHBProgress.SetGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils)
        {
            lock (m_lock)
            {
                m_graph.AddIteration(iIteration, adGraphUtils);
                // This count lets GetHBGraph draw once the first iteration is in.
                m_iNumGraphIterations++;
                m_adUtilities = (double[])adDisplayUtils.Clone();
            }
        }

        void IHBProgress.Finished(EstimationResult result)
        {
            lock (m_lock)
            {
                // Any other result leaves the outcome as it was, so an earlier Abort still fails
                // the run, while Canceled overrides it.
                if (result == EstimationResult.Canceled)
                    m_outcome = RunState.Cancelled;
                else if (result == EstimationResult.Failure)
                    m_outcome = RunState.Failed;
            }
        }

        #endregion
    }
}
