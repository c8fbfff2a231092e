namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// Marks the settings of a scenario.
    /// </summary>
    public interface IScenarioSettings
    {
    }
}
