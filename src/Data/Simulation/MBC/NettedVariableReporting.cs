namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Defines how to handle netted variables in the reports.
    /// </summary>
    public enum NettedVariableReporting
    {
        /// <summary>
        /// All columns should be shown.
        /// </summary>
        DependentsAndNets,

        /// <summary>
        /// Only dependent variables should be shown.
        /// </summary>
        DependentsOnly,

        /// <summary>
        /// Only netted variables should be shown.
        /// </summary>
        NetsOnly
    }
}
