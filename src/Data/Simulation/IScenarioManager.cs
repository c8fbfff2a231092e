using System.Collections.Generic;

namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// Holds a project's scenarios by label.
    /// </summary>
    public interface IScenarioManager
    {
        int ScenarioCount { get; }

        IEnumerable<string> ScenarioLabels { get; }

        IScenario this[string strLabel] { get; }

        bool DoesScenarioExist(string strLabel);
    }
}
