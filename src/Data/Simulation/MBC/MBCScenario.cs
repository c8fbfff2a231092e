#region USING DIRECTIVES

using System;
using System.Xml.Serialization;

#endregion

namespace BRASATEC.Data.Simulation.MBC
{
	/// <summary>
	/// A MBC scenario represents a single simulation to run in the MBC Simulator.
	/// Includes simulator settings and per-module settings.
	/// </summary>
	public class MBCScenario : IMBCScenario
	{
		#region STATIC 

		public static readonly string ScenarioType = "Simulation";
		public static readonly string ScenarioTypeMenuText = "Add a new scenario...";

		#endregion

		#region FIELDS

		protected MBCScenarioSettings settings = new MBCScenarioSettings();

		#endregion 

		/// <summary>
		/// Default constructor
		/// </summary>
		public MBCScenario()
		{
			Label = String.Empty;
			// Option is created here because Equals dereferences it without a null check.
			Option = new ScenarioOption();
		}

		#region PROPERTIES

		/// <summary>
		/// Gets the type of this scenario in string form.
		/// Note that this feature isn't used for MBC scenarios so
		/// we don't have to return anything specific. The ScenarioTypeNames
		/// in the associated manager matter.
		/// </summary>
		[XmlIgnore]
		string IScenario.ScenarioType { get { return ScenarioType; } }

		/// <summary>
		/// Gets the menu text to show in the GUI for this type of scenario
		/// </summary>
		[XmlIgnore]
		string IScenario.ScenarioTypeMenuText { get { return ScenarioTypeMenuText; } }
        
        #endregion

		// SERIALIZABLE MEMBERS
		[XmlElement("Settings")]
		public MBCScenarioSettings XmlSettings
		{
			get { return settings; }
			// Settings returns this same field, so a reference taken before deserialization or a
			// set still points at the old object.
			set { settings = value; }
		}

		/// <summary>
		/// Gets the name of this scenario
		/// </summary>
		public string Label { get; set; }

        /// <summary>
		/// Gets the settings for the simulation to run. The returned object
		/// is just an interface, but should be castable to a module-specific
		/// class that matches the type of simulation this scenario will run.
		/// </summary>
        [XmlIgnore]
        public IMBCScenarioSettings Settings { get { return settings; } }

        /// <summary>
        /// Gets the information about which variables to use for the simulation runs
        /// </summary>
        public ScenarioOption Option { get; set; }

        /// <summary>
		/// Override of the base class implementation so just do standard compare
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Null or any other type gives false.
			return (obj is MBCScenario && Equals(obj as MBCScenario));
		}

		/// <summary>
		/// Compare two MBC scenarios
		/// </summary>
		/// <param name="scenario"></param>
		/// <returns></returns>
		public bool Equals(MBCScenario scenario)
		{
			// Labels match ignoring case here, while MBCScenarioManager looks labels up with
			// case-sensitive ==. A null scenario throws.
			if (String.Compare(Label, scenario.Label, true) != 0)
				return false;
			if (!Option.Variables.Compare(scenario.Option.Variables))
				return false;
			if (!settings.Equals(scenario.settings))
				return false;
			return true;
		}

		/// <summary>
		/// Avoiding putting a shallow override in here that won't match the deep compare in Equals
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Clones this scenario
		/// </summary>
		/// <param name="scenario"></param>
		/// <returns></returns>
		public static MBCScenario Clone(IScenario<IMBCScenarioSettings> scenario)
		{
			// The XML round trip makes a deep copy of every serialized member; XmlIgnore members
			// are not copied but derive from the copied fields. Null or any other IScenario type
			// throws ArgumentException.
			if (scenario is MBCScenario)
				return XmlSerializer<MBCScenario>.ReadFromString(XmlSerializer<MBCScenario>.WriteToString(scenario as MBCScenario, String.Empty), String.Empty);
			throw new ArgumentException();
		}
	}
}
