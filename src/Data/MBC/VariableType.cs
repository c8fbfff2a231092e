namespace BRASATEC.Data.MBC
{
	/// <summary>
	/// Supported variable types.
	/// </summary>
	public enum VariableType
	{
		/// <summary>
		/// Independent variable with discrete categories.
		/// </summary>
		[System.ComponentModel.Description("Independent (Categorical)")]
		Independent,
		/// <summary>
		/// Independent variable with a continuous range.
		/// </summary>
		[System.ComponentModel.Description("Independent (Continuous)")]
		IndependentContinuous,
		/// <summary>
		/// Dependent variable with discrete categories.
		/// </summary>
		[System.ComponentModel.Description("Dependent")]
		Dependent
	}
}
