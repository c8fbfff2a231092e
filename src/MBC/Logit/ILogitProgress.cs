namespace BRASATEC.MBC.Logit
{
	/// <summary>
	/// Interface for interacting with a progress form or a command line system.
	/// </summary>
	public interface ILogitProgress
	{
		/// <summary>
		/// Ends the run early, giving the reason to show.
		/// </summary>
		void Abort(string strReason);

		void ShowProgress();

		void AddMessage(string strText, double dProgress);

		/// <summary>
		/// Polled during estimation; returning true requests that the run stop.
		/// </summary>
		bool CheckForCancel();

		void SetFinalReport(bool bCompleted, string strReport);
	}
}
