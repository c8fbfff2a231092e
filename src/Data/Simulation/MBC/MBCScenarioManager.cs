#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

#endregion

namespace BRASATEC.Data.Simulation.MBC
{
	/// <summary>
	/// A Scenario Manager using the MBC scenarios
	/// </summary>
	public class MBCScenarioManager : ScenarioManagerBase, BRASATEC.Application.ISupportErrorQueries
	{
		#region FIELDS

		private List<MBCScenario> lstScenarios = new List<MBCScenario>();

		#endregion
		// SERIALIZABLE MEMBERS
		[XmlElement("Scenario")]
		public MBCScenario[] XmlScenarios
		{
			get { return lstScenarios.ToArray(); }
			set
			{
				lstScenarios.Clear();
				if (value != null)
					lstScenarios.AddRange(value);
                // Labels are registered after the list is refilled because they are read from it;
                // with a null value nothing is added.
                labelmgr.AddRange(lstScenarios.Select(s => s.Label), true);
            }
		}
		public override IEnumerable<string> ScenarioTypeNames { get { return new string[] { MBCScenario.ScenarioType }; } }
		public override IEnumerable<string> ScenarioTypeMenuText { get { return new string[] { MBCScenario.ScenarioTypeMenuText }; } }
		public override bool ShowDuplicateMenu { get { return true; } }
		public override int ScenarioCount { get { return lstScenarios.Count; } }
		/// <summary>
		/// First throws InvalidOperationException when no label matches exactly; with repeated
		/// labels the earliest scenario wins.
		/// </summary>
		public override IScenario this[string strLabel] { get { return lstScenarios.Where(s => s.Label == strLabel).First(); } }

		public override IEnumerable<string> ScenarioLabels { get { return lstScenarios.Select(s => s.Label); } }
		/// <summary>
		/// One entry per scenario, all with the same type string.
		/// </summary>
		public override IEnumerable<string> ScenarioTypes { get { return lstScenarios.Select(s => MBCScenario.ScenarioType); } }

		/// <summary>
		/// Adds a new scenario to the collection
		/// </summary>
		/// <param name="scenario"></param>
		public override void AddScenario<T>(T scenario)
		{
			if (!(scenario is MBCScenario))
				throw new ArgumentException("The scenario is the wrong type for the call");
			lstScenarios.Add(scenario as MBCScenario);
			labelmgr.Add(scenario.Label, true);
            SetDirty();
        }

		/// <summary>
		/// Removes a scenario to the collection
		/// </summary>
		/// <param name="label"></param>
		public override void RemoveScenario(string label)
		{
            labelmgr.Remove(label);
            // Every scenario carrying the label is removed; an unknown label removes nothing but
            // still marks the manager dirty.
            lstScenarios.RemoveAll(s => s.Label == label);
            SetDirty();
        }

		/// <summary>
		/// Gets a scenario from the collection
		/// </summary>
		/// <param name="label"></param>
		/// <returns></returns>
		public override T GetScenario<T>(string label)
		{
			// Same lookup rules as the indexer; the as cast yields null when the stored scenario
			// is not a T.
			return lstScenarios.Where(s => s.Label == label).First() as T;
		}

		/// <summary>
		/// Sets a scenario in the collection
		/// </summary>
		/// <param name="label"></param>
		public override void SetScenario<T>(string label, T scenario)
		{
			// get scenario index
			int i = lstScenarios.Select((s, index) => new { Label = s.Label, Index = index }).
				Where(s => s.Label == label).Select(s => s.Index).First();

			// check conversion
			if (!(scenario is MBCScenario))
				throw new ArgumentException("The scenario is the wrong type for the call");

			// if name changed, remove old label
			if (scenario.Label != lstScenarios[i].Label)
			{
                // An unknown label has already thrown InvalidOperationException above, before the
                // type check. Labels are re-registered only when the name changed.
                labelmgr.Remove(lstScenarios[i].Label);
                labelmgr.Add(scenario.Label, true);
            }

			// save 
			lstScenarios[i] = scenario as MBCScenario;
            SetDirty();
        }

		/// <summary>
		/// Give errors of various sorts from a generic object. The manager just returns an empty error list.
		/// </summary>
		/// <param name="obj">Some object to query for error</param>
		/// <returns>Error queries</returns>
		public IEnumerable<BRASATEC.Application.ErrorQueryInfo> QueryErrors(object obj = null)
		{
			return new BRASATEC.Application.ErrorQueryList();
		}
	}
}
