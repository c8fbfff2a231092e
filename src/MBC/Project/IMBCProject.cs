/*
 * Defines the project contract for this module. It extends IProject with error queries and dirty
 * events, and uses `new` to re-declare several base members (data, demographics, variables, task
 * list and respondent filter) so they return these interface types. It adds weighting, counts
 * settings and managers for models, utilities, scenarios, covariates and netted variables.
 */
using BRASATEC.Application;

using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Simulation;
using BRASATEC.MBC.Counts;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;
using BRASATEC.Data.Simulation.MBC;

namespace BRASATEC.MBC.Project
{
    public interface IMBCProject : IProject, ISupportErrorQueries, ISupportDirtyEvents
    {
        bool InitializingUI { get; set; }

        new IData DataInfo { get; }

        new IDemographicData DemographicData { get; }

        new IVariableInfo VariableInfo { get; }

        new ITaskListInfo TaskListInfo { get; }
        
        new bool UseRespondentFilter { get; set; }

        new IRespondentFilterInfo RespondentFilterInfo { get; }

        IRespondentWeightInfo RespondentWeightInfo { get; }

        ICountsSettings CountsSettingsInfo { get; }

        IModelManager ModelManager { get; }

        IUtilityManager UtilityManager { get; }

        IScenarioManager ScenarioManager { get; }

        ICovariateInfoProvider CovariateInfoProvider { get; }

        INettedVariableInfo NettedVariableManager { get; }
    }
}
