using System;
using BRASATEC.Analysis;
using BRASATEC.Data.MBC;
using BRASATEC.Data;


namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// This extends the generic scenario with settings specific to menu-based choice simulations.
    /// </summary>
    public interface IMBCScenario : IScenario<IMBCScenarioSettings>, IScenario
    {
        /// <summary>
        /// An object containing info relevant to the particular simulator type.
        /// </summary>
        ScenarioOption Option { get; set; }
    }

    ///<summary>
    ///Defines the data for a sensitivity analysis scenario.
    ///</summary>
    public interface IMBCScenarioSettings: IScenarioSettings
    {
        /// <summary>
        /// Identifies what type of simulation this is.
        /// </summary>
        SimulatorType Type { get; set; }

        /// <summary>
        /// Whether to display point estimates
        /// </summary>
        bool UsePointEstimates { get; set; }

        /// <summary>
        /// This controls which columns appear in the report: the dependent variables, the netted
        /// variables, or both.
        /// </summary>
        NettedVariableReporting NettedVariableReport { get; set; }

        /// <summary>
        /// This chooses how draws are combined in Combinatorial Choices simulations: draws weighted
        /// by usage, plain random draws, or point estimates.
        /// </summary>
        CombinatorialDrawType DrawType { get; set; }

        /// <summary>
        /// The number of combinations to display.  This applies only for 
        /// Combinatorial Choices simulations.
        /// </summary>
        int NumCombinationsToDisplay { get; set; }

        /// <summary>
        /// A class containing relevant info regarding the sensistivity table(s)
        /// </summary>
        SensitivityTableSet SensitivityTables { get; set; }

        /// <summary>
        /// Whether to save the individual simulation results to the scenario.
        /// Only applies to Choice Probability and Sensitivity Analysis.
        /// </summary>
        bool SaveIndividualResults { get; set; }

        /// <summary>
        /// The exponent value used in share calculations.
        /// </summary>
        double Exponent { get; set; }

        /// <summary>
        /// Sets the utility to be used for a particular depenent variable.
        /// </summary>
        /// <param name="iDependentVariable">The dependent variable.</param>
        /// <param name="strUtilArchive">The name of the archive (run) to use to provide utilities.</param>
        void SetUtilitySet(int iDependentVariable, string strUtilArchive);

        /// <summary>
        /// Gets the name of the archive (could also be the filename in MBC Local) where the 
        /// utilities to be used for the specified dependent variable is stored.
        /// </summary>
        /// <param name="iDependentVariable">The dependent variable.</param>
        /// <returns></returns>
        string GetUtilitySet(int iDependentVariable);

        /// <summary>
        /// Provides access to the respondent filter.  If this is null, all respondents
        /// will be filtered out.
        /// </summary>
        BRASATEC.Data.IRespondentFilterInfo RespondentFilterInfo { get; }

        /// <summary>
        /// Provides access to the respondent weight.  If this is null, it will be ignored in the analysis.
        /// </summary>
        BRASATEC.Data.IRespondentWeightInfo RespondentWeightInfo { get; }
    }
}
