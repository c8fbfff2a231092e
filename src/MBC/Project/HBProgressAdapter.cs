/*
 * Lets a Build report its progress through an IHBProgress. Status messages are passed on with a
 * fraction of 0.0, and cancel checks are passed on. Begin, End, visibility and range calls do
 * nothing.
 */
using BRASATEC.Application;
using BRASATEC.MBC.HB;

namespace BRASATEC.MBC.Project
{
    public class HBProgressAdapter : IProgressMeter
    {
        private IHBProgress progress;

        public HBProgressAdapter(IHBProgress progress)
        {
            this.progress = progress;
        }

        void IProgressMeter.Begin()
        {
        }

        bool IProgressMeter.CheckForCancel()
        {
            return progress.CheckForCancel();
        }

        /// <summary>
        /// Always returns true and does not change whether cancelling is allowed.
        /// </summary>
        bool IProgressMeter.EnableCancel(bool bEnable)
        {
            return true;
        }

        void IProgressMeter.EnableVisualProgress(bool bEnable)
        {
        }

        /// <summary>
        /// The message is passed on but the position is not, so the progress fraction stays at 0.0.
        /// </summary>
        void IProgressMeter.IncrementPosition(string strMsg)
        {
            progress.SetStatusMessage(strMsg, 0.0);
        }

        void IProgressMeter.SetParameters(int iMin, int iMax, int iIncrement)
        {
        }

        void IProgressMeter.SetPosition(int iPosition, string strMsg)
        {
            progress.SetStatusMessage(strMsg, 0.0);
        }

        void IProgressMeter.End()
        {
        }
    }
}
