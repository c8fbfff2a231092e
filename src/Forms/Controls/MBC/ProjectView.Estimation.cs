using System.Collections.Generic;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Project;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class ProjectView
    {
        /// <summary>
        /// The queue raises a run's event on its own thread; the run estimates a copy of the model
        /// there and reports to the progress it is given. A build size of 0 (the build failed) is left to the
        /// estimation to report.
        /// </summary>
        private void WireEstimationView()
        {
            this.viewEstimation.LogitEstimationItemClicked += (dv, progress) =>
            {
                IMBCProject p = this.oProject;
                IModel m = GetValidModel(p, dv);
                LogitModelEstimation.Estimate(m, p, p.UtilityManager, License, this.EstimateBuildSize(p, m, null, new LogitProgressAdapter(progress)), progress);
            };
            this.viewEstimation.HBEstimationItemClicked += (dv, progress) =>
            {
                IMBCProject p = this.oProject;
                IModel m = GetValidModel(p, dv);
                long lBuildSize = this.EstimateBuildSize(p, m, m.HBSettings.AlphaMatrixInfo, new HBProgressAdapter(progress));
                HBModelEstimation.Estimate(m, p, p.UtilityManager, License, Settings, new Dictionary<string, long> { { "build", lBuildSize } }, progress);
            };
        }

        /// <summary>
        /// A copy of the dependent variable's model; an invalid model fails the run with its errors.
        /// </summary>
        private static IModel GetValidModel(IMBCProject p, int dv)
        {
            string[] astrErrors = null;
            if (!p.ModelManager.IsModelValid(dv, p.VariableInfo, ref astrErrors))
                throw new System.Exception(string.Join(" ", astrErrors));
            return p.ModelManager.GetModel(dv, p.VariableInfo, true);
        }

        private long EstimateBuildSize(IMBCProject p, IModel m, BRASATEC.Data.HB.IAlphaMatrixInfo alpha, BRASATEC.Application.IProgressMeter progress)
        {
            int iNumVariables = 0, iNumRespondents = 0;
            return Build.EstimateBuildSize(p.DataInfo, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo, alpha,
                p.VariableInfo, m, License, progress, ref iNumVariables, ref iNumRespondents);
        }
    }
}
