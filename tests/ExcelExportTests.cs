using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BRASATEC.Analysis.HB;
using BRASATEC.Application.Licensing;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.HB;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Project;
using BRASATEC.MBCWin;
using DocumentFormat.OpenXml.Packaging;
using Xunit;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace BRASATEC.Tests
{
    /// <summary>
    /// Price (10/20/30), Size, Choice (None/Buy) with a logit run, Addon (No/Yes) with an HB run,
    /// and Gender in the demographics file; the simulator workbook is made through the export
    /// dialog as a user makes it.
    /// </summary>
    public class ExcelExportTests : IDisposable
    {
        class License : ILicense
        {
            public int GetLimit(string strLimit) { return int.MaxValue; }
        }

        class Progress : ILogitProgress, IHBProgress
        {
            public void Abort(string strReason) { throw new Exception(strReason); }
            public void ShowProgress() { }
            public void AddMessage(string strText, double dProgress) { }
            public bool CheckForCancel() { return false; }
            public void SetFinalReport(bool bCompleted, string strReport) { }
            public void Start() { }
            public void SetGraphLegendText(string strLegend, string strHorzAxis, string strVertAxis) { }
            public void SetGraphXScale(int iXConvergence, int iTotalIters) { }
            public void SetGraphingSkipFactor(int iSkipFactor) { }
            public void SetStatusMessage(string strMsg, double dProgress) { }
            public void SetGraphStatistics(string strStats) { }
            public void SetVariableLabels(string[] astrLabels) { }
            public void SetGraphUtilities(int iIteration, double[] adGraphUtils, double[] adDisplayUtils) { }
            public void Finished(EstimationResult result) { }
        }

        const int N = 30;
        const int Price = 0, Size = 1, Choice = 2, Addon = 3;
        readonly string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly ApplicationSettings settings = new ApplicationSettings { CurrentCulture = CultureInfo.InvariantCulture };
        readonly License license = new License();
        readonly IMBCProject p;
        readonly string strLogit, strHB;
        // The program reads Template.xlsm beside the running executable, here the test runner.
        readonly string strTemplate = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Template.xlsm");
        readonly bool bTemplateCopied;

        public ExcelExportTests()
        {
            Directory.CreateDirectory(strFolder);
            int[] aiBuyers = { 16, 10, 4 };
            var sbData = new StringBuilder("Resp,Price,Size,Choice,Addon\n");
            var sbDemo = new StringBuilder("Resp,Gender\n");
            for (int r = 0; r < N; r++)
            {
                for (int t = 0; t < 2; t++)
                {
                    int k = 2 * r + t, iPrice = k % 3, j = k / 3;
                    sbData.AppendFormat("{0},{1},{2},{3},{4}\n", 1001 + r, iPrice + 1, j % 2 + 1, j < aiBuyers[iPrice] ? 2 : 1, (r + t) % 2 + 1);
                }
                sbDemo.AppendFormat("{0},{1}\n", 1001 + r, r % 2 + 1);
            }
            File.WriteAllText(Path.Combine(strFolder, "study.csv"), sbData.ToString());
            File.WriteAllText(Path.Combine(strFolder, "demo.csv"), sbDemo.ToString());
            p = MBCProject.Create(Path.Combine(strFolder, "study.csv"), Path.Combine(strFolder, "demo.csv"), null, null, settings);
            ((MBCProject)p).Save();

            IVariableInfo vars = p.VariableInfo;
            for (int c = 0; c < 3; c++) vars.SetVariableCategoryValue(Price, c, 10 * (c + 1));
            for (int c = 0; c < 2; c++) vars.SetVariableCategoryValue(Size, c, c + 1);
            foreach (int dv in new[] { Choice, Addon })
            {
                vars.SetVariableType(dv, VariableType.Dependent);
                vars.SetVariableCategoryOffstate(dv, 0, true);
            }
            vars.SetVariableCategoryLabel(Choice, 0, "None");
            vars.SetVariableCategoryLabel(Choice, 1, "Buy");
            vars.SetVariableCategoryLabel(Addon, 0, "No");
            vars.SetVariableCategoryLabel(Addon, 1, "Yes");

            var progress = new Progress();
            IModel choice = p.ModelManager.GetModel(Choice, vars, false);
            choice.AddVariableSpec(Price, AttributeCodingMethod.PartWorth, new[] { 1 });
            LogitModelEstimation.Estimate(choice, p, p.UtilityManager, license, BuildSize(choice, null, new LogitProgressAdapter(progress)), progress);
            strLogit = p.UtilityManager.ArchiveList.Single();

            IModel addon = p.ModelManager.GetModel(Addon, vars, false);
            addon.AddVariableSpec(Size, AttributeCodingMethod.PartWorth, new[] { 1 });
            addon.HBSettings.BurnInIterations = 100;
            addon.HBSettings.SavedDraws = 20;
            addon.HBSettings.SkipDraws = 1;
            addon.HBSettings.RandomSeed = 7;
            HBModelEstimation.Estimate(addon, p, p.UtilityManager, license, settings, new Dictionary<string, long> { { "build", BuildSize(addon, addon.HBSettings.AlphaMatrixInfo, new HBProgressAdapter(progress)) } }, progress);
            strHB = p.UtilityManager.ArchiveList.Single(s => s != strLogit);

            if (!File.Exists(strTemplate))
            {
                // The build puts the template beside the program, which the test output holds too.
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(ExcelExportTests).Assembly.Location), "Template.xlsm"), strTemplate);
                bTemplateCopied = true;
            }
        }

        long BuildSize(IModel m, IAlphaMatrixInfo alpha, BRASATEC.Application.IProgressMeter progress)
        {
            int iNumVariables = 0, iNumRespondents = 0;
            return BRASATEC.MBC.Build.Build.EstimateBuildSize(p.DataInfo, p.DemographicData, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo, alpha, p.VariableInfo, m, license, progress, ref iNumVariables, ref iNumRespondents);
        }

        public void Dispose()
        {
            if (bTemplateCopied)
                File.Delete(strTemplate);
            Directory.Delete(strFolder, true);
        }

        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        static T Find<T>(Control parent, string strName) where T : Control
        {
            return (T)parent.Controls.Find(strName, true).Single();
        }

        static Button ButtonIn(Form form, string strText)
        {
            return All(form).OfType<Button>().Single(b => b.Text.Replace("&", "") == strText);
        }

        /// <summary>
        /// Runs the export as the user does: in the dialog the most recent run per dependent
        /// variable, Gender as the segmentation and as the weight variable, then Create; the save
        /// dialog accepted as offered; "open it?" answered No. Returns the captions of the
        /// dialogs met, with the text of any other message box (closed).
        /// </summary>
        List<string> Export()
        {
            var dialogs = new List<string>();
            var handled = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (o, e) =>
            {
                foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !handled.Contains(f)).ToArray())
                {
                    handled.Add(f);
                    dialogs.Add(f.Text);
                    if (f is ExcelExportForm)
                    {
                        var grid = Find<DataGridView>(f, "gridUtilSelection");
                        grid.ContextMenuStrip.Items["menuItemSelectMostRecent"].PerformClick();
                        Find<DataGridView>(f, "gridVariables")[0, 0].Value = true;
                        Find<ComboBox>(f, "cbVariable").SelectedIndex = 1;
                        // Create runs the whole export; it starts after this tick.
                        f.BeginInvoke((Action)ButtonIn(f, "Create...").PerformClick);
                    }
                    else if (f.Text == "Save As")
                    {
                        ButtonIn(f, "Save").PerformClick();
                    }
                    else if (f.Text == "Export successful")
                    {
                        ButtonIn(f, "No").PerformClick();
                    }
                    else if (f.GetType().Name == "MessageBoxForm")
                    {
                        var text = f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                        dialogs[dialogs.Count - 1] += ": " + (text != null ? text.GetValue(f) : null);
                        f.Close();
                    }
                }
            };
            timer.Start();
            ExcelExporter.Export(null, strFolder, p.DataInfo, p.VariableInfo, p.UtilityManager, p.DemographicData, null, new LogitProgressAdapter(new Progress()));
            timer.Stop();
            return dialogs;
        }

        /// <summary>
        /// The cells of one sheet by reference: the value (shared strings resolved), or "=" and
        /// the formula.
        /// </summary>
        static Dictionary<string, string> ReadSheet(WorkbookPart wb, string strSheet)
        {
            string[] strings = wb.SharedStringTablePart.SharedStringTable.Elements<X.SharedStringItem>().Select(i => i.InnerText).ToArray();
            X.Sheet sheet = wb.Workbook.Sheets.Elements<X.Sheet>().Single(s => s.Name == strSheet);
            return ((WorksheetPart)wb.GetPartById(sheet.Id)).Worksheet.Descendants<X.Cell>().ToDictionary(c => c.CellReference.Value,
                c => c.CellFormula != null ? "=" + c.CellFormula.Text
                    : c.DataType != null && c.DataType.Value == X.CellValues.SharedString ? strings[int.Parse(c.CellValue.Text)] : c.CellValue.Text);
        }

        string[] ReadRun(string strRun, string strFile)
        {
            using (var archive = p.UtilityManager.OpenArchive(strRun))
                return archive.ExtractFile(strFile).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        }

        static double Number(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void TheExportWritesTheSimulatorWorkbookFromTheTemplateWithTheProjectsLabelsAndUtilities()
        {
            Assert.Equal(new[] { "Create Excel Simulator", "Save As", "Export successful" }, Export().ToArray());
            string strFile = Path.Combine(strFolder, "Simulator.xlsm");
            using (SpreadsheetDocument doc = SpreadsheetDocument.Open(strFile, false))
            {
                Assert.Equal(DocumentFormat.OpenXml.SpreadsheetDocumentType.MacroEnabledWorkbook, doc.DocumentType);
                WorkbookPart wb = doc.WorkbookPart;
                // The template's FrontPage first, Codes inserted after it, the rest in order.
                Assert.Equal(new[] { "FrontPage", "Codes", "Categories", "Demographics", "Segments_Weights", "DV3_Utilities", "DV3_Model", "DV3_Shares", "DV4_Utilities", "DV4_Model", "DV4_Shares" },
                    wb.Workbook.Sheets.Elements<X.Sheet>().Select(s => s.Name.Value).ToArray());

                // Categories: variable, category, label, value for Price then Size.
                var categories = ReadSheet(wb, "Categories");
                Assert.Equal(new[] { "1", "3", "Category 3", "30" }, new[] { "A3", "B3", "C3", "D3" }.Select(r => categories[r]).ToArray());
                Assert.Equal("2", categories["A4"]);

                // Codes B reads the option cell that FrontPage gives the variable (3 rows above the
                // options, 2 segmentation rows and a weighting row).
                var codes = ReadSheet(wb, "Codes");
                var front = ReadSheet(wb, "FrontPage");
                Assert.Equal(new[] { "Price", "=FrontPage!B8", "Size", "=FrontPage!B9" }, new[] { "A1", "B1", "A2", "B2" }.Select(r => codes[r]).ToArray());
                Assert.Equal(new[] { "Price", "10", "Size", "1" }, new[] { "A8", "B8", "A9", "B9" }.Select(r => front[r]).ToArray());
                Assert.Equal("=IF(OR(B1=\"N/A\", B1=\"NA\"),NotAvailable(),ToLevelCode_Range(B1, Categories!D1:D3))", codes["C1"]);
                Assert.Equal(new[] { "Weighting (enter 'on' or 'off'):", "Exponent (Scale Factor):" }, new[] { "A4", "A5" }.Select(r => front[r]).ToArray());
                Assert.Contains(front, c => c.Value == "Buy");
                Assert.Contains(front, c => c.Value == "Yes");

                // Gender as the weight and as the segmentation variable, per respondent; the
                // segment flag reads FrontPage's segmentation cells B2 and B3.
                var demos = ReadSheet(wb, "Demographics");
                Assert.Equal(new[] { "Respondent", "Gender", "Gender", "1002", "2", "2" }, new[] { "A1", "B1", "C1", "A3", "B3", "C3" }.Select(r => demos[r]).ToArray());
                var segwts = ReadSheet(wb, "Segments_Weights");
                Assert.Equal(new[] { "1030", "=Demographics!B31", "=IF(OR(FrontPage!B2=0, FrontPage!B3=0, FrontPage!B3=B31),1,0)*D31" }, new[] { "A31", "C31", "E31" }.Select(r => segwts[r]).ToArray());

                // Logit: the run's one row of utilities; the summary shares layout.
                string[] astrLogit = ReadRun(strLogit, p.UtilityManager.DefaultUtilitiesFile);
                var utils3 = ReadSheet(wb, "DV3_Utilities");
                Assert.Equal(astrLogit[0].Split(','), new[] { "A1", "B1", "C1" }.Select(r => utils3[r]).ToArray());
                Assert.Equal(astrLogit[1].Split(',').Select(Number).ToArray(), new[] { "A2", "B2", "C2" }.Select(r => Number(utils3[r])).ToArray());
                Assert.Equal("=PartWorth(Codes!C1, 3, 2)", ReadSheet(wb, "DV3_Model")["C2"]);
                Assert.Equal("Share1_raw", ReadSheet(wb, "DV3_Shares")["A1"]);

                // HB: each respondent's point estimates in data-file order; shares weighted per
                // respondent from Segments_Weights.
                string[] astrPoints = ReadRun(strHB, "points.csv");
                var utils4 = ReadSheet(wb, "DV4_Utilities");
                Assert.Equal(N + 1, astrPoints.Length);
                for (int r = 1; r <= N; r++)
                {
                    string[] astrRow = astrPoints[r].Split(',');
                    Assert.Equal((1000 + r).ToString(), utils4["A" + (r + 1)]);
                    Assert.Equal(astrRow.Skip(1).Select(Number).ToArray(), new[] { "B", "C", "D" }.Select(c => Number(utils4[c + (r + 1)])).ToArray());
                }
                Assert.Equal("=PartWorth(Codes!C2, 2, 1)", ReadSheet(wb, "DV4_Model")["B2"]);
                var shares4 = ReadSheet(wb, "DV4_Shares");
                Assert.Equal(new[] { "Respondent", "1030" }, new[] { "A1", "A31" }.Select(r => shares4[r]).ToArray());
                Assert.Equal("=IF(SUM(D31:E31)>0,D31*Segments_Weights!E31,\"\")", shares4["F31"]);
            }
        }
    }
}
