/*
 * Tests model specification on a new project per test. The constructor marks Choice as dependent,
 * gives Price's three categories the values 10, 20 and 30, and builds Choice's model through the
 * calls the model grid makes, so Size (part-worth) is spec 0 and Price (linear) is spec 1.
 * BuildAll runs Build over every respondent and keys each design matrix by respondent ID. The
 * other tests drive the real forms, views and grids, or ModelManager directly, and then read the
 * shared IModel. Dispose deletes the project folder.
 */
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms.MBC;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Models;
using BRASATEC.MBCWin;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Models specified through Model as the model-settings views change it, on the study's project
    /// with Choice dependent and Price valued 10/20/30.
    /// </summary>
    public class ModelTests : IDisposable
    {
        const int Price = Study.Price, Size = Study.Size, Choice = Study.Choice;
        readonly string strFolder = Study.NewFolder();
        /// <summary>
        /// Settings passed both to project creation and to the views and the export.
        /// </summary>
        readonly ApplicationSettings settings = Study.Settings();
        // No licence file: a Demo licence, whose limit (50) covers the 30 respondents.
        readonly MBCv1License license = new MBCv1License();
        readonly IMBCProject p;
        readonly IVariableInfo vars;
        /// <summary>
        /// Choice's model, which most tests change directly or through a form.
        /// </summary>
        readonly IModel model;

        /// <summary>A licence for two respondents.</summary>
        class TwoRespondents : BRASATEC.Application.Licensing.ILicense
        {
            /// <summary>
            /// Returns 2 for any limit asked, so the preview may show two respondents.
            /// </summary>
            public int GetLimit(string strLimit) { return 2; }
        }

        public ModelTests()
        {
            p = Study.Create(strFolder, settings);
            vars = p.VariableInfo;
            vars.SetVariableType(Choice, VariableType.Dependent);
            // c = 0, 1, 2 gives 10, 20, 30; linear coding later centres them as (value - 20) / 20,
            // so 30 gives 0.5 and 10 gives -0.5.
            for (int c = 0; c < 3; c++) vars.SetVariableCategoryValue(Price, c, 10 * (c + 1));

            // SubModelGrid: Initialize adds the first row; Price is picked (Linear by default) and
            // "buy" ticked; Add gives a row for Size, coded part-worth; Up moves it first.
            model = p.ModelManager.GetModel(Choice, vars, false);
            // Each row is added empty and then given its variable and categories; Price keeps the
            // default coding and is set to predict category 1 only.
            model.AddVariableSpec(1);
            model.SetVariableSpecVariable(0, Price);
            model.SetVariableSpecCategories(0, new[] { 1 });
            model.AddVariableSpec(1);
            model.SetVariableSpecVariable(1, Size);
            model.SetVariableSpecCoding(1, AttributeCodingMethod.PartWorth);
            model.SetVariableSpecCategories(1, new[] { 1 });
            // Puts the Size row, added second, at index 0.
            model.SwapVariableSpec(1, 0);
        }

        public void Dispose()
        {
            Directory.Delete(strFolder, true);
        }

        Dictionary<string, double[,]> BuildAll()
        {
            var dic = new Dictionary<string, double[,]>();
            // Both null arguments stay null; the design matrix depends only on the project's data,
            // the variables and the model.
            using (Build build = Build.Open(p.DataInfo, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo, null, vars, model, null))
            {
                // GetNextRespondent fills strID and aadX through ref until it returns NoneLeft; a
                // repeated ID would overwrite the earlier entry.
                string strID = null;
                double[,] aadX = null;
                while (build.GetNextRespondent(ref strID, ref aadX) != BuildRespondentResponse.NoneLeft) dic[strID] = aadX;
            }
            return dic;
        }

        /// <summary>AddConstraintForm: pick a variable spec and a first option, then Add.</summary>
        static void AddConstraint(AddConstraintForm form, int iSpec, int iOption)
        {
            Study.Find<ListBox>(form, "lbVariable").SelectedIndex = iSpec;
            Study.Find<ListBox>(form, "lbFirstOption").SelectedIndex = iOption;
            Study.Click(Study.Find<Button>(form, "btAdd"));
        }

        [Fact]
        public void EachCodingIsBuiltIntoItsColumnsAndExported()
        {
            // ASC, Size part-worth (Size 2), Price linear ((value - 20) / 20); only "buy" rows coded.
            Assert.Equal(new[] { "ASC (Category 2)", "Size_2 [Part Worth]", "Price [Linear]" }, Build.CreateVariableLabelList(vars, model));
            // Respondent 1002 has two tasks of two concepts, with columns ASC, Size_2, Price and
            // response. The buy rows read {1, 0, 0.5, 1} (Size 1, Price 30, (30 - 20) / 20) and
            // {1, 1, -0.5, 1} (Size 2, Price 10); the none rows are all zero.
            Assert.Equal(new double[,] { { 0, 0, 0, 0 }, { 1, 0, 0.5, 1 }, { 0, 0, 0, 0 }, { 1, 1, -0.5, 1 } }, BuildAll()["1002"]);

            // The variables view makes Price continuous, which the model recodes as user-specified
            // (the raw value); the grid's menu excludes Size.
            vars.SetVariableType(Price, VariableType.IndependentContinuous);
            // Index 1 is Price, after the constructor's swap.
            Assert.Equal(AttributeCodingMethod.UserSpecified, model.GetVariableSpecCoding(1));
            model.SetVariableSpecCoding(0, AttributeCodingMethod.Excluded);
            // With Size excluded its column is gone, and Price now carries the data's code (3,
            // then 1) rather than 0.5 and -0.5.
            Assert.Equal(new double[,] { { 0, 0, 0 }, { 1, 3, 1 }, { 0, 0, 0 }, { 1, 1, 1 } }, BuildAll()["1002"]);

            string strFile = Path.Combine(strFolder, "build.csv");
            Assert.True(BuildExport.Export(strFile, p.DataInfo, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo, vars, model, license, settings, null));
            string[] astrLines = File.ReadAllLines(strFile);
            Assert.Equal("Respondent,Task,Concept,ASC (Category 2),Price [User-specified],Response", astrLines[0]);
            // One header line, then 30 respondents × 2 tasks × 2 concepts.
            Assert.Equal(1 + 30 * 2 * 2, astrLines.Length);
            // The export writes every concept row, none rows included, each prefixed by
            // respondent, task and concept.
            Assert.Equal(new[] { "1002,1,1,0,0,0", "1002,1,2,1,3,1", "1002,2,1,0,0,0", "1002,2,2,1,1,1" }, astrLines.Where(s => s.StartsWith("1002,")));
        }

        [Fact]
        public void ConstraintsKeepThroughModelChangesUntilTheirSpecChangesCoding()
        {
            var view = new ModelSettingsView();
            view.Initialize(model, vars, p.CovariateInfoProvider, settings);
            // Constraints are switched on in the view before the form adds any.
            Study.Find<CheckBoxPanel>(view, "ckpUseConstraints").Checked = true;
            var form = new AddConstraintForm();
            form.Initialize(model.ConstraintInfo, model, vars);
            AddConstraint(form, 0, 0);   // Size [Part Worth]: best-to-worst, Size 1 > Size 2
            AddConstraint(form, 1, 0);   // Price [Linear]: greater than zero

            // After the swap Price is spec 0 and Size spec 1; giving Price both categories changes
            // its columns, but both constraints stay.
            model.SwapVariableSpec(0, 1);
            model.SetVariableSpecCategories(0, new[] { 0, 1 });
            Assert.Equal(2, model.ConstraintInfo.ConstraintCount);
            // Columns: ASC 0, Price 1, Size_2 2. Size 1 has no column: its block width, negated.
            Assert.Equal(new[] { new[] { -1, 2 }, new[] { 1, int.MaxValue } }, Build.CreateConstraintList(vars, model, model.ConstraintInfo));

            // Recoding Size as linear drops its part-worth constraint and leaves only Price's
            // greater-than-zero one.
            model.SetVariableSpecCoding(1, AttributeCodingMethod.Linear);
            Assert.Equal(1, model.ConstraintInfo.ConstraintCount);
            Assert.IsType<LinearZeroConstraint>(model.ConstraintInfo.GetConstraint(0));
        }

        [Fact]
        public void ViewEditsMakeTheProjectDirtyAndApplyToAllCopiesSettings()
        {
            vars.SetVariableType(Size, VariableType.Dependent);
            // Saving here makes the dirty flag below reflect only the view's edits.
            Assert.Equal(1, model.NumVariableSpecs);   // its spec leaves Choice's model
            ((MBCProject)p).Save();
            var view = new ModelSettingsView();
            // With InitializingUI set, the view's Initialize writes into the model without marking
            // the project dirty.
            p.InitializingUI = true;
            view.Initialize(model, vars, p.CovariateInfoProvider, settings);
            p.InitializingUI = false;
            Assert.False(p.IsDirty);

            Study.Find<CheckBoxPanel>(view, "ckpIncludeASC").Checked = false;
            Assert.False(model.IncludeAlternativeSpecificConstant);
            Assert.True(p.IsDirty);

            Study.Find<NumberSetting>(view, "numMaxIterations").Value = 50;
            Study.Find<NumberSetting>(view, "numBurnInIterations").Value = 1000;
            // ApplyLogit copies only the logit settings to the other model: its max iterations
            // become 50, while HB burn-in keeps its value (20000) until ApplyHB copies 1000.
            p.ModelManager.ApplyLogit(Choice, vars);
            IModel other = p.ModelManager.GetModel(Size, vars, false);
            Assert.Equal(50, other.LogitSettings.MaxIterations);
            Assert.Equal(20000, other.HBSettings.BurnInIterations);
            p.ModelManager.ApplyHB(Choice, vars);
            Assert.Equal(1000, other.HBSettings.BurnInIterations);

            // Restoring the defaults on the other model leaves the first model's settings alone.
            view.Initialize(other, vars, p.CovariateInfoProvider, settings);
            // After Initialize with the other model, the view edits that model; its defaults
            // restore max iterations to 100, and the first model keeps 50.
            Study.Find<LogitSettingsView>(view, "viewLogitSettings").RestoreDefaultSettings(false);
            Assert.Equal(100, other.LogitSettings.MaxIterations);
            Assert.Equal(50, model.LogitSettings.MaxIterations);
        }

        [Fact]
        public void MissingCategoriesAndCircularConstraintsAreReported()
        {
            string[] astrErrors = null;
            // The constructor's model passes; astrErrors is filled through ref on each call.
            Assert.True(p.ModelManager.IsModelValid(Choice, vars, ref astrErrors));

            // A row with Price picked but no category ticked; excluded, it needs none.
            model.AddVariableSpec(1);
            model.SetVariableSpecVariable(2, Price);
            // Spec 2 has a variable but no categories.
            Assert.False(p.ModelManager.IsModelValid(Choice, vars, ref astrErrors));
            Assert.Contains("no predicting categories", astrErrors.Single());
            model.SetVariableSpecCoding(2, AttributeCodingMethod.Excluded);
            Assert.True(p.ModelManager.IsModelValid(Choice, vars, ref astrErrors));

            // Size 1 > Size 2 and Size 2 > Size 1.
            model.ConstraintInfo.Enabled = true;
            // Both constraints are on spec 0 (Size) and contradict each other, which validation
            // reports as circular.
            model.ConstraintInfo.AddConstraint(new PartWorthConstraint { Variable = model.GetVariableSpecID(0), Category1 = 0, Category2 = 1 });
            model.ConstraintInfo.AddConstraint(new PartWorthConstraint { Variable = model.GetVariableSpecID(0), Category1 = 1, Category2 = 0 });
            Assert.False(p.ModelManager.IsModelValid(Choice, vars, ref astrErrors));
            Assert.Contains("circular constraint logic", astrErrors.Single());
        }

        [Fact]
        public void ImportedSpecificationsReplaceTheModelsTheyName()
        {
            string strFile = Path.Combine(strFolder, "models.csv");
            // Choice (3): Size (2) part-worth (0) predicting buy; Price (1) linear (1) predicting both.
            File.WriteAllText(strFile, "DV,IV,Coding,None,Buy\n3,2,0,0,1\n3,1,1,1,1\n");
            // The file's first line is a header; its rows replace Choice's model, read back
            // through the same IModel object.
            p.ModelManager.ImportModels(ModelSpecificationFile.OpenFile(strFile, CultureInfo.InvariantCulture), vars);
            Assert.Equal(2, model.NumVariableSpecs);
            Assert.Equal(new[] { Size, Price }, new[] { model.GetVariableSpecVariable(0), model.GetVariableSpecVariable(1) });
            Assert.Equal(new[] { AttributeCodingMethod.PartWorth, AttributeCodingMethod.Linear }, new[] { model.GetVariableSpecCoding(0), model.GetVariableSpecCoding(1) });
            Assert.Equal(new[] { new[] { 1 }, new[] { 0, 1 } }, new[] { model.GetVariableSpecCategories(0), model.GetVariableSpecCategories(1) });

            // Choice itself as a predictor: nothing changes.
            File.WriteAllText(strFile, "3,2,1,1\n3,3,0,1\n");
            // This file has no header and names Choice as its own predictor; ImportModels throws,
            // and the earlier import stays, as the next line checks.
            Assert.Throws<Exception>(() => p.ModelManager.ImportModels(ModelSpecificationFile.OpenFile(strFile, CultureInfo.InvariantCulture), vars));
            Assert.Equal(AttributeCodingMethod.PartWorth, model.GetVariableSpecCoding(0));
        }

        [Fact]
        public void ThePreviewSkipsFilteredRespondentsAndPagesForwardUpToTheLicensedCount()
        {
            // Gender 2: respondents 1002, 1004, ...
            p.RespondentFilterInfo.AddRespondentFilter(1, RespondentFilterComparator.Equal, 2);
            // The filter applies only once enabled; respondents without Gender 2 are skipped in
            // the preview.
            p.RespondentFilterInfo.Enabled = true;
            var form = new BuildPreviewForm();
            // The TwoRespondents licence caps the preview at two respondents.
            Assert.True(form.Initialize(new TwoRespondents(), model, p.DataInfo, vars, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo));
            ToolStripLabel label = Study.Item<ToolStripLabel>(form, "tslRespondent");
            Assert.Equal("Respondent: 1002", label.Text);
            FarPoint.Win.Spread.SheetView sheet = Study.Find<FarPoint.Win.Spread.FpSpread>(form).Sheets[0];
            // 2 tasks × 2 concepts; cell (3, 2) is Price's linear code for the Size 2, Price 10
            // buy row.
            Assert.Equal(4, sheet.RowCount);
            Assert.Equal(-0.5, sheet.Cells[3, 2].Value);

            Study.Item<ToolStripButton>(form, "tsbtNext").PerformClick();
            Assert.Equal("Respondent: 1004", label.Text);

            // The third is past the licence: refused, and the second stays shown.
            Assert.Equal(new[] { "Build Preview" }, Study.Answering(Study.Item<ToolStripButton>(form, "tsbtNext").PerformClick, f => null));
            // The refusal is a message box captioned "Build Preview", answered by returning null;
            // the label still shows the second respondent.
            Assert.Equal("Respondent: 1004", label.Text);
        }

        [Fact]
        public void UpAndDownMoveTheClickedRowOnePlaceAClick()
        {
            // Addon becomes spec 2, predicting category 1.
            model.AddVariableSpec(Study.Addon, AttributeCodingMethod.PartWorth, new[] { 1 });
            var grid = new SubModelGrid();
            grid.Initialize(model, vars, settings);
            // A click on the Addon row's first cell.
            Study.Find<FarPoint.Win.Spread.FpSpread>(grid).Sheets[0].SetActiveCell(2, 0, true);

            // Reads the variable of each of the three specs in their current order.
            Func<int[]> order = () => Enumerable.Range(0, 3).Select(model.GetVariableSpecVariable).ToArray();
            // Each click moves the active row one place: two clicks take Addon from index 2 to 0,
            // and two Downs return it to 2.
            Study.Item<ToolStripButton>(grid, "tsbtUp").PerformClick();
            Study.Item<ToolStripButton>(grid, "tsbtUp").PerformClick();
            Assert.Equal(new[] { Study.Addon, Size, Price }, order());
            Study.Item<ToolStripButton>(grid, "tsbtDown").PerformClick();
            Study.Item<ToolStripButton>(grid, "tsbtDown").PerformClick();
            Assert.Equal(new[] { Size, Price, Study.Addon }, order());
        }

        [Fact]
        public void AGroupRowTicksItsCategorysColumnAndMovesAsOneSpec()
        {
            // Size predicts Buy (1), Addon None (0); grouped, they follow Price as spec 1, rows 1 and 2.
            model.AddVariableSpec(Study.Addon, AttributeCodingMethod.PartWorth, new[] { 0 });
            model.CollapseVariables(vars, "Extras", 0, 2);
            // Marking Choice's category 0 (None) as off-state leaves Buy as the grid's only
            // category column.
            vars.SetVariableCategoryOffstate(Choice, 0, true);
            var grid = new SubModelGrid();
            grid.Initialize(model, vars, settings);
            FarPoint.Win.Spread.SheetView sheet = Study.Find<FarPoint.Win.Spread.FpSpread>(grid).Sheets[0];

            // The one category column left is Buy: ticked on Size's row, not on Addon's.
            Assert.Equal(true, sheet.Cells[1, 3].Value);
            Assert.NotEqual(true, sheet.Cells[2, 3].Value);

            // Up selects both of the group's rows; Down then moves the group back one place.
            sheet.SetActiveCell(1, 0, true);
            // Up on a group row moves the whole group to spec 0; Down then returns it to spec 1,
            // with Price back at spec 0.
            Study.Item<ToolStripButton>(grid, "tsbtUp").PerformClick();
            Assert.True(model.IsGroup(0));
            Study.Item<ToolStripButton>(grid, "tsbtDown").PerformClick();
            Assert.True(model.IsGroup(1));
            Assert.Equal(Price, model.GetVariableSpecVariable(0));
        }
    }
}
