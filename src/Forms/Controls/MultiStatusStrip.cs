using System;
using System.Windows.Forms;

using BRASATEC.Application;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// The main window's status strip: a message, a progress bar with a Cancel link while an
    /// operation runs.
    /// </summary>
    public class MultiStatusStrip : StatusStrip, IStatus, IProgressMeter
    {
        private readonly ToolStripStatusLabel m_lblMessage = new ToolStripStatusLabel();
        private readonly ToolStripProgressBar m_progress = new ToolStripProgressBar();
        private readonly ToolStripStatusLabel m_lblCancel = new ToolStripStatusLabel();

        private bool m_bCancelEnabled;
        private bool m_bCanceled;

        public MultiStatusStrip()
        {
            m_lblMessage.Spring = true;
            m_lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            m_progress.Visible = false;
            m_lblCancel.Text = "Cancel";
            m_lblCancel.IsLink = true;
            m_lblCancel.Visible = false;
            m_lblCancel.Click += delegate { m_bCanceled = true; };
            Items.AddRange(new ToolStripItem[] { m_lblMessage, m_progress, m_lblCancel });
        }

        /// <summary>
        /// The program passes no error source, so no error count is shown.
        /// </summary>
        public void SetShowErrors(ErrorDisplayStatus status, object source)
        {
        }

        public void Begin()
        {
            m_bCanceled = false;
            m_progress.Value = m_progress.Minimum;
            m_progress.Visible = true;
            m_lblCancel.Visible = m_bCancelEnabled;
            Refresh();
        }

        public void End()
        {
            m_progress.Visible = false;
            m_lblCancel.Visible = false;
            m_lblMessage.Text = string.Empty;
            Refresh();
        }

        /// <summary>
        /// The position is clamped to the range; a null message keeps the current one. Pending
        /// messages are processed so the strip repaints during a synchronous operation.
        /// </summary>
        public void SetPosition(int iPosition, string strMsg = "")
        {
            m_progress.Value = Math.Max(m_progress.Minimum, Math.Min(m_progress.Maximum, iPosition));
            if (strMsg != null)
                m_lblMessage.Text = strMsg;
            System.Windows.Forms.Application.DoEvents();
        }

        public void IncrementPosition(string strMsg)
        {
            SetPosition(m_progress.Value + m_progress.Step, strMsg);
        }

        public void SetParameters(int iMin, int iMax, int iIncrement)
        {
            m_progress.Minimum = iMin;
            m_progress.Maximum = iMax;
            m_progress.Step = iIncrement;
        }

        /// <summary>
        /// Without exact positions the bar shows a marquee.
        /// </summary>
        public void EnableVisualProgress(bool bEnable)
        {
            m_progress.Style = bEnable ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee;
        }

        /// <summary>
        /// Returns the previous setting.
        /// </summary>
        public bool EnableCancel(bool bEnable)
        {
            bool bOld = m_bCancelEnabled;
            m_bCancelEnabled = bEnable;
            if (m_progress.Visible)
                m_lblCancel.Visible = bEnable;
            return bOld;
        }

        /// <summary>
        /// Processes pending messages first, so a click on Cancel is seen.
        /// </summary>
        public bool CheckForCancel()
        {
            System.Windows.Forms.Application.DoEvents();
            return m_bCancelEnabled && m_bCanceled;
        }
    }
}
