/*
 * Holds the project's persisted state as one object per area (data, demographics, variables,
 * filters, weights, counts, models, scenarios and netted variables), plus notes and a UI location
 * string. Each field starts with a fresh instance. CopyValues replaces them with another
 * instance's members, and ConnectHooks then gives the data objects the application settings and
 * routes each component's DirtyChanged event to one handler.
 */
using System.Xml.Serialization;

using BRASATEC;
using BRASATEC.Application;
using BRASATEC.MBC.Project;
using BRASATEC.Data.MBC;
using BRASATEC.Data;
using BRASATEC.MBC.Counts;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.Data.Simulation;

namespace BRASATEC.MBC.Project
{
    public class MBCProjectParams_v1_0_0
    {
        public MBCData MBCData = new MBCData();
        public DemographicData DemographicData = new DemographicData();
        public VariableTable VariableTable = new VariableTable();
        public RespondentFilterInfo RespondentFilterList = new RespondentFilterInfo();
        public RespondentWeightInfo RespondentWeightInfo = new RespondentWeightInfo();
        public CountsSettings CountsSettings = new CountsSettings();
        public ModelManager ModelManager = new ModelManager();
        public MBCScenarioManager ScenarioManager = new MBCScenarioManager();
        public NettedVariableInfo NettedVariableManager = new NettedVariableInfo();
        public string Notes { get; set; }

        public string UILocation { get; set; }

        /// <summary>
        /// Handlers attached earlier stay on the objects being replaced, so ConnectHooks must run
        /// after this call for the new components to report dirty changes.
        /// </summary>
        public void CopyValues(MBCProjectParams_v1_0_0 oParams)
        {
            Notes = oParams.Notes;

            MBCData = oParams.MBCData;
            DemographicData = oParams.DemographicData;
            VariableTable = oParams.VariableTable;
            RespondentFilterList = oParams.RespondentFilterList;
            RespondentWeightInfo = oParams.RespondentWeightInfo;
            CountsSettings = oParams.CountsSettings;
            ModelManager = oParams.ModelManager;
            ScenarioManager = oParams.ScenarioManager;
            NettedVariableManager = oParams.NettedVariableManager;
            UILocation = oParams.UILocation;
        }

        /// <summary>
        /// Subscriptions use +=, so calling this twice on the same objects registers the handler
        /// twice, and each change then invokes it twice.
        /// </summary>
        public void ConnectHooks(IApplicationSettings IAppSettings, IRollbackManager IRollback, DirtyEventHandler delDirtyChanged)
        {
            MBCData.ApplicationSettings = IAppSettings;
            DemographicData.ApplicationSettings = IAppSettings;

            MBCData.DirtyChanged += delDirtyChanged;
            ((ISupportDirtyEvents)DemographicData).DirtyChanged += delDirtyChanged;
            VariableTable.DirtyChanged += delDirtyChanged;
            ((ISupportDirtyEvents)RespondentFilterList).DirtyChanged += delDirtyChanged;
            ((ISupportDirtyEvents)RespondentWeightInfo).DirtyChanged += delDirtyChanged;
            CountsSettings.DirtyChanged += delDirtyChanged;
            ModelManager.DirtyChanged += delDirtyChanged;
            ((ScenarioManagerBase)ScenarioManager).DirtyChanged += delDirtyChanged;
            NettedVariableManager.DirtyChanged += delDirtyChanged;
        }
    }
}
