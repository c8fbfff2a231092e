using System.Drawing;
using System.Text;
using BRASATEC.Analysis;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.Forms.Analysis;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms.Controls.Analysis;
using BRASATEC.Forms.MBC;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Scenarios made in the workspace's scenario view and simulated as it runs them, on the study
    /// named by Study.Name, with a logit run for Choice and HB-style runs written here.
    /// </summary>
    public class SimulationTests : IDisposable
    {
        /// <summary>Keeps what the simulator writes, row by row; Write() leaves a null cell.</summary>
        class Grid : IReportGrid
        {
            public List<List<object>> Rows = new List<List<object>> { new List<object>() };
            public int Precision { get { return 2; } }
            public void Clear() { }
            public void BeginWriting(bool bAddTab, string strTitle = "") { }
            public void AddTab(string strTitle = "") { }
            public void Write(object obj, StringAlignment a = StringAlignment.Near, FontStyle f = FontStyle.Regular, ReportGridCellStyles c = ReportGridCellStyles.None) { Rows.Last().Add(obj); }
            public void Write() { Rows.Last().Add(null); }
            public void LineFeed(int n = 1) { for (int i = 0; i < n; i++) Rows.Add(new List<object>()); }
            public void FinishedWriting() { }

            /// <summary>The number after the first cell strLabel in the iNth such row.</summary>
            public double Share(string strLabel, int iNth = 0)
            {
                return (double)Rows.Where(r => r.Count > 1 && Equals(r[0], strLabel)).ElementAt(iNth)[1];
            }
        }

        const int N = Study.Respondents, Price = Study.Price, Choice = Study.Choice, Addon = Study.Addon;
        readonly string strFolder = Study.NewFolder();
        readonly ProjectView view;
        readonly IMBCProject p;
        readonly string strLogitChoice, strHBChoice, strHBAddon;

        /// <summary>
        /// Logit on Choice from the estimation queue (buying falls from 16/20 to 10/20 to 4/20 tasks
        /// as the price rises, so the Buy share is 0.8, 0.5, 0.2). HB-style runs written here: Choice
        /// buys at price 10 with 0.8 for even respondents and 0.2 for odd ones; Addon is Yes with
        /// 0.9 for every third respondent and 0.1 for the rest (mean 11/30).
        /// </summary>
        public SimulationTests()
        {
            view = Study.Show(strFolder);
            p = view.Project;
            Study.Name(p.VariableInfo);
            IModel model = p.ModelManager.GetModel(Choice, p.VariableInfo, false);
            model.AddVariableSpec(Price, AttributeCodingMethod.PartWorth, new[] { 1 });
            model.AddVariableSpec(Study.Size, AttributeCodingMethod.PartWorth, new[] { 1 });
            Assert.Equal("Finished", Study.Estimate(view, Choice, EstimationType.Logit).Status);
            strLogitChoice = p.UtilityManager.ArchiveList.Single();

            double l4 = System.Math.Log(4), l9 = System.Math.Log(9);
            strHBChoice = WriteHBRun(model, r => r % 2 == 0 ? new[] { l4, -l4, -2 * l4, 0 } : new[] { -l4, 0, 0, 0 });
            strHBAddon = WriteHBRun(p.ModelManager.GetModel(Addon, p.VariableInfo, false), r => new[] { r % 3 == 0 ? l9 : -l9 });
        }

        public void Dispose()
        {
            view.FindForm().Dispose();
            Directory.Delete(strFolder, true);
        }

        /// <summary>
        /// Stores a run as HB estimation does: points.csv (respondent, RLH, utilities),
        /// utilities.csv (respondent, draw, RLH, utilities; two draws equal to the point here) and
        /// meanbeta.csv.
        /// </summary>
        string WriteHBRun(IModel model, Func<int, double[]> utilities)
        {
            Func<IEnumerable<double>, string> join = a => string.Join(",", a.Select(d => d.ToString(CultureInfo.InvariantCulture)));
            int iNumUtil = utilities(0).Length;
            string strHeader = string.Join(",", Enumerable.Range(1, iNumUtil).Select(i => "U" + i));
            var sbPoints = new StringBuilder("Respondent,RLH," + strHeader + "\n");
            var sbDraws = new StringBuilder("Respondent,Draw,RLH," + strHeader + "\n");
            double[] adMean = new double[iNumUtil];
            for (int r = 0; r < N; r++)
            {
                double[] u = utilities(r);
                sbPoints.AppendLine(string.Format("{0},0.5,{1}", 1001 + r, join(u)));
                for (int d = 1; d <= 2; d++) sbDraws.AppendLine(string.Format("{0},{1},0.5,{2}", 1001 + r, d, join(u)));
                for (int i = 0; i < iNumUtil; i++) adMean[i] += u[i] / N;
            }
            var info = new UtilityArchiveInfo { Generator = "HB", Project = "study", DependentVariable = model.DependentVariable, Created = DateTime.Now };
            string strLabel = p.UtilityManager.RequestUniqueArchiveLabel(p.VariableInfo.GetVariableLabel(model.DependentVariable) + " (HB)");
            IUtilityManager um = p.UtilityManager;
            using (var archive = um.CreateArchive(strLabel))
            {
                archive.AddFile(um.DefaultProjectIDFile, info.ToString(), Encoding.UTF8, s => true);
                archive.AddFile(um.DefaultSettingsFile, model.SerializeModel(), Encoding.UTF8, s => true);
                archive.AddFile("points.csv", sbPoints.ToString(), Encoding.UTF8, s => true);
                archive.AddFile(um.DefaultUtilitiesFile, sbDraws.ToString(), Encoding.UTF8, s => true);
                archive.AddFile("meanbeta.csv", strHeader + "\n" + join(adMean) + "\n", Encoding.UTF8, s => true);
                archive.Save();
            }
            return strLabel;
        }

        /// <summary>
        /// A new scenario as the scenario view makes it: the price typed into the menu grid (row 0)
        /// and a utility run chosen per dependent variable. Check() must pass before it runs.
        /// </summary>
        MBCScenario NewScenario(string strPrice, params string[] astrRuns)
        {
            Study.Press(view, "New");
            var grid = Study.Find<MBCScenarioSpecGrid>(view, "gridMenu");
            grid[0] = strPrice;
            grid[1] = "1";
            var sc = Study.Field<MBCScenario>(view, "oScenario");
            sc.Settings.SetUtilitySet(Choice, astrRuns[0]);
            if (astrRuns.Length > 1) sc.Settings.SetUtilitySet(Addon, astrRuns[1]);
            Assert.Empty(Study.Find<ScenarioView>(view).Check());
            return sc;
        }

        /// <summary>
        /// Simulates the scenario as the workspace's Run does, into a grid that keeps the numbers.
        /// </summary>
        Grid Run(MBCScenario sc)
        {
            var grid = new Grid();
            SimulatorFactory.Create(sc.Settings.Type, App.AppSettings.CurrentCulture).Simulate(App.LicenseInfo, sc, p.VariableInfo, p.NettedVariableManager,
                p.DataInfo, p.DemographicData, p.TaskListInfo, p.UtilityManager, grid, App.AppSettings, Study.Find<MultiStatusStrip>(view.FindForm()));
            return grid;
        }

        [Fact]
        public void ANewScenarioWithAnEmptyOptionIsReportedByCheck()
        {
            Study.Press(view, "New");
            var sc = Study.Field<MBCScenario>(view, "oScenario");
            Assert.Equal(p.VariableInfo.VariableCount, sc.Option.Variables.Length);
            string[] astrErrors = Study.Find<ScenarioView>(view).Check().Select(e => e.Text).ToArray();
            Assert.Contains(astrErrors, s => s.Contains("does not have a value specified"));
            Assert.Contains(astrErrors, s => s.Contains("No utility runs"));

            // The grid writes row 0 (Price) into variable 0, and row 1 (Size) into variable 1.
            Study.Find<MBCScenarioSpecGrid>(view, "gridMenu")[1] = "2";
            Assert.Equal("2", sc.Option.Variables[1].Value);
        }

        [Fact]
        public void ChoiceProbabilitySharesFollowTheUtilitiesAndANetAddsItsCategories()
        {
            // The net Buy + Yes, made in the net list.
            Study.ShowTab(view, "Nets");
            var nets = Study.Find<NettedVariableView>(view);
            Study.Click(Study.Find<Button>(nets, "btAdd"));
            var clb = Study.Find<CheckedListBox>(nets, "clbCategories");
            Assert.Equal(new[] { "Choice: None", "Choice: Buy", "Addon: No", "Addon: Yes" }, clb.Items.Cast<string>());
            clb.SetItemChecked(1, true);
            clb.SetItemChecked(3, true);
            NettedVariable net = p.NettedVariableManager.GetVariable("Net 1");
            Assert.Equal(new[] { Choice, Addon }, net.Categories.Select(c => c.Variable));
            Assert.Equal(new[] { 1, 1 }, net.Categories.Select(c => c.Category));

            foreach (bool bPoints in new[] { true, false })
            {
                // Logit run for Choice (aggregate), HB run for Addon (points, then draws).
                MBCScenario sc = NewScenario("10", strLogitChoice, strHBAddon);
                sc.Settings.UsePointEstimates = bPoints;
                Grid grid = Run(sc);
                double dBuy = grid.Share("Buy"), dYes = grid.Share("Yes");
                Assert.Equal(1.0, grid.Share("None") + dBuy, 9);
                Assert.Equal(1.0, grid.Share("No") + dYes, 9);
                Assert.InRange(dBuy, 0.78, 0.82);
                Assert.Equal(11.0 / 30, dYes, 9);
                Assert.Equal(dBuy + dYes, grid.Share("Net 1"), 9);
            }

            Assert.InRange(Run(NewScenario("30", strLogitChoice)).Share("Buy"), 0.18, 0.22);
            // HB points: half the respondents buy with 0.8, half with 0.2.
            Assert.Equal(0.5, Run(NewScenario("10", strHBChoice)).Share("Buy"), 9);

            // The workspace's Run shows the scenario shown in a report window.
            NewScenario("20", strLogitChoice);
            Assert.Empty(Study.Answering(() => Study.Press(view, "Run"), f => null));
            using (var form = System.Windows.Forms.Application.OpenForms.OfType<ReportGridForm>().Single())
            {
                Assert.Equal(1, form.Controls.OfType<ReportGrid>().Single().TabCount);
            }

            Study.Click(Study.Find<Button>(nets, "btRemove"));
            Assert.Empty(p.NettedVariableManager.VariableLabels);
        }

        [Fact]
        public void CombinatorialChoicesReportEachRespondentsFirstChoiceCombination()
        {
            foreach (int iDrawType in new[] { 2, 0 })   // point estimates, weighted draws
            {
                MBCScenario sc = NewScenario("10", strHBChoice, strHBAddon);
                Study.Find<RadioPanel>(view, "rdpCombinatorials").Checked = true;
                Study.Find<ComboBox>(view, "cbComboDrawType").SelectedIndex = iDrawType;
                Assert.Equal(SimulatorType.CombinatorialChoices, sc.Settings.Type);

                // Rows: "[Choice] x", probability; then "[Addon] y".
                Grid grid = Run(sc);
                var combos = grid.Rows.Select((r, i) => new { r, i })
                    .Where(x => x.r.Count == 2 && x.r[0] is string && ((string)x.r[0]).StartsWith("[Choice]") && x.r[1] is double)
                    .ToDictionary(x => x.r[0] + " " + grid.Rows[x.i + 1][0], x => (double)x.r[1]);
                Assert.Equal(4, combos.Count);
                Assert.Equal(1.0, combos.Values.Sum(), 9);
                // Even respondents buy; every third wants the add-on.
                Assert.Equal(5.0 / 30, combos["[Choice] Buy [Addon] Yes"], 9);
                Assert.Equal(10.0 / 30, combos["[Choice] Buy [Addon] No"], 9);
                Assert.Equal(5.0 / 30, combos["[Choice] None [Addon] Yes"], 9);
            }
        }

        [Fact]
        public void ASensitivityTableOverPriceMovesTheShareAsTheUtilitySays()
        {
            // Addon is offered at price 10 only, so its later menus cannot be simulated.
            p.VariableInfo.SetDependency(Addon, Price, new[] { 0 });

            MBCScenario sc = NewScenario("20", strLogitChoice, strHBAddon);
            Study.Find<CheckBox>(view, "ckSensitivity").Checked = true;
            Assert.Equal(SimulatorType.Sensitivity, sc.Settings.Type);

            // The table, made in the dialog ScenarioView opens: Buy on Price and Yes on Price.
            var form = new SensitivitySpecForm();
            form.Initialize(sc.Settings.SensitivityTables.Clone(), p.VariableInfo, p.NettedVariableManager, App.AppSettings);
            foreach (int iDV in new[] { 0, 1 })
            {
                Study.Find<ComboBox>(form, "cbDependent").SelectedIndex = iDV;
                Study.Find<CheckedListBox>(form, "clbCategories").SetItemChecked(1, true);
                Study.Find<ComboBox>(form, "cbIndependent").SelectedIndex = 0;
                Study.Click(Study.Find<Button>(form, "btAdd"));
            }
            Study.Click(Study.Find<Button>(form, "btOK"));
            Assert.Equal(DialogResult.OK, form.DialogResult);
            sc.Settings.SensitivityTables = form.Tables;
            Assert.Equal(new[] { "Table 1: Choice [Buy] on Price (No interpolation)", "Table 1: Addon [Yes] on Price (No interpolation)" },
                Study.Find<ListBox>(form, "lbItems").Items.Cast<string>().ToArray());

            // Rows per item: variable label (first row only), price, blanks for earlier items, shares.
            Grid grid = Run(sc);
            int iRow = grid.Rows.FindIndex(r => r.Count > 0 && Equals(r[0], "Table 1"));
            List<List<object>> rows = grid.Rows.Skip(iRow + 2).Take(6).ToList();
            Assert.Equal(new object[] { 10.0, 20.0, 30.0, 10.0, 20.0, 30.0 }, rows.Select(r => r[1]).ToArray());
            double[] adBuy = rows.Take(3).Select(r => (double)r[2]).ToArray();
            Assert.InRange(adBuy[0], 0.78, 0.82);
            Assert.InRange(adBuy[1], 0.48, 0.52);
            Assert.InRange(adBuy[2], 0.18, 0.22);
            Assert.Equal(11.0 / 30, (double)rows[3][3], 9);
            Assert.Equal(new object[] { "N/A", "N/A" }, rows.Skip(4).Select(r => r[3]).ToArray());

            // Rows labelled with labels: Price, made continuous (a run with its raw value coded),
            // at the value 3 shows that value.
            p.VariableInfo.SetVariableType(Price, VariableType.IndependentContinuous);
            sc = NewScenario("2", WriteHBRun(p.ModelManager.GetModel(Choice, p.VariableInfo, false), r => new[] { 0.0, 0.0, 0.0 }));
            Study.Find<CheckBox>(view, "ckSensitivity").Checked = true;
            form.Initialize(sc.Settings.SensitivityTables.Clone(), p.VariableInfo, p.NettedVariableManager, App.AppSettings);
            Study.Find<ComboBox>(form, "cbRowLabels").SelectedIndex = 1;
            Study.Find<ComboBox>(form, "cbDependent").SelectedIndex = 0;
            Study.Find<CheckedListBox>(form, "clbCategories").SetItemChecked(1, true);
            Study.Find<ComboBox>(form, "cbIndependent").SelectedIndex = 0;
            Study.Find<ComboBox>(form, "cbSteps").SelectedIndex = (int)SensitivityTableItem.InterpolationSteps.Custom;
            Study.Find<TextBox>(form, "txtCustomSteps").Text = "3";
            Study.Click(Study.Find<Button>(form, "btAdd"));
            Study.Click(Study.Find<Button>(form, "btOK"));
            sc.Settings.SensitivityTables = form.Tables;
            Assert.Equal(3.0, Run(sc).Rows.Last(r => r.Count > 1 && Equals(r[0], "Price"))[1]);
        }

        [Fact]
        public void ANetOfAConditionalDrawModelTakesItsJointShareInTheSimulatorAndTheSensitivityTables()
        {
            // Addon is asked only of buyers; a net of Addon: Yes alone.
            p.VariableInfo.SetDependency(Addon, Choice, new[] { 1 });
            Study.ShowTab(view, "Nets");
            var nets = Study.Find<NettedVariableView>(view);
            Study.Click(Study.Find<Button>(nets, "btAdd"));
            Study.Find<CheckedListBox>(nets, "clbCategories").SetItemChecked(3, true);

            MBCScenario sc = NewScenario("10", strHBChoice, strHBAddon);
            sc.Settings.UsePointEstimates = false;
            Grid grid = Run(sc);
            // Yes 0.9 or 0.1 times Buy 0.8 or 0.2: (5 * 0.72 + 5 * 0.18 + 10 * 0.08 + 10 * 0.02) / 30.
            Assert.Equal(5.5 / 30, grid.Share("Yes"), 9);
            Assert.Equal(grid.Share("Yes"), grid.Share("Net 1"), 9);

            // The sensitivity tables: Yes on Price, then Net 1 on Price.
            Study.Find<CheckBox>(view, "ckSensitivity").Checked = true;
            var form = new SensitivitySpecForm();
            form.Initialize(sc.Settings.SensitivityTables.Clone(), p.VariableInfo, p.NettedVariableManager, App.AppSettings);
            Study.Find<ComboBox>(form, "cbDependent").SelectedIndex = 1;
            Study.Find<CheckedListBox>(form, "clbCategories").SetItemChecked(1, true);
            Study.Find<ComboBox>(form, "cbIndependent").SelectedIndex = 0;
            Study.Click(Study.Find<Button>(form, "btAdd"));
            Study.Find<ComboBox>(form, "cbDependent").SelectedIndex = 2;
            Study.Find<ComboBox>(form, "cbIndependent").SelectedIndex = 0;
            Study.Click(Study.Find<Button>(form, "btAdd"));
            Study.Click(Study.Find<Button>(form, "btOK"));
            sc.Settings.SensitivityTables = form.Tables;

            grid = Run(sc);
            int iRow = grid.Rows.FindIndex(r => r.Count > 0 && Equals(r[0], "Table 1"));
            List<List<object>> rows = grid.Rows.Skip(iRow + 2).Take(6).ToList();
            // At price 10: (5 * 0.72 + 5 * 0.18 + 10 * 0.08 + 10 * 0.02) / 30.
            Assert.Equal(5.5 / 30, (double)rows[0][2], 9);
            for (int k = 0; k < 3; k++)
                Assert.Equal((double)rows[k][2], (double)rows[3 + k][3], 9);
        }
    }
}
