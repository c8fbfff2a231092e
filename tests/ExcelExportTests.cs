using BRASATEC.Data.Conjoint;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;
using DocumentFormat.OpenXml.Packaging;
using X = DocumentFormat.OpenXml.Spreadsheet;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The study named by Study.Name, Choice with a logit run and Addon with an HB run, both from
    /// the estimation queue; the simulator workbook is made through the export dialog as a user
    /// makes it.
    /// </summary>
    public class ExcelExportTests : IDisposable
    {
        const int N = Study.Respondents;
        readonly string strFolder = Study.NewFolder();
        readonly ProjectView view;
        readonly IMBCProject p;
        readonly string strLogit, strHB;
        // The program reads Template.xlsm beside the running executable, here the test runner.
        readonly string strTemplate = Path.Combine(Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath), "Template.xlsm");
        readonly bool bTemplateCopied;

        public ExcelExportTests()
        {
            view = Study.Show(strFolder);
            p = view.Project;
            Study.Name(p.VariableInfo);
            p.ModelManager.GetModel(Study.Choice, p.VariableInfo, false).AddVariableSpec(Study.Price, AttributeCodingMethod.PartWorth, new[] { 1 });
            Assert.Equal("Finished", Study.Estimate(view, Study.Choice, EstimationType.Logit).Status);
            strLogit = p.UtilityManager.ArchiveList.Single();

            IModel addon = p.ModelManager.GetModel(Study.Addon, p.VariableInfo, false);
            addon.AddVariableSpec(Study.Size, AttributeCodingMethod.PartWorth, new[] { 1 });
            addon.HBSettings.BurnInIterations = 100;
            addon.HBSettings.SavedDraws = 20;
            addon.HBSettings.SkipDraws = 1;
            addon.HBSettings.RandomSeed = 7;
            Assert.Equal("Finished", Study.Estimate(view, Study.Addon, EstimationType.HB).Status);
            strHB = p.UtilityManager.ArchiveList.Single(s => s != strLogit);

            if (!File.Exists(strTemplate))
            {
                // The build puts the template beside the program, which the test output holds too.
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(ExcelExportTests).Assembly.Location), "Template.xlsm"), strTemplate);
                bTemplateCopied = true;
            }
        }

        public void Dispose()
        {
            if (bTemplateCopied)
                File.Delete(strTemplate);
            view.FindForm().Dispose();
            Directory.Delete(strFolder, true);
        }

        /// <summary>
        /// Runs the export from the workspace as the user does: in the dialog the most recent run
        /// per dependent variable, Gender as the segmentation and as the weight variable, then
        /// Create; the save dialog accepted as offered; "open it?" answered No. Returns the
        /// captions of the dialogs met.
        /// </summary>
        List<string> Export()
        {
            return Study.Answering(() => Study.Press(view, "Spreadsheet Simulator..."), f =>
            {
                if (f is ExcelExportForm)
                {
                    var grid = Study.Find<DataGridView>(f, "gridUtilSelection");
                    grid.ContextMenuStrip.Items["menuItemSelectMostRecent"].PerformClick();
                    Study.Find<DataGridView>(f, "gridVariables")[0, 0].Value = true;
                    Study.Find<ComboBox>(f, "cbVariable").SelectedIndex = 1;
                    return "Create...";
                }
                return f.Text == "Save As" ? "Save" : f.Text == "Export successful" ? "No" : null;
            });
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
                string[] astrLogit = Study.ReadRun(p.UtilityManager, strLogit, p.UtilityManager.DefaultUtilitiesFile);
                var utils3 = ReadSheet(wb, "DV3_Utilities");
                Assert.Equal(astrLogit[0].Split(','), new[] { "A1", "B1", "C1" }.Select(r => utils3[r]).ToArray());
                Assert.Equal(astrLogit[1].Split(',').Select(Number).ToArray(), new[] { "A2", "B2", "C2" }.Select(r => Number(utils3[r])).ToArray());
                Assert.Equal("=PartWorth(Codes!C1, 3, 2)", ReadSheet(wb, "DV3_Model")["C2"]);
                Assert.Equal("Share1_raw", ReadSheet(wb, "DV3_Shares")["A1"]);

                // HB: each respondent's point estimates in data-file order; shares weighted per
                // respondent from Segments_Weights.
                string[] astrPoints = Study.ReadRun(p.UtilityManager, strHB, "points.csv");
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
