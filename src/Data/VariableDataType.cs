namespace BRASATEC.Data
{
    /// <summary>
    /// The variable data type.
    /// </summary>
    public enum VariableDataType
    {
        /// <summary>
        /// The order of the members fixes their integer values.
        /// </summary>
        Categorical,
        Continuous,
        UserSpecifiedContinuous,
    }
}
