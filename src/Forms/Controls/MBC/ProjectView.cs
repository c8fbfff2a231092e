using System;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.MBC.Project;
using BRASATEC.MBCWin;
using App = BRASATEC.Application.BRASATECApplication<BRASATEC.MBCWin.MBCAppInfo, BRASATEC.MBCWin.MBCv1License, BRASATEC.Application.Licensing.LicenseManagerSingleton, BRASATEC.MBCWin.IMBCSettings, BRASATEC.MBCWin.ApplicationSettings, BRASATEC.Forms.MBC.ApplicationForm>;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// The main window's workspace: opens, creates, saves and closes the project, and shows one
    /// tab per view of it. The views are made anew for each project.
    /// </summary>
    public partial class ProjectView : UserControl
    {
        private IMBCProject oProject;
        private IProgressMeter oProgress;
        private TabControl tabsProject;

        private DataFileView viewDataFile;
        private DemographicDataView viewDemographics;
        private VariablesView viewVariables;
        private FilterWeightsView viewFilterWeights;
        private CountsView viewCounts;
        private ModelListView viewModelList;
        private ModelSettingsView viewModelSettings;
        private EstimationView viewEstimation;
        private UtilityManagerView viewUtilities;

        /// <summary>
        /// The open project, or null.
        /// </summary>
        public IMBCProject Project
        {
            get { return this.oProject; }
        }

        /// <summary>
        /// The open project's full path, or null.
        /// </summary>
        public string ProjectFileName
        {
            get { return this.oProject == null ? null : ((MBCProject)this.oProject).GetProjectFileName(); }
        }

        private static IMBCSettings Settings
        {
            get { return App.AppSettings; }
        }

        private static ILicense License
        {
            get { return App.LicenseInfo; }
        }

        private string ProjectFolder
        {
            get { return Path.GetDirectoryName(this.ProjectFileName); }
        }

        /// <summary>
        /// Closes the current project (false when the user cancels), then opens the file.
        /// </summary>
        public bool Open(string strProjectFile, IStatus status, IInterfaceRequest request)
        {
            if (this.Close(request) == DialogResult.Cancel)
            {
                return false;
            }

            this.oProgress = status as IProgressMeter;
            return this.SetProject(MBCProject.OpenProject(strProjectFile, status, request, Settings));
        }

        /// <summary>
        /// Closes the current project (false when the user cancels), then creates a project beside
        /// the data file and saves it.
        /// </summary>
        public bool Create(string strDataFile, string strDemographicsFile, IStatus status, IInterfaceRequest request)
        {
            if (this.Close(request) == DialogResult.Cancel)
            {
                return false;
            }

            IMBCProject project = MBCProject.Create(strDataFile, strDemographicsFile, status, request, Settings);

            // Save writes only a dirty project.
            project.SetDirty();
            ((MBCProject)project).Save();

            this.oProgress = status as IProgressMeter;
            return this.SetProject(project);
        }

        /// <summary>
        /// Asks whether to stop running estimations and whether to save a changed project; Cancel
        /// keeps it open.
        /// </summary>
        public DialogResult Close(IInterfaceRequest request)
        {
            if (this.oProject == null)
            {
                return DialogResult.OK;
            }

            if (this.viewEstimation.NumEstimatingRuns > 0 &&
                request.Request("Estimations are still running.  Closing the project stops them.  Would you like to close it?", "Close Project",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return DialogResult.Cancel;
            }

            DialogResult result = ((MBCProject)this.oProject).Save(request);
            if (result != DialogResult.Cancel)
            {
                this.SetProject(null);
            }

            return result;
        }

        private bool SetProject(IMBCProject project)
        {
            if (this.tabsProject != null)
            {
                // Stops the runs of the closed project before its views go.
                this.viewEstimation.Initialize(null);
                this.Controls.Remove(this.tabsProject);
                this.tabsProject.Dispose();
                this.tabsProject = null;
            }

            this.oProject = project;
            this.Enabled = project != null;
            if (project != null)
            {
                this.SuspendLayout();
                this.CreateViews();
                this.InitializingUI(this.InitializeViews);
                this.ResumeLayout();
            }

            return project != null;
        }

        /// <summary>
        /// Runs the action with the project's InitializingUI set, so that the values the views
        /// write back while they fill do not mark the project dirty.
        /// </summary>
        private void InitializingUI(Action action)
        {
            bool bWas = this.oProject.InitializingUI;
            this.oProject.InitializingUI = true;
            try
            {
                action();
            }
            finally
            {
                this.oProject.InitializingUI = bWas;
            }
        }

        private TabPage AddTab(string strText, params Control[] controls)
        {
            TabPage page = new TabPage(strText) { AutoScroll = true };
            // The control added last is docked first: the docked controls are given outermost
            // first and the fill control last, and are added in reverse.
            for (int i = controls.Length - 1; i >= 0; i--)
            {
                page.Controls.Add(controls[i]);
            }
            this.tabsProject.TabPages.Add(page);
            return page;
        }

        private void CreateViews()
        {
            this.tabsProject = new TabControl() { Dock = DockStyle.Fill };

            this.CreateDataViews();

            this.viewCounts = new CountsView() { Dock = DockStyle.Fill };
            this.viewCounts.RunCounts += this.viewCounts_RunCounts;
            this.viewCounts.SaveResultsClicked += (o, e) => this.viewCounts.SaveResults(this.ProjectFolder);
            this.AddTab("Counts", this.viewCounts);

            this.viewModelList = new ModelListView() { Dock = DockStyle.Left };
            this.viewModelSettings = new ModelSettingsView() { Dock = DockStyle.Fill };
            this.WireModelViews();
            this.AddTab("Models", this.viewModelList, this.viewModelSettings);

            this.viewEstimation = new EstimationView() { Dock = DockStyle.Fill };
            this.WireEstimationView();
            this.AddTab("Estimation", this.viewEstimation);

            this.CreateUtilityViews();

            this.CreateScenarioViews();

            this.Controls.Add(this.tabsProject);
        }

        private void InitializeViews()
        {
            IMBCProject p = this.oProject;

            this.InitializeDataViews();
            this.viewCounts.Initialize(p.CountsSettingsInfo, p.VariableInfo);
            this.viewModelList.Initialize(p.VariableInfo);
            this.viewEstimation.Initialize(p.VariableInfo);
            this.viewUtilities.Initialize(p.UtilityManager, Settings.CurrentCulture);
            p.UtilityManager.UtilitiesChanged += delegate { this.BeginInvoke((MethodInvoker)this.ShowRunSettings); };
            this.InitializeScenarioViews();
        }
    }
}
