using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Data.MBC;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms.Controls.MBC;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Project;
using BRASATEC.MBCWin;
using Xunit;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The data jobs as the project view joins them: the data file, the variables, the demographics
    /// file, and the respondent filter and weight.
    /// </summary>
    public class DataTests : IDisposable
    {
        readonly string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly ApplicationSettings settings = new ApplicationSettings { CurrentCulture = CultureInfo.InvariantCulture };

        public DataTests()
        {
            Directory.CreateDirectory(strFolder);
        }

        public void Dispose()
        {
            Directory.Delete(strFolder, true);
        }

        string Write(string strName, params string[] astrLines)
        {
            string strFile = Path.Combine(strFolder, strName);
            File.WriteAllLines(strFile, astrLines);
            return strFile;
        }

        /// <summary>Three respondents with two tasks each: Price 1..2, Choice 1..2.</summary>
        IMBCProject CreateProject(string strDemoFile = "")
        {
            string[] astrLines = { "Resp,Price,Choice", "1001,1,1", "1001,2,2", "1002,1,2", "1002,2,1", "1003,2,2", "1003,1,1" };
            string strDataFile = Write("study.csv", astrLines.Select(s => s.Replace(",", settings.CurrentCulture.TextInfo.ListSeparator)).ToArray());
            IMBCProject project = MBCProject.Create(strDataFile, strDemoFile, null, null, settings);
            ((MBCProject)project).Save();
            Assert.False(project.IsDirty);
            return project;
        }

        [Fact]
        public void ChangingTheDataFileReadsItAgainAndAFileWithAnErrorChangesNothing()
        {
            IMBCProject p = CreateProject();
            Assert.Equal(2, p.TaskListInfo.GetTaskCount());

            // DataFileView stores the new name; the project reads the file at once.
            p.DataInfo.SetDataFile(Write("more.csv", "Resp,Price,Choice", "1001,1,1", "1001,2,2", "1001,3,2", "1002,4,1", "1002,1,2", "1002,2,1"));
            Assert.Equal(3, p.TaskListInfo.GetTaskCount());
            Assert.True(p.TaskListInfo.GetIncludeTask(2));
            Assert.Equal(4, p.VariableInfo.GetVariableCategoryCount(0));
            Assert.True(p.IsDirty);

            var ex = Assert.Throws<Exception>(() => p.DataInfo.SetDataFile(Write("repeat.csv", "Resp,Price,Choice", "1001,1,1", "1002,1,2", "1001,2,1", "1001,1,2")));
            Assert.Contains("duplicate respondent", ex.Message);
            Assert.Equal(3, p.TaskListInfo.GetTaskCount());
            Assert.Equal(4, p.VariableInfo.GetVariableCategoryCount(0));
        }

        [Fact]
        public void TheVariablesViewReadsAValuesFileIntoTheVariableTable()
        {
            IMBCProject p = CreateProject();
            p.VariableInfo.SetVariableType(1, VariableType.Dependent);
            ((MBCProject)p).Save();

            var view = new VariablesView();
            view.Initialize(p.VariableInfo, settings);
            // Four columns give an independent variable's values; three give a dependent one's,
            // valued by category index.
            view.ReadValuesFile(Write("values.csv", "Var,Cat,Label,Value", "1,1,Low,1.5", "1,2,High,2.75", "2,1,None", "2,2,Buy"));

            Assert.Equal(new[] { "Low", "High" }, p.VariableInfo.GetVariableCategoryLabels(0).ToArray());
            Assert.Equal(new[] { 1.5, 2.75 }, p.VariableInfo.GetVariableCategoryValues(0).ToArray());
            Assert.Equal(new[] { "None", "Buy" }, p.VariableInfo.GetVariableCategoryLabels(1).ToArray());
            Assert.Equal(new[] { 0.0, 1.0 }, p.VariableInfo.GetVariableCategoryValues(1).ToArray());
            Assert.Equal(VariableType.Dependent, p.VariableInfo.GetVariableType(1));
            Assert.True(p.IsDirty);
        }

        [Fact]
        public void ADemographicsFileIsReadInTheSettingsCulture()
        {
            // ';' between fields and ',' for decimals; no header row, and IDs that are not numbers.
            settings.CurrentCulture = new CultureInfo("de-DE");
            IMBCProject p = CreateProject(Write("demo.csv", "A1;1;0,5", "B2;2;1,25"));

            Assert.Equal(new[] { "Variable1", "Variable2" }, p.DemographicData.DemographicLabels.ToArray());
            p.DemographicData.ReadDemographicFile(null);
            double[] adDemo;
            Assert.True(p.DemographicData.GetRespondent("A1", out adDemo));
            Assert.Equal(new[] { 1.0, 0.5 }, adDemo);
            Assert.Equal(new[] { CovariateType.Categorical, CovariateType.Continuous }, p.CovariateInfoProvider.Covariates.Select(c => c.Type).ToArray());

            p.DemographicData.SetDemographicFile(Write("repeat.csv", "Resp;Gender", "A1;1", "A1;2"));
            var ex = Assert.ThrowsAny<Exception>(() => p.DemographicData.ReadDemographicFile(null));
            Assert.Contains("duplicate respondent", ex.Message);
        }

        [Fact]
        public void TheRespondentFilterAndWeightChangeWhichRespondentsABuildTakes()
        {
            IMBCProject p = CreateProject(Write("demo.csv", "Resp,Gender,Wt", "1001,1,0.5", "1002,2,2", "1003,1,1.5"));
            p.VariableInfo.SetVariableType(1, VariableType.Dependent);
            IModel model = p.ModelManager.GetModel(1, p.VariableInfo, false);
            model.AddVariableSpec(0, AttributeCodingMethod.PartWorth, new[] { 1 });

            Func<string> build = () =>
            {
                var lstBuilt = new List<string>();
                using (Build b = Build.Open(p.DataInfo, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo, null, p.VariableInfo, model, null))
                    for (BuildRespondent r = b.GetNextRespondent(); r != null; r = b.GetNextRespondent())
                        if (r.Tasks != null && r.Tasks.Length > 0)
                            lstBuilt.Add(r.ID + ":" + r.Weight.ToString(CultureInfo.InvariantCulture));
                return string.Join(" ", lstBuilt);
            };
            Assert.Equal("1001:1 1002:1 1003:1", build());

            // The filter grid stores the demographic variable 1-based: Gender = 1.
            p.UseRespondentFilter = true;
            p.RespondentFilterInfo.AddRespondentFilter(1, RespondentFilterComparator.Equal, 1);
            Assert.Equal("1001:1 1003:1", build());

            // The weight list's item 0 is "none", item k is demographic variable k: Wt.
            var weights = new RespondentWeightView();
            weights.Initialize(p.DemographicData, p.RespondentWeightInfo);
            weights.SelectedIndex = 2;
            Assert.Equal("1001:0.5 1003:1.5", build());

            // Both are kept in the project file.
            ((MBCProject)p).Save();
            IMBCProject q = MBCProject.OpenProject(((MBCProject)p).GetProjectFileName(), null, null, settings);
            Assert.True(q.UseRespondentFilter);
            Assert.Equal(new[] { 1 }, q.RespondentFilterInfo.FilterVariables.ToArray());
            Assert.Equal(2, q.RespondentWeightInfo.GetRespondentWeightingVariable());

            // A respondent that the weight needs but the demographics file lacks stops the build.
            p.UseRespondentFilter = false;
            p.DemographicData.SetDemographicFile(Write("part.csv", "Resp,Gender,Wt", "1001,1,0.5", "1003,1,1.5"));
            var ex = Assert.ThrowsAny<Exception>(() => build());
            Assert.Contains("1002", ex.Message);
        }
    }
}
