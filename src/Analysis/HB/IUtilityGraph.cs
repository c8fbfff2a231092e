/*
 * Declares three COM-visible graph and progress window interfaces that share the same methods.
 * Each later interface repeats every member of the one before it, in the same order with the same
 * DispIds, and then adds new members. IUtilityGraph2 adds display toggles, a cancel message and a
 * pump that returns a bool. IUtilityGraph3 adds a graphing skip factor. Each interface has its own
 * Guid, so each is a separate contract for COM clients.
 */
using System.Runtime.InteropServices;

namespace BRASATEC.Analysis.HB
{
	/// <summary>
	/// InterfaceIsIUnknown makes COM callers bind by vtable slot order rather than by DispId.
	/// Reordering, inserting or removing members therefore breaks compiled clients, even if the
	/// DispIds stay the same.
	/// </summary>
	[Guid("CBC00C02-5205-11D1-A694-444553540000")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUtilityGraph
	{
        /// <summary>
        /// The window handle is passed as a 32-bit int, not an IntPtr, so this signature assumes
        /// the handle value fits in 32 bits.
        /// </summary>
        [DispId(1)]
        void SetParentWindow(int hWnd);
        [DispId(2)]
        void ShowGraph(string strTitle);
        [DispId(3)]
        void SetGraphLegendText(string strTitle, string strHorzAxis, string strVertAxis);
        [DispId(4)]
        void SetGraphXScale(int iXConvergence, int iTotalIters);
        [DispId(5)]
        void SetGraphStatistics(string strStats);
        /// <summary>
        /// Both arrays are passed by reference, so an implementation can replace either array, and
        /// the caller then sees the new one.
        /// </summary>
        [DispId(6)]
        void SetGraphUtilities(int iIteration, ref double[] adGraphUtils, ref double[] adDisplayUtils);
        [DispId(7)]
        void PumpGraph();
        [DispId(8)]
        void PumpGraphUntilClose();
        [DispId(9)]
        void HideGraph();
        [DispId(10)]
        void ShowProgress(string strTitle);
        [DispId(11)]
        void RestoreProgressWaitCursor();
        [DispId(12)]
        void PumpProgress();
        [DispId(13)]
        void AddProgressMessage(string strText, double dProgress);
         [DispId(14)]
        void HideProgress();
	}

    /// <summary>
    /// Slots 1–14 repeat IUtilityGraph exactly, so the shared members line up, and slots 15–19 come
    /// after them.
    /// </summary>
    [Guid("CBC00C03-5205-11D1-A694-444553540000")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUtilityGraph2
    {
        [DispId(1)]
        void SetParentWindow(int hWnd);
        [DispId(2)]
        void ShowGraph(string strTitle);
        [DispId(3)]
        void SetGraphLegendText(string strTitle, string strHorzAxis, string strVertAxis);
        [DispId(4)]
        void SetGraphXScale(int iXConvergence, int iTotalIters);
        [DispId(5)]
        void SetGraphStatistics(string strStats);
        [DispId(6)]
        void SetGraphUtilities(int iIteration, ref double[] adGraphUtils, ref double[] adDisplayUtils);
        [DispId(7)]
        void PumpGraph();
        [DispId(8)]
        void PumpGraphUntilClose();
        [DispId(9)]
        void HideGraph();
        [DispId(10)]
        void ShowProgress(string strTitle);
        [DispId(11)]
        void RestoreProgressWaitCursor();
        [DispId(12)]
        void PumpProgress();
        [DispId(13)]
        void AddProgressMessage(string strText, double dProgress);
        [DispId(14)]
        void HideProgress();
		[DispId(15)]
		void DisplayStats(bool bDisplayStats);
		[DispId(16)]
		void DisplayGraph(bool bDisplayGraph);
		[DispId(17)]
		void DisplayUtils(bool bDisplayUtils);
		[DispId(18)]
		void SetCancelMsg(string strMsg);
		/// <summary>
		/// This is the only member among the first 19 that returns a value, so it is the one call
		/// here that reports state back from the window.
		/// </summary>
		[DispId(19)]
		bool PumpGraphCheckIsCanceled();
    }

    /// <summary>
    /// Members 1–19 must keep the order of IUtilityGraph2, and any new member goes at the end, as
    /// slot 20 does here.
    /// </summary>
    [Guid("CBC00C04-5205-11D1-A694-444553540000")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IUtilityGraph3
    {
        [DispId(1)]
        void SetParentWindow(int hWnd);
        [DispId(2)]
        void ShowGraph(string strTitle);
        [DispId(3)]
        void SetGraphLegendText(string strTitle, string strHorzAxis, string strVertAxis);
        [DispId(4)]
        void SetGraphXScale(int iXConvergence, int iTotalIters);
        [DispId(5)]
        void SetGraphStatistics(string strStats);
        [DispId(6)]
        void SetGraphUtilities(int iIteration, ref double[] adGraphUtils, ref double[] adDisplayUtils);
        [DispId(7)]
        void PumpGraph();
        [DispId(8)]
        void PumpGraphUntilClose();
        [DispId(9)]
        void HideGraph();
        [DispId(10)]
        void ShowProgress(string strTitle);
        [DispId(11)]
        void RestoreProgressWaitCursor();
        [DispId(12)]
        void PumpProgress();
        [DispId(13)]
        void AddProgressMessage(string strText, double dProgress);
        [DispId(14)]
        void HideProgress();
        [DispId(15)]
        void DisplayStats(bool bDisplayStats);
        [DispId(16)]
        void DisplayGraph(bool bDisplayGraph);
        [DispId(17)]
        void DisplayUtils(bool bDisplayUtils);
        [DispId(18)]
        void SetCancelMsg(string strMsg);
        [DispId(19)]
        bool PumpGraphCheckIsCanceled();
        [DispId(20)]
        void SetGraphingSkipFactor(int iSkipFactor);
    }
}
