using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Application.Licensing;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Project;
using BRASATEC.MBCWin;
using Xunit;

namespace BRASATEC.Tests
{
    public class ProjectTests : IDisposable
    {
        /// <summary>The app has no licence class yet: a licence held at the demo limit.</summary>
        class DemoLicense : ILicense
        {
            public int GetLimit(string strLimit)
            {
                return strLimit == "MaxRespondents" ? MBCLimits_v1_0_0.MaxDemoRespondents : int.MaxValue;
            }
        }

        class Progress : ILogitProgress
        {
            public string Aborted;
            public bool Completed;
            public void Abort(string strReason) { Aborted = strReason; }
            public void ShowProgress() { }
            public void AddMessage(string strText, double dProgress) { }
            public bool CheckForCancel() { return false; }
            public void SetFinalReport(bool bCompleted, string strReport) { Completed = bCompleted; }
        }

        const int NumRespondents = 30;
        readonly string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly ApplicationSettings settings = new ApplicationSettings { CurrentCulture = CultureInfo.InvariantCulture };

        public ProjectTests()
        {
            Directory.CreateDirectory(strFolder);
        }

        public void Dispose()
        {
            Directory.Delete(strFolder, true);
        }

        /// <summary>
        /// Writes study.csv: Resp,Price,Size,Choice with 30 respondents x 2 tasks (one row per task).
        /// Price 1..3 cuts buying (Choice 2 = buy, 1 = none) from 16/20 to 10/20 to 4/20 tasks;
        /// Size 1..2 is balanced within each price, so it has no effect. Also demo.csv: Resp,Gender.
        /// </summary>
        string WriteStudy(out string strDemoFile)
        {
            int[] aiBuyers = { 16, 10, 4 };
            var sbData = new StringBuilder("Resp,Price,Size,Choice\n");
            var sbDemo = new StringBuilder("Resp,Gender\n");
            for (int r = 0; r < NumRespondents; r++)
            {
                for (int t = 0; t < 2; t++)
                {
                    int k = 2 * r + t, iPrice = k % 3, j = k / 3;
                    sbData.AppendFormat("{0},{1},{2},{3}\n", 1001 + r, iPrice + 1, j % 2 + 1, j < aiBuyers[iPrice] ? 2 : 1);
                }
                sbDemo.AppendFormat("{0},{1}\n", 1001 + r, r % 2 + 1);
            }
            string strDataFile = Path.Combine(strFolder, "study.csv");
            strDemoFile = Path.Combine(strFolder, "demo.csv");
            File.WriteAllText(strDataFile, sbData.ToString());
            File.WriteAllText(strDemoFile, sbDemo.ToString());
            return strDataFile;
        }

        static int CountRespondents(IData data)
        {
            int n = 0;
            Respondent resp;
            using (IDataFile file = data.OpenDataFile())
                while (file.ReadNextRespondent(out resp)) n++;
            return n;
        }

        [Fact]
        public void CreateReadsTheDataFileAndSaveThenOpenGivesTheSameProject()
        {
            string strDemoFile;
            string strDataFile = WriteStudy(out strDemoFile);

            IMBCProject project = MBCProject.Create(strDataFile, strDemoFile, null, null, settings);
            IVariableInfo vars = project.VariableInfo;
            Assert.Equal(new[] { "Price", "Size", "Choice" }, vars.GetVariableLabels().ToArray());
            Assert.Equal(new[] { 3, 2, 2 }, Enumerable.Range(0, 3).Select(vars.GetVariableCategoryCount).ToArray());
            Assert.All(Enumerable.Range(0, 3), v => Assert.Equal(VariableType.Independent, vars.GetVariableType(v)));
            Assert.Equal(2, project.TaskListInfo.GetTaskCount());
            Assert.Equal(NumRespondents, CountRespondents(project.DataInfo));
            Assert.Equal(new[] { "Gender" }, project.DemographicData.DemographicLabels.ToArray());
            Assert.True(project.IsDirty);

            vars.SetVariableType(2, VariableType.Dependent);
            vars.SetVariableCategoryLabel(2, 0, "None");
            Assert.Equal(System.Windows.Forms.DialogResult.OK, ((MBCProject)project).Save());
            string strProjectFile = Path.Combine(strFolder, "study.mbc");
            Assert.Equal(strProjectFile, ((MBCProject)project).GetProjectFileName());
            Assert.True(File.Exists(strProjectFile));
            Assert.False(project.IsDirty);

            IMBCProject reopened = MBCProject.OpenProject(strProjectFile, null, null, settings);
            IVariableInfo vars2 = reopened.VariableInfo;
            Assert.Equal(vars.GetVariableLabels().ToArray(), vars2.GetVariableLabels().ToArray());
            Assert.Equal(new[] { VariableType.Independent, VariableType.Independent, VariableType.Dependent }, Enumerable.Range(0, 3).Select(vars2.GetVariableType).ToArray());
            Assert.Equal(new[] { "None", "Category 2" }, vars2.GetVariableCategoryLabels(2).ToArray());
            Assert.Equal(new[] { "Task1", "Task2" }, Enumerable.Range(0, 2).Select(reopened.TaskListInfo.GetTaskLabel).ToArray());
            Assert.Equal(strDataFile, reopened.DataInfo.GetDataFile());
            Assert.Equal(NumRespondents, CountRespondents(reopened.DataInfo));
            Assert.Equal(new[] { "Gender" }, reopened.DemographicData.DemographicLabels.ToArray());
            Assert.False(reopened.IsDirty);
        }

        [Fact]
        public void LogitEstimationOfAModelGivesUtilitiesThatFollowThePriceEffect()
        {
            string strDemoFile;
            IMBCProject p = MBCProject.Create(WriteStudy(out strDemoFile), strDemoFile, null, null, settings);

            // The variables view's part: Choice is the dependent variable and "none" is its off state.
            p.VariableInfo.SetVariableType(2, VariableType.Dependent);
            p.VariableInfo.SetVariableCategoryOffstate(2, 0, true);

            // The model-settings views' part: with one visible choice category, "add all part-worth"
            // adds each independent variable predicting that category.
            IModel model = p.ModelManager.GetModel(2, p.VariableInfo, false);
            model.AddVariableSpec(0, AttributeCodingMethod.PartWorth, new[] { 1 });
            model.AddVariableSpec(1, AttributeCodingMethod.PartWorth, new[] { 1 });
            string[] astrErrors = null;
            Assert.True(p.ModelManager.IsModelValid(2, p.VariableInfo, ref astrErrors), string.Join("; ", astrErrors));

            // The host's part (EstimationView.LogitEstimationItemClicked).
            var license = new DemoLicense();
            var progress = new Progress();
            int iNumVariables = 0, iNumBuilt = 0;
            long lBuildSize = Build.EstimateBuildSize(p.DataInfo, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo, null, p.VariableInfo, model, license, new LogitProgressAdapter(progress), ref iNumVariables, ref iNumBuilt);
            Assert.True(lBuildSize > 0);
            Assert.Equal(NumRespondents, iNumBuilt);
            Assert.Equal(4, iNumVariables);   // ASC, Price_2, Price_3, Size_2

            LogitModelEstimation.Estimate(model, p, p.UtilityManager, license, lBuildSize, progress);
            Assert.Null(progress.Aborted);

            string strRun = p.UtilityManager.ArchiveList.Single();
            string[] astrLines;
            using (var archive = p.UtilityManager.OpenArchive(strRun))
                astrLines = archive.ExtractFile(p.UtilityManager.DefaultUtilitiesFile).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(4, astrLines[0].Split(',').Length);
            double[] adUtil = astrLines[1].Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();

            // Log-odds of buying: ln(16/4) at price 1, 0 at price 2, ln(4/16) at price 3; size has none.
            Assert.Equal(Math.Log(4), adUtil[0], 3);
            Assert.Equal(-Math.Log(4), adUtil[1], 3);
            Assert.Equal(-2 * Math.Log(4), adUtil[2], 3);
            Assert.Equal(0, adUtil[3], 3);
            Assert.Equal(2, p.UtilityManager.GetArchiveInfo(strRun).DependentVariable);
        }
    }
}
