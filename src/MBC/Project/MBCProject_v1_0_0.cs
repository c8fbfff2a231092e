using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.HB;
using BRASATEC.Data.MBC;
using BRASATEC.Data.Simulation;
using BRASATEC.Data.Simulation.MBC;
using BRASATEC.MBC.Counts;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// Provides limits for version 1 of the MBC software product.
    /// </summary>
    public abstract class MBCLimits_v1_0_0
    {
        /// <summary>
        /// Gets the maximum number of variables.
        /// </summary>
        public const int MaxVariables = 1000;

        /// <summary>
        /// Gets the maximum number of tasks.
        /// </summary>
        public const int MaxTasks = 1000;

        /// <summary>
        /// Gets the maximum number of covariates.
        /// </summary>
        public const int MaxCovariates = 1000;

        /// <summary>
        /// Gets the maximum number of lab respondents.
        /// </summary>
        public const int MaxLabRespondents = 250;

        /// <summary>
        /// Gets the maximum number of demographic respondents.
        /// </summary>
        public const int MaxDemoRespondents = 50;
    } //MBCLimits_v1_0_0;

    /// <summary>
    /// Imports MBC projects from comma delimited data files.
    /// </summary>
    internal class CSVImport
    {
        /// <summary>
        /// Imports a comma delimited data file.
        /// </summary>
        /// <param name="strDataFile">The data file.</param>
        /// <param name="IStatus">The status.</param>
        /// <param name="IRequest">The request.</param>
        /// <param name="ISettings">The settings.</param>
        /// <returns>An MBC project.</returns>
        public static MBCProjectParams_v1_0_0 Import(string strDataFile, IStatus IStatus, IInterfaceRequest IRequest, IApplicationSettings ISettings)
        {
            MBCProjectParams_v1_0_0 project = new MBCProjectParams_v1_0_0();

            try
            {
                if (IStatus != null)
                {
                    IStatus.Begin();
                    IStatus.SetPosition(0, "Creating a new project, please wait...");
                }

                // Only files with a .csv extension are accepted, compared without regard to case.
                // Any other extension raises an exception.
                if (string.Compare(Path.GetExtension(strDataFile), ".csv", true) == 0)
                {
                    project.MBCData.SetDataFile(strDataFile);

                    int[] rgNumCategories = null;
                    VariableType[] rgTypes = null;
                    string[] rgVariableLabels = null;
                    DataFile.BuildVariableTable(project.MBCData.DataFile, ISettings.CurrentCulture, ref rgNumCategories, ref rgTypes, ref rgVariableLabels);
                    for (int i = 0; i < (rgNumCategories?.Length ?? 0); i++)
                    {
                        // Columns are named "Variable n" (numbered from 1) only when the data file
                        // has no label row. Each category starts with the value 0 and the
                        // placeholder label "Category n".
                        string title = $"Variable {i + 1}";
                        if (rgVariableLabels != null)
                        {
                            title = rgVariableLabels[i];
                        }

                        Variable v = new Variable(title, rgTypes[i]);
                        for (int j = 0; j < rgNumCategories[i]; j++)
                        {
                            v.AddCategory(new VariableCategory() { Label = $"Category {j + 1}", Value = 0, Offstate = false });
                        }
                        project.VariableTable.AddVariable(v);
                    }

                    project.MBCData.TaskInfoList = DataFile.BuildTaskList(project.MBCData.DataFile, ISettings.CurrentCulture).ToArray();
                }
                else
                {
                    throw new Exception("The data file is invalid.");
                }
            }
            catch (Exception)
            {
                // The exception is passed on unchanged. This block exists so that the finally
                // block always closes the status display.
                throw;
            }
            finally { if (IStatus != null) IStatus.End(); }

            return project;
        } //Import
    }

    /// <summary>
    /// Defines an MBC project.
    /// </summary>
    public class MBCProject : IMBCProject, ISupportErrorQueries, ISupportDirtyEvents, BRASATEC.MBC.HB.ICovariateInfoProvider
    {
        /// <summary>
        /// The file extension of MBC projects.
        /// </summary>
        [XmlIgnore]
        public const string ProjectExtension = ".mbc";

        /// <summary>
        /// The file dialog filter for MBC projects.
        /// </summary>
        [XmlIgnore]
        public const string ProjectFilter = "MBC Project (*.mbc)|*.mbc||";

        private string strProjectFile = string.Empty;
        /// <summary>
        /// A new project starts out dirty, so it has not been saved until the first Save. Load
        /// clears this flag.
        /// </summary>
        private bool bIsDirty = true;
        /// <summary>
        /// Meta changes such as the UI location are saved but never raise DirtyChanged or set
        /// IsDirty.
        /// </summary>
        private bool bIsMetaDirty = false;

        private UtilityManager oUtilMgr;

        #region Properties
        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        /// <value>The parameters.</value>
        public MBCProjectParams_v1_0_0 Parameters { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating that the UI is Initializing which prevents Dirty flags looking for changes.
        /// </summary>
        public bool InitializingUI { get; set; }

        /// <summary>
        /// Gets or sets the UI location.
        /// </summary>
        /// <value>The UI location.</value>
        public string UILocation
        {
            get { return Parameters.UILocation; }
            set
            {
                if (Parameters.UILocation != value)
                {
                    Parameters.UILocation = value;
                    bIsMetaDirty = true;
                }
            }
        }

        /// <summary>
        /// Gets the data info.
        /// </summary>
        /// <value>The data info.</value>

        public IData DataInfo
        {
            get { return Parameters.MBCData; }
        }

        /// <summary>
        /// Gets the demographic data.
        /// </summary>
        public IDemographicData DemographicData
        {
            get { return Parameters.DemographicData; }
        }

        /// <summary>
        /// Gets the variable info.
        /// </summary>
        /// <value>The variable info.</value>
        public IVariableInfo VariableInfo
        {
            get { return Parameters.VariableTable; }
        }

        public ITaskListInfo TaskListInfo
        {
            get { return Parameters.MBCData; }
        }

        public bool UseRespondentFilter
        {
            get { return Parameters.RespondentFilterList.Enabled; }
            set
            {
                if (Parameters.RespondentFilterList.Enabled != value)
                {
                    Parameters.RespondentFilterList.Enabled = value;
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Gets the respondent filter info.
        /// </summary>
        /// <value>The respondent filter info.</value>

        public IRespondentFilterInfo RespondentFilterInfo
        {
            get { return Parameters.RespondentFilterList; }
        }

        /// <summary>
        /// Gets the respondent weight info.
        /// </summary>
        public IRespondentWeightInfo RespondentWeightInfo
        {
            get { return Parameters.RespondentWeightInfo; }
        }

        public ICountsSettings CountsSettingsInfo
        {
            get { return Parameters.CountsSettings; }
        }

        /// <summary>
        /// Gets the models.
        /// </summary>
        /// <value>The models.</value>
        public IModelManager ModelManager
        {
            get { return Parameters.ModelManager; }
        }

        /// <summary>
        /// Gets the utilities.
        /// </summary>
        /// <value>The utilities.</value>
        public IUtilityManager UtilityManager
        {
            get { return oUtilMgr; }
        }

        /// <summary>
        /// Gets the scenarios.
        /// </summary>
        /// <value>The scenarios.</value>
        public IScenarioManager ScenarioManager
        {
            get { return Parameters.ScenarioManager; }
        }

        /// <summary>
        /// Gets the netted variable manager.
        /// </summary>
        public INettedVariableInfo NettedVariableManager
        {
            get { return Parameters.NettedVariableManager; }
        }
        #endregion Properties

        #region Loading and Saving
        /// <summary>
        /// Loads the specified project file.
        /// </summary>
        /// <param name="strProjectFile">The project file.</param>
        /// <param name="IRequest">The request.</param>
        /// <returns><c>true</c> if load was successful, otherwise <c>false</c>.</returns>
        protected bool Load(string strProjectFile, IInterfaceRequest IRequest)
        {
            try
            {
                this.strProjectFile = strProjectFile;

                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                xml.Load(this.strProjectFile);

                // The file is read only when its last XML node is named after the parameters type.
                // If it is not, Parameters stays null and the method returns false.
                if (xml.LastChild.Name == typeof(MBCProjectParams_v1_0_0).Name)
                {
                    this.Parameters = new MBCProjectParams_v1_0_0();
                    this.Parameters.CopyValues(XmlSerializer<MBCProjectParams_v1_0_0>.ReadFromFile(this.strProjectFile, new System.Type[] { typeof(MBCScenario) }, "MBCProject"));

                    ClearDirty();
                }
                else
                    return false;
            }
            catch (System.Exception)
            {
                throw;
            }

            return true;
        } //Load

        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>The dialog result; OK if the project was saved or did not need saving.</returns>
        public System.Windows.Forms.DialogResult Save(IInterfaceRequest request = null)
        {
            // When the user answers No or Cancel, that answer is returned and nothing is written,
            // so the dirty flags are kept.
            if (IsDirty || bIsMetaDirty)
            {
                if (request != null)
                {
                    System.Windows.Forms.DialogResult result = request.Request($"The project '{strProjectFile}' has changed.  Would you like to save your changes?", "Save Project",
                        System.Windows.Forms.MessageBoxButtons.YesNoCancel,
                        System.Windows.Forms.MessageBoxIcon.Question);
                    if (result == System.Windows.Forms.DialogResult.No || result == System.Windows.Forms.DialogResult.Cancel)
                        return result;
                }

                XmlSerializer<MBCProjectParams_v1_0_0>.WriteToFile(strProjectFile, Parameters, new System.Type[] { typeof(MBCScenario) }, "MBCProject");

                ClearDirty();
                bIsMetaDirty = false;
            }
            return System.Windows.Forms.DialogResult.OK;
        } //Save

        /// <summary>
        /// Saves the file as a new file name.
        /// </summary>
        /// <param name="strNewProjectFile">The new project name.</param>
        public bool SaveAs(string strNewProjectFile)
        {
            this.strProjectFile = strNewProjectFile;
            // The utility manager is rebuilt because its name and folder come from the project
            // file path.
            oUtilMgr = new UtilityManager(Path.GetFileNameWithoutExtension(GetProjectFileName()), Path.GetDirectoryName(this.strProjectFile), VariableInfo);
            SetDirty();
            Save();
            // The result is false after a successful save, because Save clears the flag. This is
            // the reverse of a success flag.
            return IsDirty;
        }

        /// <summary>
        /// Gets the dirty status.
        /// </summary>
        /// <returns>True if the file is dirty.</returns>
        public bool GetDirtyStatus()
        {
            return IsDirty;
        } //GetDirtyStatus

        /// <summary>
        /// Gets the name of the project file.
        /// </summary>
        /// <returns>The project file name.</returns>
        public string GetProjectFileName()
        {
            // Returns a copy of the string, so callers cannot share the field's instance.
            return String.Copy(strProjectFile);
        }

        /// <summary>
        /// Gets the directory of the project file.
        /// </summary>
        /// <returns>The project directory.</returns>
        public string GetProjectPath()
        {
            return Path.GetDirectoryName(strProjectFile);
        }

        /// <summary>
        /// Creates the name of the project file.
        /// </summary>
        /// <param name="strDataFile">The data file.</param>
        /// <returns>The project file name.</returns>
        public static string CreateProjectFileName(string strDataFile)
        {
            return Path.ChangeExtension(strDataFile, ProjectExtension);
        }

        /// <summary>
        /// Gets the notes associated with an MBC project.
        /// </summary>
        /// <returns>A string containing the notes.</returns>
        public string GetNotes()
        {
            return Parameters.Notes;
        }

        /// <summary>
        /// Sets the notes associated with an MBC project.
        /// </summary>
        /// <param name="strNotes">The notes.</param>
        /// <returns>True if the project is dirty, false otherwise.</returns>
        public bool SetNotes(string strNotes)
        {
            // An ordinal compare, which treats null as less than any other string, so changing a
            // null note to an empty one still counts as a change.
            if (String.Compare(Parameters.Notes, strNotes) != 0)
            {
                Parameters.Notes = strNotes;
                SetDirty();
            }
            return IsDirty;
        }

        /// <summary>
        /// Reads the data file again after it was changed or edited: rebuilds the variable table
        /// (labels, types, categories and dependencies start anew) and the task list from it. The
        /// file is read before anything is replaced, so a file with an error throws and changes
        /// nothing. A name that is not an existing .csv file (e.g. while it is typed) is skipped.
        /// </summary>
        /// <returns>True if the file was read.</returns>
        public bool ReadDataFile()
        {
            string strDataFile = DataInfo.GetDataFile();
            if (!File.Exists(strDataFile) || string.Compare(Path.GetExtension(strDataFile), ".csv", true) != 0)
                return false;

            Parameters.VariableTable.BuildVariableTable(strDataFile, Parameters.MBCData.ApplicationSettings.CurrentCulture);
            Parameters.MBCData.BuildTaskList();
            return true;
        }

        private void MBCData_DataFileChanged(object sender, EventArgs e)
        {
            ReadDataFile();
        }
        #endregion Loading and Saving

        #region Queries
        /// <summary>
        /// Queries for errors.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>A list of errors.</returns>
        public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            ErrorQueryList queries = new ErrorQueryList();

            queries.AddRange(Parameters.MBCData.QueryErrors());

            queries.AddRange(((ISupportErrorQueries)Parameters.DemographicData).QueryErrors(null));
            queries.AddRange(Parameters.VariableTable.QueryErrors());
            queries.AddRange(((ISupportErrorQueries)Parameters.RespondentFilterList).QueryErrors(null));

            queries.AddRange(Parameters.ModelManager.QueryErrors(Parameters.VariableTable));
            queries.AddRange(Parameters.ScenarioManager.QueryErrors());

            // An unsaved project shows up as an information entry in the error list.
            if (IsDirty)
                queries.Add(ErrorQueryType.Information, "The project has not been saved.");
            return queries;
        } //QueryErrors
        #endregion Queries

        #region Factories
        /// <summary>
        /// Creates an MBC project from a csv data file and a demographics file.
        /// </summary>
        /// <param name="strDataFile">The data file.</param>
        /// <param name="strDemographicsFile">The demographics file.</param>
        /// <param name="IStatus">The status.</param>
        /// <param name="IRequest">The request.</param>
        /// <param name="IAppSettings">The application settings.</param>
        /// <returns>An MBC project.</returns>
        public static IMBCProject Create(string strDataFile, string strDemographicsFile, IStatus IStatus, IInterfaceRequest IRequest, IApplicationSettings IAppSettings)
        {
            MBCProject project = new MBCProject();

            // The project file is placed beside the data file with a .mbc extension. For example,
            // study.csv becomes study.mbc.
            project.strProjectFile = CreateProjectFileName(strDataFile);
            project.Parameters = CSVImport.Import(strDataFile, IStatus, IRequest, IAppSettings);

            project.DemographicData.SetDemographicFile(strDemographicsFile);

            project.oUtilMgr = new UtilityManager(Path.GetFileNameWithoutExtension(project.GetProjectFileName()), Path.GetDirectoryName(project.strProjectFile), project.VariableInfo);

            // Dirty events from the parameters are passed on to this project, so changes made
            // inside the parameters mark the project as dirty.
            ConnectProjectHooks(ref project, IAppSettings);

            return project;
        } //Create

        /// <summary>
        /// Opens an MBC project from a file.
        /// </summary>
        /// <param name="strProjectFile">The project file.</param>
        /// <param name="IStatus">The status.</param>
        /// <param name="IRequest">The request.</param>
        /// <param name="IAppSettings">The application settings.</param>
        /// <returns>An MBC project on success, otherwise null.</returns>
        public static IMBCProject OpenProject(string strProjectFile, IStatus IStatus, IInterfaceRequest IRequest, IApplicationSettings IAppSettings)
        {
            MBCProject project = new MBCProject();
            if (project.Load(strProjectFile, IRequest))
            {
                project.oUtilMgr = new UtilityManager(Path.GetFileNameWithoutExtension(project.GetProjectFileName()), Path.GetDirectoryName(project.strProjectFile), project.VariableInfo);
                ConnectProjectHooks(ref project, IAppSettings);

                return project;
            }
            return null;
        } //Open

        /// <summary>
        /// Connects the project hooks.
        /// </summary>
        /// <param name="project">The project.</param>
        private static void ConnectProjectHooks(ref MBCProject project, IApplicationSettings IAppSettings)
        {
            if (project != null)
            {
                project.Parameters.ConnectHooks(IAppSettings, null, project.Parameter_DirtyChanged);
                project.DemographicData.DemographicFileChanged += project.DemographicData_DemographicFileChanged;
                project.Parameters.MBCData.DataFileChanged += project.MBCData_DataFileChanged;
            }
        }
        #endregion Factories

        #region IDirty
        /// <summary>
        /// Occurs when [dirty changed].
        /// </summary>
        public event DirtyEventHandler DirtyChanged;

        /// <summary>
        /// Gets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty
        {
            get { return bIsDirty; }
        }

        /// <summary>
        /// Sets the dirty.
        /// </summary>
        public void SetDirty()
        {
            bool bDirty = true;
            // While the UI is initializing, changes neither mark the project dirty nor raise the
            // event.
            if (!InitializingUI)
            {
                // This only ever sets the flag. It is cleared only by ClearDirty.
                bIsDirty |= bDirty;
                if (DirtyChanged != null)
                    DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        /// <summary>
        /// Clears the dirty.
        /// </summary>
        public void ClearDirty()
        {
            bIsDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        private void Parameter_DirtyChanged(object sender, BRASATEC.Application.DirtyEventArgs e)
        {
            if (e.IsDirty)
                SetDirty();
        }
        #endregion IDirty

        #region ICovariateInfoProvider

        public BRASATEC.MBC.HB.ICovariateInfoProvider CovariateInfoProvider
        {
            get { return this; }
        }

        public bool IsCovariateDataAvailable
        {
            get { return DemographicData.IsDemographicDataAvailable; }
        }

        public IEnumerable<CovariateVariableInfo> Covariates
        {
            get
            {
                if (DemographicData.IsDemographicDataAvailable)
                {
                    string[] rgLabels = DemographicData.DemographicLabels.ToArray();
                    int[] rgNumCategories = DemographicData.DemographicCategories.ToArray();

                    // This runs before the length check, so an empty list is reported as a missing
                    // or badly formatted file rather than as a count mismatch.
                    if (rgLabels.Length == 0 || rgNumCategories.Length == 0)
                        throw new Exception("Could not find any variables in the demographic file.  The file may be corrupt for formatted for another region.");

                    if (rgNumCategories.Length != rgLabels.Length)
                        throw new Exception("The number of variable labels does not match the number of variables in the categories list.");

                    if (rgLabels.Length > 0)
                    {

                        CovariateVariableInfo[] rgCov = new CovariateVariableInfo[rgLabels.Length];
                        for (int i = 0; i < rgLabels.Length; i++)
                        {
                            rgCov[i] = new CovariateVariableInfo();

                            rgCov[i].Label = rgLabels[i];
                            // Covariates are built with Include set to false, so the HB covariate
                            // list holds only the Intercept until the user includes some.
                            rgCov[i].Include = false;
                            if (rgNumCategories[i] < 0) // negative indicates continuous variable.
                            {
                                rgCov[i].Type = CovariateType.Continuous;
                            }
                            else
                            {
                                rgCov[i].Type = CovariateType.Categorical;
                                rgCov[i].NumCategories = rgNumCategories[i];
                            }
                        }

                        return rgCov;
                    }
                }

                // Returns null, not an empty set, when no demographic data is available.
                return null;
            }
        }

        private event System.EventHandler eventCovariatesChanged;

        /// <summary>
        /// A new demographic file brings new covariates.
        /// </summary>
        private void DemographicData_DemographicFileChanged(object sender, EventArgs e)
        {
            if (eventCovariatesChanged != null)
                eventCovariatesChanged(this, EventArgs.Empty);
        }

        public event System.EventHandler CovariateDataChanged
        {
            add
            {
                // A handler that is already subscribed is not added a second time, so it runs only
                // once for each change.
                if (eventCovariatesChanged == null || !eventCovariatesChanged.GetInvocationList().Contains(value))
                {
                    eventCovariatesChanged += value;
                }
            }
            remove
            {
                eventCovariatesChanged -= value;
            }
        }
        #endregion ICovariateInfoProvider
    } //MBCProject
}
