/*
 * Drives the project workspace the way the main window does: the constructor opens a study in a
 * fresh folder, and Dispose closes the view and deletes that folder. The first test checks what a
 * newly created project reads from the study's files. It then follows a change through Close,
 * where queued dialog answers decide between keeping the project open and saving it, and back
 * through Open. The second test runs the counts report and reads frequencies out of its spread
 * sheet by row label. It then saves the report as an Excel workbook whose cells must read back the
 * same.
 */
using FarPoint.Excel;
using FarPoint.Win.Spread;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The workspace as the main window drives it, on the study's project.
    /// </summary>
    public class ProjectViewTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own study folder and
        /// project.
        /// </summary>
        readonly string strFolder = Study.NewFolder();
        readonly ProjectView view;
        /// <summary>
        /// Close takes its answers from Queue in order and records each prompt's caption in
        /// Captions, which keeps growing over repeated Close calls.
        /// </summary>
        readonly Study.Answers request = new Study.Answers();

        public ProjectViewTests()
        {
            view = Study.Show(strFolder);
        }

        public void Dispose()
        {
            // The view lives in a form, and disposing the form disposes its child controls,
            // including the view. This happens before the folder holding the project files is
            // deleted.
            view.FindForm().Dispose();
            // The recursive delete also removes the saved project and any report written beside
            // it.
            Directory.Delete(strFolder, true);
        }

        [Fact]
        public void CreateReadsTheFilesAndSavesBesideThemCloseAsksToSaveAChangeAndOpenGivesItBack()
        {
            IMBCProject p = view.Project;
            IVariableInfo vars = p.VariableInfo;
            Assert.Equal(new[] { "Price", "Size", "Choice", "Addon" }, vars.GetVariableLabels());
            // Category counts for variable indexes 0 to 3, in label order: Price has 3 categories
            // and the others have 2.
            Assert.Equal(new[] { 3, 2, 2, 2 }, Enumerable.Range(0, 4).Select(vars.GetVariableCategoryCount));
            Assert.All(Enumerable.Range(0, 4), v => Assert.Equal(VariableType.Independent, vars.GetVariableType(v)));
            Assert.Equal(new[] { "Task1", "Task2" }, Enumerable.Range(0, p.TaskListInfo.GetTaskCount()).Select(p.TaskListInfo.GetTaskLabel));
            Assert.Equal(new[] { "Gender", "Weight" }, p.DemographicData.DemographicLabels);
            Assert.Equal(Path.Combine(strFolder, "study.mbc"), view.ProjectFileName);
            Assert.True(File.Exists(view.ProjectFileName));
            // Creating a project writes its file at once, so a fresh project starts out not dirty.
            Assert.False(p.IsDirty);

            // Two edits through the variable info: Choice becomes the dependent variable and its
            // first category is renamed. Either edit marks the project dirty.
            vars.SetVariableType(Study.Choice, VariableType.Dependent);
            vars.SetVariableCategoryLabel(Study.Choice, 0, "None");
            Assert.True(p.IsDirty);

            // Cancel keeps the project open and unsaved.
            request.Queue.Enqueue(DialogResult.Cancel);
            // Cancel answers the save prompt, so Close returns Cancel and the same project object
            // stays loaded, still dirty.
            Assert.Equal(DialogResult.Cancel, view.Close(request));
            Assert.Same(p, view.Project);
            Assert.True(p.IsDirty);

            // Yes saves it: opened again, the change is there and the project is clean.
            string strProjectFile = view.ProjectFileName;
            request.Queue.Enqueue(DialogResult.Yes);
            // Yes saves and closes. Close then reports OK, drops the project and disables the
            // view.
            Assert.Equal(DialogResult.OK, view.Close(request));
            Assert.Null(view.Project);
            Assert.False(view.Enabled);
            // Two captions in total, one from the Cancel close and one from the Yes close.
            Assert.Equal(new[] { "Save Project", "Save Project" }, request.Captions);
            // Open needs the status strip from the hosting form, which is found by type among that
            // form's controls.
            Assert.True(view.Open(strProjectFile, Study.Find<BRASATEC.Forms.Controls.MultiStatusStrip>(view.FindForm()), request));
            vars = view.Project.VariableInfo;
            Assert.Equal(new[] { VariableType.Independent, VariableType.Independent, VariableType.Dependent, VariableType.Independent }, Enumerable.Range(0, 4).Select(vars.GetVariableType).ToArray());
            // Only the renamed category changed; the second category keeps its default label.
            Assert.Equal(new[] { "None", "Category 2" }, vars.GetVariableCategoryLabels(Study.Choice));
            // The project stores the path of the study's data file, which sits beside the project
            // file.
            Assert.Equal(Path.Combine(strFolder, "study.csv"), view.Project.DataInfo.GetDataFile());
            Assert.Equal(new[] { "Gender", "Weight" }, view.Project.DemographicData.DemographicLabels);
            Assert.False(view.Project.IsDirty);
        }

        [Fact]
        public void CountsShowTheOneWayFrequenciesAndSaveThemToAWorkbookThatReadsBackTheSame()
        {
            CountsView counts = Study.Find<CountsView>(view);
            // The assertions read the grid as soon as the click returns, so the counts must
            // already be filled in by then.
            Study.Item<ToolStripButton>(counts, "tsbtRunCounts").PerformClick();

            SheetView sheet = Study.Find<FpSpread>(counts).Sheets[0];
            Func<SheetView, int, int, string> cell = (s, r, c) => Convert.ToString(s.Cells[r, c].Value);
            // Finds the first row whose column 0 holds the label and returns that row's iCol cell.
            // First throws if no row has the label.
            Func<string, int, string> after = (strLabel, iCol) => cell(sheet, Enumerable.Range(0, sheet.RowCount).First(r => cell(sheet, r, 0) == strLabel), iCol);
            // 30 respondents with two tasks each give the 60 tasks checked next.
            Assert.Equal("30", after("Respondents Included", 1));
            Assert.Equal("60", after("Total Number of Choice Tasks", 1));

            // Each variable's table: a title row, a header row, then the categories' frequencies.
            Func<string, string[]> frequencies = strVar =>
            {
                int iTitle = Enumerable.Range(0, sheet.RowCount).Single(r => cell(sheet, r, 0) == "Summary Frequencies for " + strVar);
                // Rows start two below the title, skipping the header, and stop at the first row
                // whose first cell is empty. Column 2 holds the frequency as text.
                return Enumerable.Range(iTitle + 2, sheet.RowCount - iTitle - 2).TakeWhile(r => cell(sheet, r, 0) != string.Empty).Select(r => cell(sheet, r, 2)).ToArray();
            };
            // Price's 3 categories split the 60 tasks evenly, 20 each; the two-category variables
            // get 30 each.
            Assert.Equal(new[] { "20.00", "20.00", "20.00" }, frequencies("Price"));
            Assert.Equal(new[] { "30.00", "30.00" }, frequencies("Size"));
            Assert.Equal(new[] { "30.00", "30.00" }, frequencies("Choice"));

            // Save: the file offered in the project's folder; "open it?" answered No.
            Assert.Equal(new[] { "Save as", "Export successful" },
                Study.Answering(Study.Item<ToolStripButton>(counts, "tsbtSaveCounts").PerformClick, f => f.Text == "Export successful" ? "No" : "Save"));
            var book = new FpSpread();
            // The workbook is read from this fixed name in the project folder, where the save
            // dialog was answered with Save.
            book.OpenExcel(Path.Combine(strFolder, "One Way Frequencies Report.xlsx"), ExcelOpenFlags.ShowCalcProgress);
            SheetView read = book.Sheets.Cast<SheetView>().Single();
            // Compares every cell of the on-screen sheet with the cell read back, both as strings,
            // so number text such as "20.00" must survive the round trip.
            for (int r = 0; r < sheet.RowCount; r++)
                for (int c = 0; c < sheet.ColumnCount; c++)
                    Assert.Equal(cell(sheet, r, c), cell(read, r, c));
        }
    }
}
