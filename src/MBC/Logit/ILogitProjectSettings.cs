/*
 * Declares the editable fitting settings (step value, iteration cap, convergence limit,
 * respondent-weight use), each paired with a read-only view of its defaults.
 */
using BRASATEC.Application;
namespace BRASATEC.MBC.Logit
{
	public interface ILogitProjectSettings
	{
		double StepValue { set; get; }
		SettingDefaults<double> StepValueDefaults { get; }

		int MaxIterations { set; get; }
		SettingDefaults<int> MaxIterationsDefaults { get; }

		double ConvergenceLimit { set; get; }
		SettingDefaults<double> ConvergenceLimitDefaults { get; }

		bool UseRespondentWeights { set; get; }
		bool UseRespondentWeightsDefault { get; }
	}
}
