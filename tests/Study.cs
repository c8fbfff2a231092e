// What every test file uses.
global using System;
global using System.Collections.Generic;
global using System.Globalization;
global using System.IO;
global using System.Linq;
global using System.Windows.Forms;
global using BRASATEC.Data.MBC;
global using BRASATEC.Forms.Controls.MBC;
global using BRASATEC.MBC.Project;
global using Xunit;
global using App = BRASATEC.Application.BRASATECApplication<BRASATEC.MBCWin.MBCAppInfo, BRASATEC.MBCWin.MBCv1License, BRASATEC.Application.Licensing.LicenseManagerSingleton, BRASATEC.MBCWin.IMBCSettings, BRASATEC.MBCWin.ApplicationSettings, BRASATEC.Forms.MBC.ApplicationForm>;

using System.Diagnostics;
using System.Reflection;
using System.Threading;
using BRASATEC.Application;
using BRASATEC.Forms.Controls;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBCWin;

namespace BRASATEC.Tests
{
    /// <summary>
    /// The study the tests run on, and the user's steps that several tests take.
    /// study.csv: 30 respondents x 2 tasks, one row per task: Resp, Price (1..3), Size (1..2),
    /// Choice (1 none, 2 buy), Addon (1 no, 2 yes). Buying falls with the price from 16/20 to 10/20
    /// to 4/20 tasks; Size is balanced within each price, so it has no effect. Respondent 1002 buys
    /// in both tasks: at Price 3, Size 1, then at Price 1, Size 2.
    /// demo.csv: Resp, Gender (1 for 1001, 1003, ...; 2 for the others), Weight (1, 2, 3, 1, ...).
    /// </summary>
    internal static class Study
    {
        public const int Respondents = 30;
        public const int Price = 0, Size = 1, Choice = 2, Addon = 3;

        /// <summary>
        /// Answers each request with the next queued answer, and keeps the captions.
        /// </summary>
        public class Answers : IInterfaceRequest
        {
            public Queue<DialogResult> Queue = new Queue<DialogResult>();
            public List<string> Captions = new List<string>();

            public DialogResult Request(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
            {
                Captions.Add(strCaption);
                return Queue.Dequeue();
            }
        }

        public static string NewFolder()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        public static string Write(string strFolder, string strName, params string[] astrLines)
        {
            string strFile = Path.Combine(strFolder, strName);
            File.WriteAllLines(strFile, astrLines);
            return strFile;
        }

        /// <summary>
        /// Writes study.csv and demo.csv with the culture's list separator; returns study.csv.
        /// </summary>
        public static string WriteData(string strFolder, CultureInfo culture, out string strDemoFile)
        {
            int[] aiBuyers = { 16, 10, 4 };
            var lstData = new List<string> { "Resp,Price,Size,Choice,Addon" };
            var lstDemo = new List<string> { "Resp,Gender,Weight" };
            for (int r = 0; r < Respondents; r++)
            {
                for (int t = 0; t < 2; t++)
                {
                    int k = 2 * r + t, iPrice = k % 3, j = k / 3;
                    lstData.Add(string.Join(",", 1001 + r, iPrice + 1, j % 2 + 1, j < aiBuyers[iPrice] ? 2 : 1, (r + t) % 2 + 1));
                }
                lstDemo.Add(string.Join(",", 1001 + r, r % 2 + 1, r % 3 + 1));
            }
            Func<List<string>, string[]> inCulture = lst => lst.Select(s => s.Replace(",", culture.TextInfo.ListSeparator)).ToArray();
            strDemoFile = Write(strFolder, "demo.csv", inCulture(lstDemo));
            return Write(strFolder, "study.csv", inCulture(lstData));
        }

        /// <summary>
        /// The program's settings, with the invariant CSV culture (',' between fields).
        /// </summary>
        public static ApplicationSettings Settings()
        {
            return new ApplicationSettings { CurrentCulture = CultureInfo.InvariantCulture };
        }

        /// <summary>
        /// The study's project, created and saved beside the data file in the settings' culture.
        /// </summary>
        public static IMBCProject Create(string strFolder, ApplicationSettings settings)
        {
            string strDemoFile;
            IMBCProject p = MBCProject.Create(WriteData(strFolder, settings.CurrentCulture, out strDemoFile), strDemoFile, null, null, settings);
            ((MBCProject)p).Save();
            return p;
        }

        /// <summary>
        /// Starts as the program does (settings and licence loaded: with no licence file, a
        /// demonstration, whose 50 respondents cover the study), with the CSV culture given (else the
        /// invariant one), and creates the study's project in the workspace of a shown window, as
        /// File > Open's new project does. Disposing the window closes it.
        /// </summary>
        public static ProjectView Show(string strFolder, CultureInfo culture = null)
        {
            App.Load();
            App.AppSettings.CurrentCulture = culture ?? CultureInfo.InvariantCulture;
            var form = new Form();
            var view = new ProjectView { Dock = DockStyle.Fill };
            var status = new MultiStatusStrip();
            form.Controls.Add(view);
            form.Controls.Add(status);
            form.Show();
            string strDemoFile;
            Assert.True(view.Create(WriteData(strFolder, App.AppSettings.CurrentCulture, out strDemoFile), strDemoFile, status, new Answers()));
            return view;
        }

        /// <summary>
        /// Price valued 10/20/30 and Size 1/2; Choice (None/Buy) and Addon (No/Yes) dependent,
        /// with their first category as the off state.
        /// </summary>
        public static void Name(IVariableInfo vars)
        {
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
        }

        /// <summary>
        /// Selects the workspace's tab, as a user does before using its view.
        /// </summary>
        public static void ShowTab(ProjectView view, string strText)
        {
            TabControl tabs = view.Controls.OfType<TabControl>().Single();
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(t => t.Text == strText);
        }

        /// <summary>
        /// Runs the dependent variable's model from the workspace's estimation queue and waits
        /// until the run ends.
        /// </summary>
        public static EstimationRun Estimate(ProjectView view, int iVariable, EstimationType type)
        {
            var queue = Find<EstimationQueue>(view, "viewEstimationQueue");
            int idx = Enumerable.Range(0, queue.Items.Count).Single(i => queue.GetReport(i).Type == type && ((EstimationRun)queue.GetReport(i)).Variable == iVariable);
            queue.Estimate(idx);
            WaitUntil(() => queue.NumEstimatingRuns == 0);
            return (EstimationRun)queue.GetReport(idx);
        }

        /// <summary>
        /// Waits, handling the window messages that runs post, until done() or three minutes.
        /// </summary>
        public static void WaitUntil(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.Elapsed < TimeSpan.FromMinutes(3), "timed out");
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// The lines of a file kept in a utility run.
        /// </summary>
        public static string[] ReadRun(IUtilityManager utilities, string strRun, string strFile)
        {
            using (var archive = utilities.OpenArchive(strRun))
                return archive.ExtractFile(strFile).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// The one control below parent with the name, or of the type when no name is given.
        /// </summary>
        public static T Find<T>(Control parent, string strName = null) where T : Control
        {
            return (T)All(parent).Single(c => strName == null ? c is T : c.Name == strName);
        }

        static IEnumerable<Control> All(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control d in All(c)) yield return d;
            }
        }

        /// <summary>
        /// The one tool-strip item below parent with the name.
        /// </summary>
        public static T Item<T>(Control parent, string strName) where T : ToolStripItem
        {
            return (T)All(parent).OfType<ToolStrip>().SelectMany(t => t.Items.Find(strName, true)).Single();
        }

        /// <summary>
        /// A private field, for what the program keeps neither named nor public.
        /// </summary>
        public static T Field<T>(object obj, string strName)
        {
            return (T)obj.GetType().GetField(strName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        /// <summary>
        /// Clicks the button as a user does; also in a form that is not shown, where PerformClick
        /// does nothing.
        /// </summary>
        public static void Click(Button button)
        {
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Clicks the button with the text (without its '&amp;').
        /// </summary>
        public static void Press(Control parent, string strText)
        {
            Click(All(parent).OfType<Button>().Single(b => b.Text.Replace("&", "") == strText));
        }

        /// <summary>
        /// Runs the action, answering each dialog that it opens with the button that answer names
        /// (after the dialog has set itself up); a dialog it gives no button is closed. Returns the
        /// dialogs' captions.
        /// </summary>
        public static List<string> Answering(Action action, Func<Form, string> answer)
        {
            var captions = new List<string>();
            var seen = new HashSet<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (o, e) =>
                {
                    foreach (Form f in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal && !seen.Contains(f)).ToArray())
                    {
                        seen.Add(f);
                        captions.Add(f.Text);
                        string strButton = answer(f);
                        f.BeginInvoke((Action)(() => { if (strButton == null) f.Close(); else Press(f, strButton); }));
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }
    }
}
