using System.Drawing;
using BRASATEC.Data.Conjoint;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Runs started from the workspace's estimation queue, and the utility runs they leave, on the
    /// study's project with Choice as the dependent variable ("none" its off state), predicted by
    /// Price and Size, part-worth coded. The CSV culture is German: ';' between fields, ',' for
    /// decimals.
    /// </summary>
    public class EstimationTests : IDisposable
    {
        readonly string strFolder = Study.NewFolder();
        readonly CultureInfo de = new CultureInfo("de-DE");
        readonly ProjectView view;
        readonly IMBCProject p;
        readonly IModel model;
        readonly EstimationQueue queue;

        public EstimationTests()
        {
            view = Study.Show(strFolder, de);
            p = view.Project;
            p.VariableInfo.SetVariableType(Study.Choice, VariableType.Dependent);
            p.VariableInfo.SetVariableCategoryOffstate(Study.Choice, 0, true);
            model = p.ModelManager.GetModel(Study.Choice, p.VariableInfo, false);
            model.AddVariableSpec(Study.Price, AttributeCodingMethod.PartWorth, new[] { 1 });
            model.AddVariableSpec(Study.Size, AttributeCodingMethod.PartWorth, new[] { 1 });
            model.HBSettings.BurnInIterations = 300;
            model.HBSettings.SavedDraws = 100;
            model.HBSettings.SkipDraws = 1;
            model.HBSettings.SkipGraph = 10;
            model.HBSettings.RandomSeed = 7;
            queue = Study.Find<EstimationQueue>(view, "viewEstimationQueue");
        }

        public void Dispose()
        {
            // As closing the project does: the runs still going are cancelled.
            Study.Find<EstimationView>(view).Initialize(null);
            view.FindForm().Dispose();
            Directory.Delete(strFolder, true);
        }

        int IndexOf(EstimationType type)
        {
            return Enumerable.Range(0, queue.Items.Count).Single(i => queue.GetReport(i).Type == type);
        }

        EstimationRun Run(int idx)
        {
            return (EstimationRun)queue.GetReport(idx);
        }

        double[] ReadUtilities(string strRun, string strFile)
        {
            return Study.ReadRun(p.UtilityManager, strRun, strFile)[1].Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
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
            Assert.Equal(2, queue.NumEstimatingRuns);
            Study.WaitUntil(() => queue.NumEstimatingRuns == 0);
            Assert.Equal("Finished", Run(iLogit).Status);
            Assert.Equal("Finished", Run(iHB).Status);

            string[] astrRuns = p.UtilityManager.ArchiveList.ToArray();
            Assert.Equal(2, astrRuns.Length);
            string strLogit = astrRuns.Single(s => p.UtilityManager.GetArchiveInfo(s).Generator == "Logit");
            string strHB = astrRuns.Single(s => p.UtilityManager.GetArchiveInfo(s).Generator == "HB");
            Assert.Equal(Study.Choice, p.UtilityManager.GetArchiveInfo(strLogit).DependentVariable);

            // ASC, Price 2, Price 3, Size 2 as log-odds of buying: ln(16/4) at price 1, 0 at
            // price 2, ln(4/16) at price 3; size has none.
            double[] adLogit = ReadUtilities(strLogit, p.UtilityManager.DefaultUtilitiesFile);
            Assert.Equal(new[] { Math.Log(4), -Math.Log(4), -2 * Math.Log(4), 0 }.Select(d => Math.Round(d, 3)), adLogit.Select(d => Math.Round(d, 3)));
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
            Study.WaitUntil(() => Run(iHB).Status.StartsWith("Iteration"));

            // A queued run is dropped at once; the running one stops at its next cancel check.
            queue.Cancel(iLogit);
            Assert.Equal("Cancelled", Run(iLogit).Status);
            Assert.Equal(1, queue.NumEstimatingRuns);
            queue.Cancel(iHB);
            Study.WaitUntil(() => queue.NumEstimatingRuns == 0);

            Assert.Equal("Cancelled", Run(iHB).Status);
            Assert.Empty(p.UtilityManager.ArchiveList);
        }

        [Fact]
        public void ALaterDependentVariableIsListedAndRunsOfInvalidModelsFailWithTheModelsErrors()
        {
            p.VariableInfo.SetVariableType(Study.Size, VariableType.Dependent);
            Assert.Equal(4, queue.Items.Count);
            int idx = Enumerable.Range(0, 4).Single(i => Run(i).Variable == Study.Size && Run(i).Type == EstimationType.Logit);
            Assert.Equal("Size", Run(idx).Model);

            // Size has no model.
            Assert.StartsWith("Failed: No independent variables have been specified", Study.Estimate(view, Study.Size, EstimationType.Logit).Status);
            Assert.Contains("Error: No independent variables", queue.GetReport(idx).LogitReport);
            // Price coded linear before its values are set: the build's check fails and lets go of
            // the data file.
            model.SetVariableSpecCoding(0, AttributeCodingMethod.Linear);
            Assert.StartsWith("Failed: The category values for Price are uninitialized", Study.Estimate(view, Study.Choice, EstimationType.Logit).Status);
            File.Open(((MBCData)p.DataInfo).DataFile, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            // Choice's HB settings have no draws.
            model.HBSettings.SavedDraws = 0;
            Assert.Equal("Failed: Model 'Choice': The 'Number of draws to be used for each respondent' is invalid.", Study.Estimate(view, Study.Choice, EstimationType.HB).Status);
            Assert.Empty(p.UtilityManager.ArchiveList);
        }

        [Fact]
        public void ANewDemographicFileTellsTheHBSettingsThatTheCovariatesChanged()
        {
            int iRaised = 0;
            p.CovariateInfoProvider.CovariateDataChanged += (sender, e) => iRaised++;
            p.DemographicData.SetDemographicFile(string.Empty);
            Assert.Equal(1, iRaised);
            Assert.False(p.CovariateInfoProvider.IsCovariateDataAvailable);
        }

        [Fact]
        public void UtilityRunsAreListedRenamedExportedInTheCsvCultureAndDeleted()
        {
            Study.Estimate(view, Study.Choice, EstimationType.Logit);
            Study.Estimate(view, Study.Choice, EstimationType.Logit);
            IUtilityManager um = p.UtilityManager;
            Study.ShowTab(view, "Utility Runs");
            var utilities = Study.Find<UtilityManagerView>(view);
            var list = Study.Find<ListView>(utilities, "lvRuns");
            Func<string[]> listed = () => list.Items.Cast<ListViewItem>().Select(i => i.Text).OrderBy(s => s).ToArray();
            string[] astrRuns = um.ArchiveList.OrderBy(s => s).ToArray();
            Assert.Equal(2, astrRuns.Distinct().Count());
            Assert.Equal(astrRuns, listed());

            // A free label is taken; one in use is refused.
            Assert.True(um.RenameArchive(astrRuns[1], "Second"));
            Assert.False(um.RenameArchive("Second", astrRuns[0]));
            Assert.Equal(new[] { astrRuns[0], "Second" }, listed());

            // A selected run shows the settings it was estimated with.
            list.Items.Cast<ListViewItem>().Single(i => i.Text == astrRuns[0]).Selected = true;
            Assert.Contains("Price", Study.Field<TextBox>(view, "txtRunSettings").Text);

            // Export: the file offered beside the project, in the settings' culture.
            Assert.Equal(new[] { "Save Utilities" }, Study.Answering(Study.Item<ToolStripButton>(utilities, "tsbtExportLogit").PerformClick, f => "Save"));
            string[] astrRun = Study.ReadRun(um, astrRuns[0], um.DefaultUtilitiesFile);
            string[] astrExported = File.ReadAllLines(Path.Combine(strFolder, "Logit Utilities.csv"));
            Assert.Equal(astrRun[0].Split(','), astrExported[0].Split(';'));
            Assert.Equal(astrRun[1].Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)), astrExported[1].Split(';').Select(s => double.Parse(s, de)));

            // Delete, confirmed: the run's file goes.
            Assert.Equal(new[] { "Delete" }, Study.Answering(Study.Item<ToolStripButton>(utilities, "tsbtDelete").PerformClick, f => "Yes"));
            Assert.Equal(new[] { "Second" }, um.ArchiveList);
            Assert.Equal(new[] { "Second" }, listed());
        }

        [Fact]
        public void ARunLabelKeepsClearOfOtherProjectsRunsAndARunsInfoGoesWithIt()
        {
            Study.Estimate(view, Study.Choice, EstimationType.Logit);
            IUtilityManager um = p.UtilityManager;
            string strRun = um.ArchiveList.Single();

            // A second project beside this one shares the Utilities folder but not its runs.
            var other = new UtilityManager("other", strFolder, p.VariableInfo);
            Assert.Empty(other.ArchiveList);
            Assert.NotEqual(strRun, other.RequestUniqueArchiveLabel(strRun));

            // Renamed, then deleted: no info is left under either label.
            Assert.Equal(Study.Choice, um.GetArchiveInfo(strRun).DependentVariable);
            Assert.True(um.RenameArchive(strRun, "Second"));
            Assert.Null(um.GetArchiveInfo(strRun));
            um.RemoveArchive("Second");
            Assert.Null(um.GetArchiveInfo("Second"));
        }
    }
}
