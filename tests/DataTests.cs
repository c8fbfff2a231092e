using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Forms.Controls;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Models;
using BRASATEC.MBCWin;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The data jobs as the project view joins them: the data file, the variables, the demographics
    /// file, and the respondent filter and weight.
    /// </summary>
    public class DataTests : IDisposable
    {
        const string Header = "Resp,Price,Size,Choice,Addon";
        readonly string strFolder = Study.NewFolder();
        readonly ApplicationSettings settings = Study.Settings();

        public void Dispose()
        {
            Directory.Delete(strFolder, true);
        }

        string Write(string strName, params string[] astrLines)
        {
            return Study.Write(strFolder, strName, astrLines);
        }

        [Fact]
        public void ChangingTheDataFileReadsItAgainAndAFileWithAnErrorChangesNothing()
        {
            IMBCProject p = Study.Create(strFolder, settings);
            Assert.False(p.IsDirty);

            // DataFileView stores the new name; the project reads the file at once.
            p.DataInfo.SetDataFile(Write("more.csv", Header, "1001,1,1,1,1", "1001,2,2,2,1", "1001,3,1,2,2", "1002,4,2,1,1", "1002,1,1,2,2", "1002,2,2,1,1"));
            Assert.Equal(3, p.TaskListInfo.GetTaskCount());
            Assert.True(p.TaskListInfo.GetIncludeTask(2));
            Assert.Equal(4, p.VariableInfo.GetVariableCategoryCount(Study.Price));
            Assert.True(p.IsDirty);

            var ex = Assert.Throws<Exception>(() => p.DataInfo.SetDataFile(Write("repeat.csv", Header, "1001,1,1,1,1", "1002,1,1,2,1", "1001,2,2,1,1", "1001,1,1,2,1")));
            Assert.Contains("duplicate respondent", ex.Message);
            Assert.Equal(3, p.TaskListInfo.GetTaskCount());
            Assert.Equal(4, p.VariableInfo.GetVariableCategoryCount(Study.Price));
        }

        [Fact]
        public void TheVariablesViewReadsAValuesFileIntoTheVariableTable()
        {
            IMBCProject p = Study.Create(strFolder, settings);
            IVariableInfo vars = p.VariableInfo;
            vars.SetVariableType(Study.Choice, VariableType.Dependent);
            ((MBCProject)p).Save();

            var view = new VariablesView();
            view.Initialize(vars, settings);
            // Four columns give an independent variable's values; three give a dependent one's,
            // valued by category index.
            view.ReadValuesFile(Write("values.csv", "Var,Cat,Label,Value", "1,1,Low,1.5", "1,2,Mid,2", "1,3,High,2.75", "3,1,None", "3,2,Buy"));

            Assert.Equal(new[] { "Low", "Mid", "High" }, vars.GetVariableCategoryLabels(Study.Price));
            Assert.Equal(new[] { 1.5, 2, 2.75 }, vars.GetVariableCategoryValues(Study.Price));
            Assert.Equal(new[] { "None", "Buy" }, vars.GetVariableCategoryLabels(Study.Choice));
            Assert.Equal(new[] { 0.0, 1.0 }, vars.GetVariableCategoryValues(Study.Choice));
            Assert.Equal(VariableType.Dependent, vars.GetVariableType(Study.Choice));
            Assert.True(p.IsDirty);

            // In a window, the type cell opens on the variable's type and takes a type back by its text.
            using (var form = new Form { Controls = { view } })
            {
                form.Show();
                var grid = Study.Field<System.Windows.Forms.DataGridView>(view, "gridVariables");
                grid.CurrentCell = grid[1, Study.Choice];
                grid.BeginEdit(false);
                Assert.Equal("Dependent", grid.EditingControl.Text);
                grid.EditingControl.Text = "Independent (Categorical)";
                grid.EndEdit();
                Assert.Equal(VariableType.Independent, vars.GetVariableType(Study.Choice));
            }
        }

        [Fact]
        public void TheFilesAreReadInTheSettingsCulture()
        {
            // ';' between fields and ',' for decimals; a quoted label holds the separator. The
            // demographics file has no header row, and IDs that are not numbers.
            settings.CurrentCulture = new CultureInfo("de-DE");
            string strDataFile = Write("study.csv", "Resp;\"Price; EUR\";Choice", "1001;1;1", "1001;2;2", "1002;2;1", "1002;1;2");
            IMBCProject p = MBCProject.Create(strDataFile, Write("demo.csv", "A1;1;0,5", "B2;2;1,25"), null, null, settings);

            Assert.Equal(new[] { "Price; EUR", "Choice" }, p.VariableInfo.GetVariableLabels());
            Assert.Equal(new[] { "Variable1", "Variable2" }, p.DemographicData.DemographicLabels);
            p.DemographicData.ReadDemographicFile(null);
            double[] adDemo;
            Assert.True(p.DemographicData.GetRespondent("A1", out adDemo));
            Assert.Equal(new[] { 1.0, 0.5 }, adDemo);
            Assert.Equal(new[] { CovariateType.Categorical, CovariateType.Continuous }, p.CovariateInfoProvider.Covariates.Select(c => c.Type).ToArray());

            p.DemographicData.SetDemographicFile(Write("repeat.csv", "Resp;Gender", "A1;1", "A1;2"));
            Assert.Contains("duplicate respondent", Assert.ThrowsAny<Exception>(() => p.DemographicData.ReadDemographicFile(null)).Message);

            // Read with ',' between fields, the data file has a single column: the wrong culture.
            Assert.Contains("another region", Assert.ThrowsAny<Exception>(() => MBCProject.Create(strDataFile, string.Empty, null, null, Study.Settings())).Message);
        }

        [Fact]
        public void TheRespondentFilterAndWeightChangeWhichRespondentsABuildTakes()
        {
            IMBCProject p = Study.Create(strFolder, settings);
            p.VariableInfo.SetVariableType(Study.Choice, VariableType.Dependent);
            IModel model = p.ModelManager.GetModel(Study.Choice, p.VariableInfo, false);
            model.AddVariableSpec(Study.Price, AttributeCodingMethod.PartWorth, new[] { 1 });

            // The number of respondents built and their total weight.
            Func<string> build = () =>
            {
                var lstBuilt = new List<BuildRespondent>();
                using (Build b = Build.Open(p.DataInfo, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo, null, p.VariableInfo, model, null))
                    for (BuildRespondent r = b.GetNextRespondent(); r != null; r = b.GetNextRespondent())
                        if (r.Tasks != null && r.Tasks.Length > 0)
                            lstBuilt.Add(r);
                return lstBuilt.Count + " weigh " + lstBuilt.Sum(r => r.Weight);
            };
            Assert.Equal("30 weigh 30", build());

            // The filter grid stores the demographic variable 1-based: Gender = 1 (1001, 1003, ...).
            // A filter without a value is ignored, with a warning.
            p.UseRespondentFilter = true;
            p.RespondentFilterInfo.AddRespondentFilter(1, RespondentFilterComparator.Equal, 1);
            p.RespondentFilterInfo.AddRespondentFilter(2, RespondentFilterComparator.GreaterThan, double.NaN);
            Assert.Equal("15 weigh 15", build());
            Assert.Contains(((ISupportErrorQueries)p.RespondentFilterInfo).QueryErrors(null), e => e.Text.Contains("empty or invalid value"));

            // The weight list's item 0 is "none", item k is demographic variable k: Weight, which
            // is 1, 3, 2, 1, 3, 2, ... for 1001, 1003, ...
            var weights = new RespondentWeightView();
            weights.Initialize(p.DemographicData, p.RespondentWeightInfo);
            weights.SelectedIndex = 2;
            Assert.Equal("15 weigh 30", build());

            // Both are kept in the project file.
            ((MBCProject)p).Save();
            IMBCProject q = MBCProject.OpenProject(((MBCProject)p).GetProjectFileName(), null, null, settings);
            Assert.True(q.UseRespondentFilter);
            int iVariable = 0;
            var comparator = RespondentFilterComparator.NotEqual;
            double dValue = 0;
            q.RespondentFilterInfo.GetRespondentFilter(0, ref iVariable, ref comparator, ref dValue);
            Assert.Equal(Tuple.Create(1, RespondentFilterComparator.Equal, 1.0), Tuple.Create(iVariable, comparator, dValue));
            Assert.Equal(2, q.RespondentWeightInfo.GetRespondentWeightingVariable());

            // A respondent that the weight needs but the demographics file lacks stops the build.
            p.UseRespondentFilter = false;
            p.DemographicData.SetDemographicFile(Write("part.csv", "Resp,Gender,Weight", "1001,1,1", "1003,1,3"));
            Assert.Contains("1002", Assert.ThrowsAny<Exception>(() => build()).Message);
        }

        [Fact]
        public void AHeaderOnlyDataFileIsSummedUpAndAUnicodeDemographicsFileGivesItsLabels()
        {
            string strSummary = DataFile.BuildSummary(Write("header.csv", Header), settings.CurrentCulture);
            Assert.Contains("Number of variables: 0", strSummary);
            Assert.Contains("Number of respondents: 0", strSummary);

            string strDemo = Path.Combine(strFolder, "demo16.csv");
            File.WriteAllText(strDemo, "Resp,Age,Income\r\n1,30,5\r\n2,40,6\r\n", System.Text.Encoding.Unicode);
            Assert.Equal(new[] { "Age", "Income" }, BRASATEC.Data.IO.DemographicFile.GetVariableLabels(strDemo, CultureInfo.GetCultureInfo("en-US")));
        }
    }
}
