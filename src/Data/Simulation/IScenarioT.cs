namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// A scenario with settings of a given type.
    /// </summary>
    public interface IScenario<T> : IScenario where T : IScenarioSettings
    {
        T Settings { get; }
    }
}
