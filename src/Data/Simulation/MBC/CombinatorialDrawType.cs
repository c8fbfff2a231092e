namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Defines how the draws should be combined.
    /// </summary>
    public enum CombinatorialDrawType
    {
        /// <summary>
        /// Randomly use a draw and weight by the usage of that draw.
        /// </summary>
        WeightedDraws,

        /// <summary>
        /// Randomly use a draw.
        /// </summary>
        Draws,

        /// <summary>
        /// Use the point estimates.
        /// </summary>
        PointEstimates
    }
}
