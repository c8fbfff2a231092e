/*
 * Adapts an ILogitProgress to the IProgressMeter that the Build expects, so build messages reach
 * the logit progress display and cancel requests pass back through.
 */
using BRASATEC.Application;
using BRASATEC.MBC;
using BRASATEC.MBC.Logit;

namespace BRASATEC.MBC.Project
{
    public class LogitProgressAdapter : IProgressMeter
    {
        private ILogitProgress progress;
        public LogitProgressAdapter(ILogitProgress progress)
        {
            this.progress = progress;
        }

        #region IProgressMeter Members

        void IProgressMeter.Begin()
        {
            progress.ShowProgress();
        }

        bool IProgressMeter.CheckForCancel()
        {
            return progress.CheckForCancel();
        }

        /// <summary>
        /// Reports success without changing anything.
        /// </summary>
        bool IProgressMeter.EnableCancel(bool bEnable)
        {
            return true;
        }

        void IProgressMeter.EnableVisualProgress(bool bEnable)
        {
            
        }

        void IProgressMeter.IncrementPosition(string strMsg)
        {
            // An increment carries no position, so 0 is sent with the message.
            progress.AddMessage(strMsg, 0);
        }

        void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement)
        {
            
        }

        void IProgressMeter.SetPosition(int iPosition, string strMsg)
        {
            // Positions are treated as percentages; for example, 50 is sent as 0.5.
            progress.AddMessage(strMsg, ((double)iPosition) / 100);
        }

        void IProgressMeter.End()
        {
            
        }

        #endregion
    }
}
