/*
 * Shows an estimation queue in the top pane and, below it, the report for the single selected run:
 * a text report for logit runs, or statistics, a utility panel and a graph for HB runs. Selecting
 * one queue item stores its report and picks UpdateLogit or UpdateHB as the refresh delegate. That
 * delegate runs once with a reset and then every second from a timer. A second timer, every five
 * seconds, renders the HB graph on a background worker while the Graph tab is selected.
 */
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Analysis.HB;
using BRASATEC.Data.MBC;
using System;
using BRASATEC.MBC.HB;
using System.ComponentModel;
using BRASATEC.MBC.Logit;
using BRASATEC.Forms.Controls.HB;
using System.Diagnostics;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// Displays the estimation queue and progress/results of a particular logit
    /// or hb estimation.
    /// </summary>
    public partial class EstimationView : UserControl
    {
        public delegate void HBEstimationItemClickedHandler(int var, IHBProgress progress);
        /// <summary>
        /// Subscriptions are forwarded to the queue control, so handlers are raised by the queue
        /// itself and not by this view.
        /// </summary>
        public event HBEstimationItemClickedHandler HBEstimationItemClicked
        {
            add
            {
                viewEstimationQueue.HBEstimationItemClicked += value;
            }
            remove
            {
                viewEstimationQueue.HBEstimationItemClicked -= value;
            }
        }

        public delegate void LogitEstimationItemClickedHandler(int var, ILogitProgress progress);
        public event LogitEstimationItemClickedHandler LogitEstimationItemClicked
        {
            add
            {
                viewEstimationQueue.LogitEstimationItemClicked += value;
            }
            remove
            {
                viewEstimationQueue.LogitEstimationItemClicked -= value;
            }
        }

        /// <summary>
        /// Kept after Initialize and passed on to the queue.
        /// </summary>
        private IVariableInfo VariableInfo { get; set; }
        private IEstimationQueueReport report;

        public int NumEstimatingRuns
        {
            get
            {
                return viewEstimationQueue.NumEstimatingRuns;
            }
        }

        public EstimationView()
        {
            InitializeComponent();
            viewUtilities.GraphColors = UtilityGraph.GraphColors;
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        public void Initialize(IVariableInfo varinfo)
        {
            VariableInfo = varinfo;
            viewEstimationQueue.Initialize(VariableInfo);

            // All three panels sit in the same pane and fill it. Only one is shown at a time,
            // through the Visible flags set here and in the selection handler.
            tabsLogitReport.Dock = DockStyle.Fill;
            tabsHBProgress.Dock = DockStyle.Fill;
            panelNoReport.Dock = DockStyle.Fill;

            tabsLogitReport.Visible = false;
            tabsHBProgress.Visible = false;
            panelNoReport.Visible = true;
        }

        private void viewEstimationQueue_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection or several selected items, the report and delegate are cleared.
            // Timer ticks then do nothing and only the placeholder panel shows.
            if (viewEstimationQueue.SelectedIndices.Count == 1)
            {
                report = viewEstimationQueue.GetReport(viewEstimationQueue.SelectedIndices[0]);
                if (report.Type == EstimationType.Logit)
                {
                    UpdateReportDelegate = new UpdateReport(UpdateLogit);
                }
                else
                {
                    UpdateReportDelegate = new UpdateReport(UpdateHB);
                }
                // Passing true makes UpdateHB rebuild the utility panel for the newly selected run
                // instead of keeping the previous run's layout.
                UpdateReportDelegate.Invoke(true);
            }
            else
            {
                report = null;
                UpdateReportDelegate = null;
            }

            panelNoReport.Visible = report == null;
            tabsLogitReport.Visible = report != null && report.Type == EstimationType.Logit;
            tabsHBProgress.Visible = report != null && report.Type == EstimationType.HB;
        }

        private delegate void UpdateReport(bool bReset);
        private UpdateReport UpdateReportDelegate;


        private void timerUpdateReport_Tick(object sender, EventArgs e)
        {
            if (report != null && UpdateReportDelegate != null)
            {
                // Passing false keeps the HB utility layout unless the report sets ResetDisplay or
                // the panel has no variables yet.
                UpdateReportDelegate(false);
            }
        }

        private void timerUpdateGraph_Tick(object sender, EventArgs e)
        {
            // The graph is rendered only while its tab is selected. A tick that arrives during a
            // running render is skipped, because starting a busy BackgroundWorker again throws.
            if (tabsHBProgress.SelectedItem == tabGraph)
            {
                Trace.WriteLineIf(workerGraph.IsBusy, "timerUpdateGraph_Tick fired while workerGraph was busy");
                if (!workerGraph.IsBusy)
                {
                    if (report != null && report.Type == EstimationType.HB)
                    {
                        workerGraph.RunWorkerAsync();
                    }
                }
            }
        }

        private void workerGraph_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker's thread, not the UI thread, so the image is set on the UI thread;
            // a null bitmap leaves the previous graph showing.
            Bitmap reportGraph = report.GetHBGraph(picHBGraph.Size);
            if (reportGraph != null)
            {
                picHBGraph.BeginInvoke((MethodInvoker)(() => picHBGraph.Image = reportGraph));
            }
        }

        #region Report Update Functions

        private void UpdateLogit(bool bReset)
        {
            // An empty model name falls back to the plain "Report" title.
            if (report.Model != string.Empty)
            {
                tabLogitReport.Title = string.Format("Report for '{0}'", report.Model);
            }
            else
            {
                tabLogitReport.Title = "Report";
            }

            // A multiline TextBox breaks lines only on CRLF, so bare LF characters are converted.
            txtLogitReport.Text = report.LogitReport.Replace("\n", "\r\n");
        }

        private void UpdateHB(bool bReset)
        {
            lblHBStatistics.Text = report.HBStatistics;

            if (report.HBUtilityLabels != null)
            {
                // Labels are reinitialized only on a reset, a ResetDisplay request or an empty
                // panel. For example, a timer tick with unchanged labels and a populated panel
                // skips this and only updates Values below.
                if (bReset || report.ResetDisplay || viewUtilities.NumVariables == 0)
                {
                    viewUtilities.Initialize(report.HBUtilityLabels);
                }
            }
            if (report.HBUtilities != null)
            {
                viewUtilities.Values = report.HBUtilities;
            }
        }

        #endregion

    }
}
