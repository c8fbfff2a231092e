namespace BRASATEC.Data.Simulation.MBC
{
    ///<summary>
    ///Defines the valid types for simulations.
    ///</summary>
    public enum SimulatorType
    {
        /// <summary>
        /// A choice probability simulation.
        /// </summary>
        ChoiceProbability,

        /// <summary>
        /// A combinatorial choice simulation.
        /// </summary>
        CombinatorialChoices,

        /// <summary>
        /// A sensitivity analysis simulation.
        /// </summary>
        Sensitivity
    }
}
