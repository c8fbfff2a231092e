namespace BRASATEC.MBC.Logit
{
	/// <summary>
	/// Provider interface for all of the MNL program's settings. This also
	/// contains the user-defined settings.
	/// </summary>
	public interface ILogitSettings
	{
		double StepValue { get; }

		int MaxIterations { get; }

		double ConvergenceLimit { get; }

		bool UseRespondentWeights { get; }

		/// <summary>
		/// Only setting here with no counterpart in ILogitProjectSettings, so it comes from
		/// elsewhere.
		/// </summary>
		int[][] Constraints { get; }
	}
}
