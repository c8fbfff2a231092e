using System.Collections.Generic;

using BRASATEC.Application;

namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// Base of the scenario managers. Derived classes keep labelmgr in step with their
    /// scenarios' labels and call SetDirty after each change.
    /// </summary>
    public abstract class ScenarioManagerBase : IScenarioManager
    {
        /// <summary>
        /// The labels in use; DoesScenarioExist asks it.
        /// </summary>
        protected UniqueLabelManager labelmgr = new UniqueLabelManager();

        /// <summary>
        /// Raised with Dirty on every SetDirty call.
        /// </summary>
        public event DirtyEventHandler DirtyChanged;

        protected void SetDirty()
        {
            if (DirtyChanged != null)
            {
                DirtyChanged(this, DirtyEventArgs.Dirty);
            }
        }

        /// <summary>
        /// True when the label is already taken, as labelmgr compares labels.
        /// </summary>
        public virtual bool DoesScenarioExist(string strLabel)
        {
            return !labelmgr.IsUnique(strLabel);
        }

        public abstract IEnumerable<string> ScenarioTypeNames { get; }
        public abstract IEnumerable<string> ScenarioTypeMenuText { get; }
        public abstract bool ShowDuplicateMenu { get; }
        public abstract int ScenarioCount { get; }
        public abstract IScenario this[string strLabel] { get; }
        public abstract IEnumerable<string> ScenarioLabels { get; }

        /// <summary>
        /// The type name of each scenario, in ScenarioLabels order.
        /// </summary>
        public abstract IEnumerable<string> ScenarioTypes { get; }

        public abstract void AddScenario<T>(T scenario) where T : class, IScenario;
        public abstract void RemoveScenario(string label);
        public abstract T GetScenario<T>(string label) where T : class, IScenario;
        public abstract void SetScenario<T>(string label, T scenario) where T : class, IScenario;
    }
}
