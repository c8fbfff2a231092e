using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.HB;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// Lists a logit and an HB run for each dependent variable. Clicking a run's Estimate button
    /// queues it; the queue's thread takes the runs one at a time and raises the run's event
    /// there, and the handler estimates, reporting to the run it is given. Clicking Cancel stops
    /// the run.
    /// </summary>
    public class EstimationQueue : ListView
    {
        public event EstimationView.HBEstimationItemClickedHandler HBEstimationItemClicked;
        public event EstimationView.LogitEstimationItemClickedHandler LogitEstimationItemClicked;

        private const int ButtonColumn = 2;

        private IVariableInfo VariableInfo;
        private readonly Queue<EstimationRun> m_queue = new Queue<EstimationRun>();
        private volatile Thread m_thread;
        private bool m_bRefresh;
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();

        public EstimationQueue()
        {
            this.View = View.Details;
            this.DoubleBuffered = true;
            this.Columns.Add("Dependent variable", 200);
            this.Columns.Add("Status", 400);
            this.Columns.Add(string.Empty, 90);

            // The runs change on the queue's thread; the rows are repainted from here.
            m_timer.Interval = 500;
            m_timer.Tick += timer_Tick;
            m_timer.Start();
        }

        /// <summary>
        /// Queued or running runs.
        /// </summary>
        public int NumEstimatingRuns
        {
            get { return this.Items.Cast<ListViewItem>().Count(item => ((EstimationRun)item.Tag).IsEstimating); }
        }

        /// <summary>
        /// Lists the runs of the dependent variables. The runs of the previous project are
        /// cancelled; null leaves the queue empty.
        /// </summary>
        public void Initialize(IVariableInfo varinfo)
        {
            foreach (ListViewItem item in this.Items)
            {
                ((EstimationRun)item.Tag).Cancel();
            }
            this.Items.Clear();

            if (VariableInfo != null)
            {
                VariableInfo.VariableTypeChanged -= VariableInfo_VariableTypeChanged;
                VariableInfo.VariableLabelChanged -= VariableInfo_VariableLabelChanged;
            }
            VariableInfo = varinfo;
            if (VariableInfo != null)
            {
                VariableInfo.VariableTypeChanged += VariableInfo_VariableTypeChanged;
                VariableInfo.VariableLabelChanged += VariableInfo_VariableLabelChanged;
                UpdateItems();
            }
        }

        public IEstimationQueueReport GetReport(int idx)
        {
            return (EstimationRun)this.Items[idx].Tag;
        }

        /// <summary>
        /// Queues the run of item idx (its Estimate button).
        /// </summary>
        public void Estimate(int idx)
        {
            EstimationRun run = (EstimationRun)this.Items[idx].Tag;
            if (!run.Queue())
                return;

            lock (m_queue)
            {
                m_queue.Enqueue(run);
                if (m_thread == null)
                {
                    m_thread = new Thread(RunQueue) { IsBackground = true, Name = "Estimation queue" };
                    m_thread.Start();
                }
            }
            this.Invalidate();
        }

        /// <summary>
        /// Cancels the run of item idx (its Cancel button).
        /// </summary>
        public void Cancel(int idx)
        {
            ((EstimationRun)this.Items[idx].Tag).Cancel();
            this.Invalidate();
        }

        private void RunQueue()
        {
            while (true)
            {
                EstimationRun run;
                lock (m_queue)
                {
                    if (m_queue.Count == 0)
                    {
                        m_thread = null;
                        return;
                    }
                    run = m_queue.Dequeue();
                }
                run.Run(LogitEstimationItemClicked, HBEstimationItemClicked);
            }
        }

        /// <summary>
        /// Adds the runs of new dependent variables, relabels the others, and drops those of
        /// variables that are no longer dependent unless they are estimating.
        /// </summary>
        private void UpdateItems()
        {
            List<int> lstDependent = VariableInfo.DependentVariables.ToList();
            this.BeginUpdate();
            foreach (ListViewItem item in this.Items.Cast<ListViewItem>().ToList())
            {
                EstimationRun run = (EstimationRun)item.Tag;
                if (lstDependent.Contains(run.Variable))
                {
                    run.Model = item.Text = VariableInfo.GetVariableLabel(run.Variable);
                }
                else if (!run.IsEstimating)
                {
                    this.Items.Remove(item);
                }
            }
            foreach (EstimationType type in new[] { EstimationType.Logit, EstimationType.HB })
            {
                foreach (int iVar in lstDependent)
                {
                    if (!this.Items.Cast<ListViewItem>().Any(item => ((EstimationRun)item.Tag).Type == type && ((EstimationRun)item.Tag).Variable == iVar))
                    {
                        string strLabel = VariableInfo.GetVariableLabel(iVar);
                        ListViewItem item = new ListViewItem(new[] { strLabel, string.Empty, string.Empty });
                        item.Tag = new EstimationRun(type, iVar, strLabel);
                        if (this.Groups.Count == 2)
                        {
                            item.Group = this.Groups[type == EstimationType.Logit ? 0 : 1];
                        }
                        this.Items.Add(item);
                    }
                }
            }
            this.EndUpdate();
        }

        private void VariableInfo_VariableTypeChanged(int iVariable, VariableType enumType)
        {
            UpdateItems();
        }

        private void VariableInfo_VariableLabelChanged(object sender, System.EventArgs e)
        {
            UpdateItems();
        }

        private void timer_Tick(object sender, System.EventArgs e)
        {
            // One more repaint after the thread ends shows the runs' final states.
            if (m_thread != null || m_bRefresh)
            {
                m_bRefresh = m_thread != null;
                this.Invalidate();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            ListViewHitTestInfo hit = this.HitTest(e.Location);
            if (hit.Item != null && hit.Item.SubItems.IndexOf(hit.SubItem) == ButtonColumn)
            {
                if (((EstimationRun)hit.Item.Tag).IsEstimating)
                    Cancel(hit.Item.Index);
                else
                    Estimate(hit.Item.Index);
            }
        }

        #region Owner draw

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawColumnHeader(e);
        }

        /// <summary>
        /// The label, the status over a bar of the run's progress, and the Estimate or Cancel button.
        /// </summary>
        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            EstimationRun run = (EstimationRun)e.Item.Tag;
            Rectangle rect = e.Bounds;
            bool bSelected = e.Item.Selected && e.ColumnIndex != ButtonColumn;
            e.Graphics.FillRectangle(bSelected ? SystemBrushes.Highlight : SystemBrushes.Window, rect);
            Color colorText = bSelected ? SystemColors.HighlightText : SystemColors.WindowText;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine;

            switch (e.ColumnIndex)
            {
                case 0:
                    // The type is named too, for displays that do not show the groups.
                    TextRenderer.DrawText(e.Graphics, string.Format("{0} ({1})", run.Model, run.Type), this.Font, rect, colorText, flags);
                    break;
                case 1:
                    if (run.IsEstimating)
                    {
                        Rectangle rectBar = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 3, rect.Height - 3);
                        e.Graphics.DrawRectangle(SystemPens.ControlDark, rectBar);
                        rectBar.Width = (int)(rectBar.Width * System.Math.Max(0, System.Math.Min(1, run.Progress)));
                        e.Graphics.FillRectangle(Brushes.LightGreen, rectBar);
                        colorText = SystemColors.WindowText;
                    }
                    TextRenderer.DrawText(e.Graphics, run.Status, this.Font, rect, colorText, flags);
                    break;
                case ButtonColumn:
                    rect.Inflate(-2, -1);
                    ControlPaint.DrawButton(e.Graphics, rect, ButtonState.Normal);
                    TextRenderer.DrawText(e.Graphics, run.IsEstimating ? "Cancel" : "Estimate", this.Font, rect, SystemColors.ControlText, flags | TextFormatFlags.HorizontalCenter);
                    break;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
