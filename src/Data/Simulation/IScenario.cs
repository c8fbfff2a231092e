namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// A named scenario held by a scenario manager.
    /// </summary>
    public interface IScenario
    {
        string Label { get; set; }

        /// <summary>
        /// The type name of the scenario.
        /// </summary>
        string ScenarioType { get; }

        /// <summary>
        /// The menu text for adding a scenario of this type.
        /// </summary>
        string ScenarioTypeMenuText { get; }
    }
}
