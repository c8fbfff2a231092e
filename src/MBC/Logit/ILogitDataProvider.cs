using System.Collections.Generic;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.Build;
namespace BRASATEC.MBC.Logit
{
	/// <summary>
	/// Provides access to all the independent variables, 
	/// and their levels for usage in the MNL program.
	/// </summary>
	public interface ILogitDataProvider : ILogitSettings
	{
		/// <summary>
		/// Text describing the build, kept apart from the variable data.
		/// </summary>
		string BuildReport { get; }

		/// <summary>
		/// Returns the variable labels 
		/// </summary>
		IEnumerable<string> VariableLabels { get; }

		/// <summary>
		/// Returns the number of variables. 
		/// </summary>
		int NumVariables { get; }

		/// <summary>
		/// For each variable, returns a value indicating if it
		/// is a constant, discrete (non-numeric), or continuous
		/// value.
		/// <para>0: continuous
		/// 1: constant 
		/// 2+: discrete/non-numeric group (variables in same 
		///	group share a zero for the same column).</para>
		/// </summary>
		int[] VariableGroups { get; }

		/// <summary>
		/// Returns the number of respondents.
		/// </summary>
		int NumRespondents { get; }

		/// <summary>
		/// Returns the respondent information for a particular index.
		/// </summary>
		BuildRespondent GetRespondent(int idx);
	}
}
