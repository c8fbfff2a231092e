namespace BRASATEC.Application
{
    /// <summary>
    /// Reports the progress of a long operation and lets it be cancelled.
    /// </summary>
    public interface IProgressMeter
    {
        void Begin();
        void End();
        bool CheckForCancel();

        /// <summary>
        /// Enables or disables cancelling; returns the previous state.
        /// </summary>
        bool EnableCancel(bool bEnable);

        void EnableVisualProgress(bool bEnable);
        void SetParameters(int iMin, int iMax, int iIncrement);

        /// <summary>
        /// Sets the position (a percentage) and the message shown.
        /// </summary>
        void SetPosition(int iPosition, string strMsg = "");

        void IncrementPosition(string strMsg);
    }
}
