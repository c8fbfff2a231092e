/*
 * Builds the Scenarios and Nets tabs and drives the scenario workflow. The Scenarios tab holds a
 * list of stored labels, buttons for New, Open, Save, Run and the spreadsheet simulator, and a
 * single scenario view. oScenario and strScenarioLabel hold the scenario on screen and its stored
 * label. Open loads a clone, so edits stay out of the project until Save checks for errors, adds
 * or replaces the stored scenario, and reopens it. Run applies the same error check and simulates
 * into a report grid window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Data.Simulation;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.Forms.Analysis;
using BRASATEC.MBC.Project;
using App = BRASATEC.Application.BRASATECApplication<BRASATEC.MBCWin.MBCAppInfo, BRASATEC.MBCWin.MBCv1License, BRASATEC.Application.Licensing.LicenseManagerSingleton, BRASATEC.MBCWin.IMBCSettings, BRASATEC.MBCWin.ApplicationSettings, BRASATEC.Forms.MBC.ApplicationForm>;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class ProjectView
    {
        private ListBox lbScenarios;
        private FlowLayoutPanel panelScenarioButtons;
        private ScenarioView viewScenario;
        private NettedVariableView viewNets;

        /// <summary>
        /// The scenario shown in the scenario view: a new one, or a copy of a stored one, so that
        /// only Save changes the project.
        /// </summary>
        private MBCScenario oScenario;

        /// <summary>
        /// The stored label of the scenario shown; null for a new one.
        /// </summary>
        private string strScenarioLabel;

        private void CreateScenarioViews()
        {
            this.lbScenarios = new ListBox() { Dock = DockStyle.Fill, IntegralHeight = false };
            // A double-click acts like the Open button; with no label selected it does nothing.
            this.lbScenarios.DoubleClick += (o, e) => this.OpenScenario();
            this.panelScenarioButtons = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 92 };
            this.panelScenarioButtons.Controls.AddRange(new Control[] {
                ScenarioButton("New", this.NewScenario), ScenarioButton("Open", this.OpenScenario),
                ScenarioButton("Save", this.SaveScenario), ScenarioButton("Run", this.RunScenario),
                ScenarioButton("Spreadsheet Simulator...", this.ExportSimulator, 164) });
            Panel panelList = new Panel() { Dock = DockStyle.Left, Width = 180 };
            panelList.Controls.Add(this.lbScenarios);
            panelList.Controls.Add(this.panelScenarioButtons);
            // The label docks at the top and the buttons at the bottom, while the list, added
            // first, fills the space between.
            panelList.Controls.Add(new Label() { Text = "Scenarios", Dock = DockStyle.Top, Height = 18 });

            // Hidden until ShowScenario first puts a scenario in it.
            this.viewScenario = new ScenarioView() { Dock = DockStyle.Top, Visible = false };
            this.viewScenario.SensitivityHelpRequested += (o, e) => App.ShowHelpTopic(this.FindForm(), "SensitivityAnalysis");
            Panel panelScenario = new Panel() { Dock = DockStyle.Fill, AutoScroll = true };
            panelScenario.Controls.Add(this.viewScenario);

            // AutoScroll is turned off on what AddTab returns, so scrolling is left to
            // panelScenario.
            this.AddTab("Scenarios", panelList, panelScenario).AutoScroll = false;

            this.viewNets = new NettedVariableView() { Dock = DockStyle.Fill };
            this.AddTab("Nets", this.viewNets);
        }

        /// <summary>
        /// Wraps an Action in a Click handler. The width defaults to 80 and is widened to 164 for
        /// the simulator button.
        /// </summary>
        private static Button ScenarioButton(string strText, Action action, int iWidth = 80)
        {
            Button button = new Button() { Text = strText, Width = iWidth };
            button.Click += (o, e) => action();
            return button;
        }

        private void InitializeScenarioViews()
        {
            // The nets view gets the netted variable manager and variable info, and it refills its
            // own lists whenever it becomes visible.
            this.viewNets.Initialize(this.oProject.NettedVariableManager, this.oProject.VariableInfo);
            this.RefreshScenarioList();
        }

        private void RefreshScenarioList()
        {
            this.lbScenarios.Items.Clear();
            this.lbScenarios.Items.AddRange(this.oProject.ScenarioManager.ScenarioLabels.ToArray());
        }

        private void ShowScenario(bool bNew, MBCScenario scenario, string strLabel)
        {
            IMBCProject p = this.oProject;
            this.oScenario = scenario;
            this.strScenarioLabel = strLabel;
            // The view is initialized inside InitializingUI and only then made visible; bNew tells
            // it whether the scenario has been stored yet.
            this.InitializingUI(() => this.viewScenario.Initialize(bNew, scenario, p.ScenarioManager, p.VariableInfo, p.NettedVariableManager,
                p.DemographicData, p.UtilityManager, Settings));
            this.viewScenario.Visible = true;
        }

        private void NewScenario()
        {
            // The default label counts the stored scenarios: with 3 stored, the new one is
            // "Scenario 4". The null label marks it as not yet stored.
            this.ShowScenario(true, new MBCScenario() { Label = "Scenario " + (this.oProject.ScenarioManager.ScenarioCount + 1) }, null);
        }

        private void OpenScenario()
        {
            string strLabel = this.lbScenarios.SelectedItem as string;
            if (strLabel != null)
            {
                ScenarioManagerBase mgr = (ScenarioManagerBase)this.oProject.ScenarioManager;
                // The view edits a clone, so the stored scenario stays as it was until Save.
                this.ShowScenario(false, MBCScenario.Clone(mgr.GetScenario<MBCScenario>(strLabel)), strLabel);
            }
        }

        /// <summary>
        /// Shows the errors of the scenario shown; true when it has none.
        /// </summary>
        private bool CheckScenario(string strCaption)
        {
            // With nothing shown there is nothing to check, so Save and Run stop here.
            if (this.oScenario == null)
            {
                return false;
            }

            // Only entries of type Error block Save or Run; any other types returned by Check are
            // dropped.
            string[] astrErrors = this.viewScenario.Check().Where(e => e.Type == ErrorQueryType.Error).Select(e => e.Text).ToArray();
            if (astrErrors.Length > 0)
            {
                MessageBox.Show(this, string.Join(Environment.NewLine, astrErrors), strCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            return astrErrors.Length == 0;
        }

        /// <summary>
        /// Stores the scenario shown, then shows a fresh copy of it, so that later edits again
        /// need Save.
        /// </summary>
        private void SaveScenario()
        {
            if (!this.CheckScenario("Save Scenario"))
            {
                return;
            }

            ScenarioManagerBase mgr = (ScenarioManagerBase)this.oProject.ScenarioManager;
            // A null label means the scenario was never stored, so it is added. Otherwise it
            // replaces the one stored under the label it was opened with.
            if (this.strScenarioLabel == null)
            {
                mgr.AddScenario(this.oScenario);
            }
            else
            {
                mgr.SetScenario(this.strScenarioLabel, this.oScenario);
            }
            this.RefreshScenarioList();
            // Selecting the saved label and reopening it sets strScenarioLabel to the current
            // label and shows a fresh clone.
            this.lbScenarios.SelectedItem = this.oScenario.Label;
            this.OpenScenario();
        }

        /// <summary>
        /// Simulates the scenario shown into a report grid window.
        /// </summary>
        private void RunScenario()
        {
            if (!this.CheckScenario("Run Scenario"))
            {
                return;
            }

            IMBCProject p = this.oProject;
            ReportGridForm reportGrid = new ReportGridForm();
            try
            {
                // The grid is filled between BeginWriting and FinishedWriting, and is shown only
                // if the simulation returns without throwing.
                reportGrid.BeginWriting(false);
                // The simulator is chosen by the scenario settings' type, using the current
                // culture.
                SimulatorFactory.Create(this.oScenario.Settings.Type, Settings.CurrentCulture).Simulate(License, this.oScenario, p.VariableInfo, p.NettedVariableManager,
                    p.DataInfo, p.DemographicData, p.TaskListInfo, p.UtilityManager, reportGrid, Settings, this.oProgress);
                reportGrid.FinishedWriting();
                reportGrid.Show(this.FindForm());
            }
            catch (Exception ex)
            {
                // On failure the grid, never shown, is disposed before the message appears.
                reportGrid.Dispose();
                MessageBox.Show(this, ex.Message, "Run Scenario", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Writes a spreadsheet simulator of the project's utility runs; its dialog keeps its own
        /// settings.
        /// </summary>
        private void ExportSimulator()
        {
            IMBCProject p = this.oProject;
            // The callback lets the exporter's dialog open the MBC HB system help topic.
            ExcelExporter.Export(this.FindForm(), this.ProjectFolder, p.DataInfo, p.VariableInfo, p.UtilityManager, p.DemographicData,
                (o, e) => App.ShowHelpTopic(this.FindForm(), "UsingtheMBCHBSystem"), this.oProgress);
        }
    }
}
