using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Forms.MBC;
using BRASATEC.MBC.Project;
using BRASATEC.MBCWin;

namespace BRASATEC.Forms.Controls.MBC
{
    /// <summary>
    /// The main window's workspace: opens, creates, saves and closes the project.
    /// </summary>
    public class ProjectView : UserControl
    {
        private IMBCProject oProject;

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

        /// <summary>
        /// Closes the current project (false when the user cancels), then opens the file.
        /// </summary>
        public bool Open(string strProjectFile, IStatus status, IInterfaceRequest request)
        {
            if (this.Close(request) == DialogResult.Cancel)
            {
                return false;
            }

            return this.SetProject(MBCProject.OpenProject(strProjectFile, status, request, BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings));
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

            IMBCProject project = MBCProject.Create(strDataFile, strDemographicsFile, status, request, BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings);

            // Save writes only a dirty project, and a new one is not yet dirty.
            project.SetDirty();
            ((MBCProject)project).Save();

            return this.SetProject(project);
        }

        /// <summary>
        /// Asks whether to save a changed project; Cancel keeps it open.
        /// </summary>
        public DialogResult Close(IInterfaceRequest request)
        {
            if (this.oProject == null)
            {
                return DialogResult.OK;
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
            this.oProject = project;
            this.Enabled = project != null;
            return project != null;
        }
    }
}
