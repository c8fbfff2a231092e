namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// The value entered for each variable of a scenario, indexed by variable.
    /// </summary>
    public class ScenarioOption
    {
        public ScenarioOption()
        {
            Variables = new ScenarioOptionValue[0];
        }

        public ScenarioOptionValue[] Variables { get; set; }
    }
}
