#region USING DIRECTIVES

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

#endregion

namespace BRASATEC.Data.Simulation.MBC
{
	/// <summary>
	/// Settings for a MBC simulation
	/// </summary>
	public class MBCScenarioSettings : IMBCScenarioSettings
	{
		#region FIELDS

		private Dictionary<int, string> dicUtilitySets = new Dictionary<int, string>();
		private RespondentFilterInfo oRespondentFilterList = new RespondentFilterInfo();
		private RespondentWeightInfo oRespondentWeightInfo = new RespondentWeightInfo();

		#endregion

		#region CONSTRUCTOR

		/// <summary>
		/// XmlSerializer builds the object through this constructor and then sets only the elements
		/// it finds, so a file lacking an element keeps these defaults, e.g. Exponent stays 1.
		/// </summary>
		public MBCScenarioSettings()
		{
			Type = SimulatorType.ChoiceProbability;
			UsePointEstimates = true;
			NettedVariableReport = NettedVariableReporting.DependentsAndNets;
			DrawType = CombinatorialDrawType.WeightedDraws;
			NumCombinationsToDisplay = 10;
			SensitivityTables =  new SensitivityTableSet();
			SaveIndividualResults = false;
			Exponent = 1;
		}

		#endregion PROPERTIES

		/// <summary>
		/// The simulator type
		/// </summary>
		public SimulatorType Type { get; set; }

		/// <summary>
		/// Whether to use point estimates to do the utility calculations
		/// </summary>
		public bool UsePointEstimates { get; set; }

		/// <summary>
		/// How to handle variable nets in the report
		/// </summary>
		public NettedVariableReporting NettedVariableReport { get; set; }

		/// <summary>
		/// Draw type for combinitorial designs
		/// </summary>
		public CombinatorialDrawType DrawType { get; set; }

		/// <summary>
		/// Number of combinations to display in the first chart in the simulator
		/// </summary>
		public int NumCombinationsToDisplay { get; set; }

		/// <summary>
		/// The tables of data to use in the sensitivity analysis
		/// </summary>
		public SensitivityTableSet SensitivityTables { get; set; }

		/// <summary>
		/// Whether to save the individual results 
		/// </summary>
		public bool SaveIndividualResults { get ; set; }

		/// <summary>
		/// The exponent to use in the Randomized First Choice rule.
		/// </summary>
		public double Exponent { get; set; }

		// SERIALIZABLE MEMBERS
		[XmlElement("UtilitySets")]
		public ScenarioVarUtilSet[] XmlUtilitySets
		{
			get
			{
				// XmlSerializer cannot write a Dictionary, so the utility sets travel as an array
				// of key/value pairs. The getter builds a new array on each call, so editing that
				// array does not change the settings.
				return dicUtilitySets.Select(x => new ScenarioVarUtilSet() 
					{ DependentVariable = x.Key, UtilityArchive = x.Value }).ToArray();
			}
			set
			{
				// The setter replaces all sets. A null array leaves none, and a repeated
				// DependentVariable keeps the last archive instead of throwing.
				dicUtilitySets.Clear();
				if (value != null)
				{
					foreach (ScenarioVarUtilSet oSet in value)
						dicUtilitySets[oSet.DependentVariable] = oSet.UtilityArchive;
				}
			}
		}
		[XmlElement("RespondentFilters")]
		public RespondentFilterInfo XmlRespFitlers
		{
			get { return oRespondentFilterList; }
			// Replacing the object here also changes what RespondentFilterInfo returns, since both
			// read the same field.
			set { oRespondentFilterList = value; }
		}
		[XmlElement("RespondentWeights")]
		public RespondentWeightInfo XmlRespWeights
		{
			get { return oRespondentWeightInfo; }
			set { oRespondentWeightInfo = value; }
		}

		/// <summary>
		/// A set of utilities for a given variable in a scenario
		/// </summary>
		public class ScenarioVarUtilSet
		{
			/// <summary>
			/// The index of the dependent variables
			/// </summary>
			public int DependentVariable { get; set; }

			/// <summary>
			/// The utility 
			/// </summary>
			public string UtilityArchive { get; set; }
		}

		/// <summary>
		/// Sets a utility a dependent variable.
		/// </summary>
		/// <param name="iDependentVariable"></param>
		/// <param name="strUtilArchive"></param>
		public void SetUtilitySet(int iDependentVariable, string strUtilArchive)
		{
			dicUtilitySets[iDependentVariable] = strUtilArchive;
		}

		/// <summary>
		/// Gets the utility set for a depdendent variable
		/// </summary>
		/// <param name="iDependentVariable"></param>
		/// <returns></returns>
		public string GetUtilitySet(int iDependentVariable)
		{
			// Null means no utility set is stored for that dependent variable.
			if (dicUtilitySets.ContainsKey(iDependentVariable))
				return dicUtilitySets[iDependentVariable];
			return null;
		}

		/// <summary>
		/// Contains info about the respondent filters
		/// </summary>
		public IRespondentFilterInfo RespondentFilterInfo
		{
			get { return oRespondentFilterList; }
		}

		/// <summary>
		/// Contains info about the respondent weighting
		/// </summary>
		public IRespondentWeightInfo RespondentWeightInfo
		{
			get { return oRespondentWeightInfo; }
		}

		/// <summary>
		/// Override of the base class implementation so just do standard compare
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return (obj is MBCScenarioSettings && Equals(obj as MBCScenarioSettings));
		}

		/// <summary>
		/// Compare two MBC settings
		/// </summary>
		/// <param name="settings"></param>
		/// <returns></returns>
		public bool Equals(MBCScenarioSettings settings)
		{
			// A null argument throws here.
			if (Type != settings.Type)
				return false;
			if (UsePointEstimates != settings.UsePointEstimates)
				return false;
			if (NettedVariableReport != settings.NettedVariableReport)
				return false;
			if (DrawType != settings.DrawType)
				return false;
			if (NumCombinationsToDisplay != settings.NumCombinationsToDisplay)
				return false;
			if (!SensitivityTables.Equals(settings.SensitivityTables))
				return false;
			if (SaveIndividualResults != settings.SaveIndividualResults)
				return false;
			// Exponent is compared exactly, with no tolerance.
			if (Exponent != settings.Exponent)
				return false;
			if (!dicUtilitySets.Keys.Compare(settings.dicUtilitySets.Keys))
				return false;
			if (!dicUtilitySets.Values.Compare(settings.dicUtilitySets.Values))
				return false;
			if (oRespondentFilterList.Enabled != settings.oRespondentFilterList.Enabled)
				return false;
			if (!oRespondentFilterList.Filters.Compare(settings.oRespondentFilterList.Filters))
				return false;
			// Of the weighting only WeightingVariable takes part; of the filters, Enabled and
			// Filters.
			if (oRespondentWeightInfo.WeightingVariable != settings.oRespondentWeightInfo.WeightingVariable)
				return false;
			return true;
		}

		/// <summary>
		/// Avoiding putting a shallow override in here that won't match the deep compare in Equals
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash stays reference-based, so two settings that are Equal can hash differently
			// and do not work as keys in hashed collections.
			return base.GetHashCode();
		}
	}
}
