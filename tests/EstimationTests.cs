using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using BRASATEC.Application;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Data.MBC;
using BRASATEC.Forms.Controls.MBC;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Project;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBCWin;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Runs go through EstimationView's queue, with the handlers ProjectView gives it.
    /// </summary>
    public class EstimationTests : IDisposable
    {
        // ProjectTests' study: buying falls with Price (16/20, 10/20, 4/20 tasks); Size does nothing.
        readonly ProjectTests study = new ProjectTests();
        readonly ApplicationSettings settings = new ApplicationSettings { CurrentCulture = CultureInfo.InvariantCulture };
        // No licence file: a Demo licence, with its respondent limit.
        readonly MBCv1License license = new MBCv1License();
        readonly IMBCProject project;
        readonly IModel model;
        readonly EstimationView view = new EstimationView();
        readonly EstimationQueue queue;

        public EstimationTests()
        {
            object[] args = { null };
            string strDataFile = (string)typeof(ProjectTests).GetMethod("WriteStudy", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(study, args);
            project = MBCProject.Create(strDataFile, (string)args[0], null, null, settings);
            ((MBCProject)project).Save();
            project.VariableInfo.SetVariableType(2, VariableType.Dependent);
            project.VariableInfo.SetVariableCategoryOffstate(2, 0, true);
            model = project.ModelManager.GetModel(2, project.VariableInfo, false);
            model.AddVariableSpec(0, AttributeCodingMethod.PartWorth, new[] { 1 });
            model.AddVariableSpec(1, AttributeCodingMethod.PartWorth, new[] { 1 });
            model.HBSettings.BurnInIterations = 300;
            model.HBSettings.SavedDraws = 100;
            model.HBSettings.SkipDraws = 1;
            model.HBSettings.SkipGraph = 10;
            model.HBSettings.RandomSeed = 7;

            // ProjectView's part.
            view.Initialize(project.VariableInfo);
            view.LogitEstimationItemClicked += (var, progress) =>
            {
                IModel m = project.ModelManager.GetModel(var, project.VariableInfo, true);
                LogitModelEstimation.Estimate(m, project, project.UtilityManager, license, BuildSize(m, null, new LogitProgressAdapter(progress)), progress);
            };
            view.HBEstimationItemClicked += (var, progress) =>
            {
                IModel m = project.ModelManager.GetModel(var, project.VariableInfo, true);
                HBModelEstimation.Estimate(m, project, project.UtilityManager, license, settings, new Dictionary<string, long> { { "build", BuildSize(m, m.HBSettings.AlphaMatrixInfo, new HBProgressAdapter(progress)) } }, progress);
            };
            queue = (EstimationQueue)view.Controls.Find("viewEstimationQueue", true).Single();
        }

        long BuildSize(IModel m, IAlphaMatrixInfo alpha, IProgressMeter progress)
        {
            int iNumVariables = 0, iNumRespondents = 0;
            return BRASATEC.MBC.Build.Build.EstimateBuildSize(project.DataInfo, project.DemographicData, project.TaskListInfo, project.RespondentFilterInfo, project.RespondentWeightInfo, alpha, project.VariableInfo, m, license, progress, ref iNumVariables, ref iNumRespondents);
        }

        public void Dispose()
        {
            // As ProjectView.Close does: the runs still going are cancelled.
            view.Initialize(null);
            view.Dispose();
            study.Dispose();
        }

        int IndexOf(EstimationType type)
        {
            return Enumerable.Range(0, queue.Items.Count).Single(i => queue.GetReport(i).Type == type);
        }

        EstimationRun Run(int idx)
        {
            return (EstimationRun)queue.GetReport(idx);
        }

        void WaitUntil(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.Elapsed < TimeSpan.FromMinutes(3), "timed out");
                Thread.Sleep(20);
            }
        }

        double[] ReadUtilities(string strRun, string strFile)
        {
            using (var archive = project.UtilityManager.OpenArchive(strRun))
            {
                string[] astrLines = archive.ExtractFile(strFile).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                return astrLines[1].Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            }
        }

        [Fact]
        public void QueuedLogitAndHBRunsEstimateInTurnAndAreKeptAsUtilityRuns()
        {
            // The queue lists a logit and an HB run for the one dependent variable.
            Assert.Equal(2, queue.Items.Count);
            int iLogit = IndexOf(EstimationType.Logit), iHB = IndexOf(EstimationType.HB);
            Assert.Equal("Choice", queue.GetReport(iHB).Model);

            queue.Estimate(iHB);
            queue.Estimate(iLogit);
            Assert.Equal(2, view.NumEstimatingRuns);
            WaitUntil(() => view.NumEstimatingRuns == 0);
            Assert.Equal("Finished", Run(iLogit).Status);
            Assert.Equal("Finished", Run(iHB).Status);

            string[] astrRuns = project.UtilityManager.ArchiveList.ToArray();
            Assert.Equal(2, astrRuns.Length);
            string strLogit = astrRuns.Single(s => project.UtilityManager.GetArchiveInfo(s).Generator == "Logit");
            string strHB = astrRuns.Single(s => project.UtilityManager.GetArchiveInfo(s).Generator == "HB");

            // ASC, Price 2, Price 3, Size 2: buying falls with price, size does nothing.
            double[] adLogit = ReadUtilities(strLogit, project.UtilityManager.DefaultUtilitiesFile);
            Assert.Equal(-Math.Log(4), adLogit[1], 1);
            Assert.Equal(-2 * Math.Log(4), adLogit[2], 1);
            Assert.Equal(0, adLogit[3], 1);
            Assert.Contains("Percent Certainty", queue.GetReport(iLogit).LogitReport);

            double[] adHB = ReadUtilities(strHB, "meanbeta.csv");
            Assert.True(adHB[2] < adHB[1] && adHB[1] < -0.5, string.Join(", ", adHB));
            Assert.True(Math.Abs(adHB[3]) < 0.5, string.Join(", ", adHB));

            // The HB report: statistics, the utilities under their labels, and the graph.
            IEstimationQueueReport report = queue.GetReport(iHB);
            Assert.Contains("Pct. Cert.", report.HBStatistics);
            Assert.Equal(4, report.HBUtilityLabels.Count());
            Assert.Equal(4, report.HBUtilities.Length);
            Assert.True(report.HBUtilities[2] < report.HBUtilities[1]);
            using (Bitmap graph = report.GetHBGraph(new Size(400, 300)))
            {
                Assert.Equal(400, graph.Width);
            }
        }

        [Fact]
        public void CancelledRunsLeaveNoUtilityRunBehind()
        {
            int iLogit = IndexOf(EstimationType.Logit), iHB = IndexOf(EstimationType.HB);
            model.HBSettings.BurnInIterations = 1000000;

            queue.Estimate(iHB);
            queue.Estimate(iLogit);
            WaitUntil(() => Run(iHB).Status.StartsWith("Iteration"));

            // A queued run is dropped at once; the running one stops at its next cancel check.
            queue.Cancel(iLogit);
            Assert.Equal("Cancelled", Run(iLogit).Status);
            Assert.Equal(1, view.NumEstimatingRuns);
            queue.Cancel(iHB);
            WaitUntil(() => view.NumEstimatingRuns == 0);

            Assert.Equal("Cancelled", Run(iHB).Status);
            Assert.Empty(project.UtilityManager.ArchiveList);
        }

        [Fact]
        public void ALaterDependentVariableIsListedAndItsRunFailsWithTheEstimationError()
        {
            project.VariableInfo.SetVariableType(1, VariableType.Dependent);
            Assert.Equal(4, queue.Items.Count);
            int idx = Enumerable.Range(0, 4).Single(i => Run(i).Variable == 1 && Run(i).Type == EstimationType.Logit);
            Assert.Equal("Size", Run(idx).Model);

            // Size has no model: the host's handler throws.
            queue.Estimate(idx);
            WaitUntil(() => view.NumEstimatingRuns == 0);

            Assert.Equal("Failed: The model could not be found.", Run(idx).Status);
            Assert.Contains("Error: The model could not be found.", queue.GetReport(idx).LogitReport);
            Assert.Empty(project.UtilityManager.ArchiveList);
        }

        [Fact]
        public void ANewDemographicFileTellsTheHBSettingsThatTheCovariatesChanged()
        {
            int iRaised = 0;
            project.CovariateInfoProvider.CovariateDataChanged += (sender, e) => iRaised++;
            project.DemographicData.SetDemographicFile(string.Empty);
            Assert.Equal(1, iRaised);
            Assert.False(project.CovariateInfoProvider.IsCovariateDataAvailable);
        }
    }
}
