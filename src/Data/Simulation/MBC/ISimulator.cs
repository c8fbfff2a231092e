using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Analysis;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Defines a simulation routine.
    /// </summary>
    public interface ISimulator
    {
        /// <summary>
        /// The main execution function.
        /// </summary>
        /// <param name="scenario">The scenario being simulated.</param>
        /// <param name="varinfo">Class containing information about variables.</param>
        /// <param name="datainfo">Class containing information about the task list.</param>
        /// <param name="demoinfo">Class containing information about the demographics.</param>
        /// <param name="reportgrid">The class which will hold the simulation result.</param>
        /// <param name="progress">The progress meter.</param>
        void Simulate(BRASATEC.Application.Licensing.ILicense license, IMBCScenario scenario, IVariableInfo varinfo, INettedVariableInfo netinfo, IData datainfo, IDemographicData demoinfo,
                        ITaskListInfo tasklist, IUtilityManager utilinfo, IReportGrid reportgrid, IApplicationSettings appsettings, IProgressMeter progress);
    }
}
