using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data.MBC;
using BRASATEC.Forms.Controls;
using BRASATEC.Forms.Controls.MBC;
using FarPoint.Win.Spread;
using Xunit;
using App = BRASATEC.Application.BRASATECApplication<BRASATEC.MBCWin.MBCAppInfo, BRASATEC.MBCWin.MBCv1License, BRASATEC.Application.Licensing.LicenseManagerSingleton, BRASATEC.MBCWin.IMBCSettings, BRASATEC.MBCWin.ApplicationSettings, BRASATEC.Forms.MBC.ApplicationForm>;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The workspace as the main window drives it, on ProjectTests' study (30 respondents x 2 tasks:
    /// Price 20/20/20 tasks, Size 30/30, Choice 30 none / 30 buy).
    /// </summary>
    public class ProjectViewTests : IDisposable
    {
        /// <summary>Answers every request with the next answer and keeps the captions.</summary>
        class Answerer : IInterfaceRequest
        {
            public Queue<DialogResult> Answers = new Queue<DialogResult>();
            public List<string> Captions = new List<string>();
            public DialogResult Request(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                Captions.Add(strCaption);
                return Answers.Dequeue();
            }
        }

        readonly ProjectTests study = new ProjectTests();
        readonly Form form = new Form();
        readonly ProjectView view = new ProjectView() { Dock = DockStyle.Fill };
        readonly MultiStatusStrip status = new MultiStatusStrip();
        readonly Answerer request = new Answerer();
        readonly string strProjectFile;

        /// <summary>
        /// Creates the study's project through the view, closes it and opens it again.
        /// </summary>
        public ProjectViewTests()
        {
            App.Load();
            form.Controls.Add(view);
            form.Controls.Add(status);
            form.Show();

            object[] args = { null };
            string strDataFile = (string)typeof(ProjectTests).GetMethod("WriteStudy", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(study, args);
            Assert.True(view.Create(strDataFile, (string)args[0], status, request));
            strProjectFile = view.ProjectFileName;
            Assert.Equal(Path.ChangeExtension(strDataFile, ".mbc"), strProjectFile);
            Assert.True(File.Exists(strProjectFile));
            Assert.False(view.Project.IsDirty);

            Assert.Equal(DialogResult.OK, view.Close(request));
            Assert.Null(view.Project);
            Assert.True(view.Open(strProjectFile, status, request));
            Assert.Empty(request.Captions);
        }

        public void Dispose()
        {
            form.Dispose();
            study.Dispose();
        }

        [Fact]
        public void OpeningLeavesTheProjectCleanAndCloseAsksToSaveAChange()
        {
            Assert.True(view.Enabled);
            Assert.False(view.Project.IsDirty);

            view.Project.VariableInfo.SetVariableType(2, VariableType.Dependent);
            Assert.True(view.Project.IsDirty);

            // Cancel keeps the project open and unsaved.
            request.Answers.Enqueue(DialogResult.Cancel);
            Assert.Equal(DialogResult.Cancel, view.Close(request));
            Assert.NotNull(view.Project);
            Assert.True(view.Project.IsDirty);

            // Yes saves it: reopened, the change is there and the project is clean.
            request.Answers.Enqueue(DialogResult.Yes);
            Assert.Equal(DialogResult.OK, view.Close(request));
            Assert.Null(view.Project);
            Assert.False(view.Enabled);
            Assert.Equal(new[] { "Save Project", "Save Project" }, request.Captions);
            Assert.True(view.Open(strProjectFile, status, request));
            Assert.Equal(VariableType.Dependent, view.Project.VariableInfo.GetVariableType(2));
            Assert.False(view.Project.IsDirty);
        }

        static object Field(object obj, string strName)
        {
            return obj.GetType().GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        [Fact]
        public void RunCountsWritesTheOneWayFrequenciesIntoTheCountsView()
        {
            CountsView counts = (CountsView)Field(view, "viewCounts");
            ((ToolStripButton)Field(counts, "tsbtRunCounts")).PerformClick();

            SheetView sheet = ((FpSpread)Field(Field(counts, "viewCountsReport"), "gridReport")).Sheets[0];
            Func<int, int, string> cell = (r, c) => Convert.ToString(sheet.Cells[r, c].Value);
            Func<string, int, string> after = (strLabel, iCol) => cell(Enumerable.Range(0, sheet.RowCount).First(r => cell(r, 0) == strLabel), iCol);
            Assert.Equal("30", after("Respondents Included", 1));
            Assert.Equal("60", after("Total Number of Choice Tasks", 1));

            // Each variable's table: a title row, a header row, then the categories' frequencies.
            Func<string, string[]> frequencies = strVar =>
            {
                int iTitle = Enumerable.Range(0, sheet.RowCount).Single(r => cell(r, 0) == "Summary Frequencies for " + strVar);
                return Enumerable.Range(iTitle + 2, sheet.RowCount - iTitle - 2).TakeWhile(r => cell(r, 0) != string.Empty).Select(r => cell(r, 2)).ToArray();
            };
            Assert.Equal(new[] { "20.00", "20.00", "20.00" }, frequencies("Price"));
            Assert.Equal(new[] { "30.00", "30.00" }, frequencies("Size"));
            Assert.Equal(new[] { "30.00", "30.00" }, frequencies("Choice"));
            Assert.True(counts.ShowSaveResultsMenu);
        }
    }
}
