/*
 * Hosts the main window: the menus, a project view that fills the form, and a status strip, with
 * shared settings and licensing reached through the static application class and its long generic
 * argument list. On load it restores the window's state and posts the rest of startup to the
 * message queue. That deferred work sets up the recent-files menu and picks a project from the
 * first command-line argument or the recent list, then opens it or falls back to the open-project
 * wizard. Opening from the wizard, from the recent list or at startup all go through
 * viewProject.Open, and each path adds the file to the recent-files manager only when Open returns
 * true. A timer rebuilds the title bar on each tick, and closing hands the decision to the project
 * view before the window state and recent list are saved.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;

using BRASATEC.MBC.Project;
using BRASATEC.MBCWin;
using BRASATEC.Forms.MBC;
using BRASATEC.Forms.Controls.MBC;

#endregion

namespace BRASATEC.Forms.MBC
{
    public partial class ApplicationForm : Form, IInterfaceRequest
    {
        /// <summary>
        /// Command-line arguments kept for the deferred startup work in ApplicationForm_Load; null
        /// when the parameterless constructor was used.
        /// </summary>
        private string[] astrArguments;

        #region Constructors
        /// <summary>
        /// Chains to the parameterless constructor, so the controls exist and the recent-files
        /// limit is set before the arguments are stored.
        /// </summary>
        public ApplicationForm(string[] astrArguments):this()
        {
            this.astrArguments = astrArguments;
        }
        #endregion

        #region Event Handlers and Overrides

        /// <summary>
        /// A field initializer runs before any constructor body, so the manager already exists when
        /// the parameterless constructor sets its limit.
        /// </summary>
        BRASATEC.Application.MRUMenuManager oMRUManager = new MRUMenuManager();

        public ApplicationForm()
        {
            InitializeComponent();

            // Caps the recent-files list at ten entries.
            this.oMRUManager.MaxMRUEntries = 10;
        }

        private void ApplicationForm_Load(object sender, EventArgs e)
        {
            // Restores the saved size, position and state before the form is first shown.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Restore(this);

            // For some reason, when the form is restored, the WindowState will somtimes be minimized
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.WindowState = FormWindowState.Normal;
            }

            // BeginInvoke posts this work to the message queue, so it runs only after Load has
            // returned and the window has been created.
            this.BeginInvoke(new Action(() =>
                {
                    // It is important that we process all queued events first, since we are expecting an event to 
                    // be triggered with the timer (and having it posted on the queue).  This does rely on the assumption 
                    // that the tick will occur within 2 seconds, which is a safe assumption.
                    System.Windows.Forms.Application.DoEvents();

                    // Checks whether academic use restriction menu item 
                    // should be displayed.
                    this.menuItemHelpAcadUse.Visible = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Academic;

                    // This separator should only show if we have academic use
                    this.toolStripSeparatorAcademic.Visible = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Academic;

                    // Passes null as the second argument, with the status value the control's own
                    // type defines.
                    this.statusMain.SetShowErrors(ErrorDisplayStatus.BRASATEC, null);

                    // Startup passes false here, while the Help menu's check passes true.
                    BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.CheckForUpdates(false);

                    // Init the MRU
                    this.oMRUManager.Initialize(MRUClicked, this.menuItemFileOpenRecent, BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.MostRecentlyUsed);

                    // Stays empty unless an argument or the recent list supplies a path, and an
                    // empty value skips the open step below.
                    string strOpenProject = string.Empty;

                    // If arguments are provided, check to see if we should open a default project
                    if (this.astrArguments != null && this.astrArguments.Length != 0 && string.Compare(this.astrArguments[0], "/trace", true, System.Globalization.CultureInfo.CurrentCulture) != 0)
                    {
                        // Only the first argument counts, and "/trace" in any letter case is
                        // excluded: {"/TRACE"} opens nothing, while {"a.proj", "/trace"} opens
                        // a.proj.
                        strOpenProject = this.astrArguments[0];
                    }

                    // The recent list is consulted only when no argument gave a path and the
                    // user's startup option asks to reload the last project.
                    if (string.IsNullOrEmpty(strOpenProject) && BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption == StartupOption.LoadLastUsed)
                    {
                        // Get the MRU list so we can load it
                        string[] MRElements = this.oMRUManager.GetFileList();

                        // If the MRU is at least 1 in length, get the last entry and load it
                        if (MRElements != null && MRElements.Length > 0)
                        {
                            // Takes the entry at index 0 of the manager's list.
                            strOpenProject = MRElements[0];
                        }
                    }

                    // Stays false if the file is missing, if Open returns false or if Open throws,
                    // and then decides whether the wizard appears.
                    bool bOpened = false;

                    // Open a project as long as the file exists
                    if (!string.IsNullOrEmpty(strOpenProject))
                    {
                        // A missing file skips Open and goes straight to the not-found message and
                        // removal from the recent list.
                        if (File.Exists(strOpenProject))
                        {
                            // The use of try catch is not best practical, but all the exceptions are currently generic exceptions
                            try
                            {
                                // The project view gets the status strip for progress and this
                                // form as its IInterfaceRequest for questions to the user.
                                if (this.viewProject.Open(strOpenProject, this.statusMain, this))
                                {
                                    // Add this project to the MRU
                                    this.oMRUManager.Add(strOpenProject);

                                    bOpened = true;
                                }
                            }
                            catch
                            {
                                // The catch takes every exception alike, shows the path and then
                                // drops the entry so it is not offered again.
                                MessageBox.Show(string.Format("The requested project '{0}' could not be opened.  Please check the location and use File | Open to open the project.", strOpenProject), "Project could not open", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                                // The remove may fail but that is ok
                                this.oMRUManager.Remove(strOpenProject);
                            }
                        }
                        else
                        {
                            // Same handling as a failed open, with a different message.
                            MessageBox.Show(string.Format("The requested project '{0}' could not be found.  Please check the location and use File | Open to open the project.", strOpenProject), "Project not found", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                            // The remove may fail but that is ok
                            this.oMRUManager.Remove(strOpenProject);
                        }
                    }

                    // The wizard appears only with the ShowWizard option, so a failed reload under
                    // the last-used option leaves the form with no project and no dialog.
                    if (!bOpened && BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption == StartupOption.ShowWizard)
                    {
                        // Reuses the File | Open handler directly, with this form as sender.
                        menuItemFileOpen_Click(this, EventArgs.Empty);
                    }
                }));
        }

        /// <summary>
        /// The project view decides whether closing may go on, for example after asking about
        /// unsaved changes, and Cancel keeps the form open.
        /// </summary>
        private void ApplicationForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Passing this form lets the view ask its questions through the Request methods below.
            if (this.viewProject.Close(this) == DialogResult.Cancel)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Runs only when closing was not cancelled, so state is saved once per real close.
        /// </summary>
        private void ApplicationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Saves the window state that the Load handler restores.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Save(this);

            // The AppSettings are written whenever they change
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.MostRecentlyUsed = this.oMRUManager.GetFileList();
        }

        /// <summary>
        /// Rebuilds the whole title on every tick instead of reacting to change events, so license
        /// and dirty-state changes show up within one timer interval.
        /// </summary>
        private void timerUpdate_Tick(object sender, EventArgs e)
        {
            // Example: a product name P, an academic license and a dirty project a.proj give "P
            // (Academic) - a.proj *".
            string strTitle = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ProductName;

            if (BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Academic)
            {
                // The three license types are exclusive, and any other type adds no suffix.
                strTitle += " (Academic)";
            }
            else if (BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.AcademicResearch)
            {
                strTitle += " (Academic Research)";
            }
            else if (BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.LicenseInfo.LicenseType == LicenseTypes.Demo)
            {
                strTitle += " (Demonstration)";
            }
            
            // With no project loaded, the title is the product name and license suffix only.
            if (this.viewProject.Project != null)
            {
                strTitle += " - ";

                strTitle += this.viewProject.ProjectFileName;

                // The asterisk marks unsaved changes in the open project.
                if (this.viewProject.Project.IsDirty)
                {
                    strTitle += " *";
                }
            }

            this.Text = strTitle;
        }

        /// <summary>
        /// Shows the wizard again and again until the user cancels or a project is created or
        /// opened; each failure path continues and so reopens the dialog.
        /// </summary>
        private void menuItemFileOpen_Click(object sender, EventArgs e)
        {
            // One dialog instance serves every pass of the loop, so its earlier choices carry over
            // between passes.
            ProjectWizard dlg = new ProjectWizard();

            // Initialize this with the current app settings

            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.FormStateManager.Attach(dlg);

            // Set only on cancel or on success, and it ends the do-while loop.
            bool bComplete = false;

            // Attached once, before the loop, so repeated passes do not stack handlers.
            dlg.HelpRequested += delegate(object o, HelpEventArgs args)
            {
                BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "UsingtheMBCHBSystem");
            };

            do
            {
                // Folder, recent files and startup option are read again on each pass, since a
                // failed attempt or the dialog may have changed them.
                dlg.DefaultFolder = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.ProjectFolder;

                // Loading this each time we open the form in case something has changed
                dlg.RecentFiles = this.oMRUManager.GetFileList();

                dlg.StartupOption = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption;

                // Any result other than Cancel counts as a request to go on.
                if (dlg.ShowDialog(this) == DialogResult.Cancel)
                {
                    bComplete = true;
                }
                else
                {
                    // Stores the startup option at once, before the create or open step that may
                    // fail.
                    BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption = dlg.StartupOption;

                    if (dlg.OpenType == ProjectWizard.OpenTypes.New)
                    {
                        // Assume checked to avoid insane number of options

                        try
                        {
                            string strDataFile = dlg.DataFile;
                            string strDemographicsFile = dlg.DemographicsFile;
                            // The project's path comes from the data file's path, and this is the
                            // name later added to the recent list.
                            string strProjectFile = MBCProject.CreateProjectFileName(strDataFile);

                            if (File.Exists(strProjectFile))
                            {
                                // Answering No reopens the wizard; a continue inside a do-while
                                // jumps to the condition, which is still false.
                                if (MessageBox.Show("A project with this name already exists.  Would you like to replace it?", "Project already exists", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                {
                                    continue;
                                }
                            }

                            // The finally block resets the cursor even when a continue leaves the
                            // try block.
                            this.Cursor = Cursors.WaitCursor;

                            // A false result means the view did not create the project; it reopens
                            // the wizard with no message from this method.
                            if (!this.viewProject.Create(strDataFile, strDemographicsFile, this.statusMain, this))
                            {
                                continue;
                            }

                            // The derived project path goes to the recent list, not the data
                            // file's path.
                            this.oMRUManager.Add(strProjectFile);

                            bComplete = true;

                        }
                        catch (Exception ex)
                        {
                            // The exception's message is added under a general explanation, then
                            // the wizard reopens.
                            MessageBox.Show("The project could not be created.  Please make sure your data file or other import files are valid.\n" + ex.Message, "Project not created", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                            continue;
                        }
                        finally
                        {
                            this.Cursor = Cursors.Default;
                        }

                    }
                    else
                    {
                        try
                        {
                            // Unlike the startup and recent-list paths, this path calls Open
                            // without a File.Exists check first, so a missing file ends in the
                            // catch below.
                            string strSelectedFile = dlg.ProjectToOpen;

                            // The names are compared ignoring case, and string.Compare ranks null
                            // before any string, so with no project open the check never matches.
                            if (string.Compare(this.viewProject.ProjectFileName, strSelectedFile, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                            {
                                MessageBox.Show("The project is already open.", "Cannot open project", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                continue;
                            }

                            this.Cursor = Cursors.WaitCursor;

                            // On false the wizard reopens with no message from this method, and
                            // the recent list is left unchanged.
                            if (!this.viewProject.Open(strSelectedFile, this.statusMain, this))
                            {
                                continue;
                            }

                            this.oMRUManager.Add(strSelectedFile);

                            bComplete = true;

                        }
                        catch (Exception ex)
                        {
                            // Any exception is reported with its message and the wizard reopens.
                            MessageBox.Show("The project could not be opened.  Please make sure your project and data files are valid.\n" + ex.Message, "Cannot open project", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                            continue;
                        }
                        finally
                        {
                            this.Cursor = Cursors.Default;
                        }
                    }

                }

            } while (!bComplete);


            // Runs after the loop as well, so a startup option changed in the dialog is kept even
            // when the user cancels.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings.StartupOption = dlg.StartupOption;
        }

        /// <summary>
        /// Callback given to the recent-files manager; it follows the same checks and recovery as
        /// the startup open.
        /// </summary>
        void MRUClicked(string strProject)
        {
            // If the same, ignore
            if (string.Compare(this.viewProject.ProjectFileName, strProject, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
            {
                // Clicking the project that is already open does nothing, with the names compared
                // ignoring case.
                return;
            }

            if (File.Exists(strProject))
            {
                // The use of try catch is not best practical, but all the exceptions are currently generic exceptions
                try
                {
                    // Success adds the path to the recent list again; a false result leaves the
                    // list as it is.
                    if (this.viewProject.Open(strProject, this.statusMain, this))
                    {
                        // Add this project to the MRU
                        this.oMRUManager.Add(strProject);
                    }
                }
                catch (Exception)
                {
                    // On any exception the entry is removed so the broken path is not offered
                    // again.
                    MessageBox.Show(string.Format("The requested project '{0}' could not be opened.  Please check the location and use File | Open to open the project.", strProject), "Project could not open", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);

                    // The remove may fail but that is ok
                    this.oMRUManager.Remove(strProject);
                }
            }
            else
            {
                // A missing file is reported and removed from the recent list without calling
                // Open.
                MessageBox.Show(string.Format("The requested project '{0}' could not be found.  Please check the location and use File | Open to open the project.", strProject), "Project not found", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                
                // The remove may fail but that is ok
                this.oMRUManager.Remove(strProject);
            }


        }

        private void menuItemFileExit_Click(object sender, EventArgs e)
        {
            // Goes through FormClosing, so the project view can still cancel the exit.
            this.Close();
        }

        private void menuItemEditPreferences_Click(object sender, EventArgs e)
        {
            // A modal dialog owned by this form, and nothing here reads its result.
            ApplicationSettingsForm dlg = new ApplicationSettingsForm();

            dlg.ShowDialog(this);
        }

        private void menuItemHelpOnlineHelp_Click(object sender, EventArgs e)
        {
            // Opens the help topic named "Introduction"; the wizard's help handler uses a
            // different topic.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowHelpTopic(this, "Introduction");
        }

        private void menuItemHelpProductManual_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowManual();
        }

        private void menuItemHelpValletecSoftware_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowWebsite();
        }

        private void menuItemHelpRequestSupport_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.EmailSupport();
        }

        private void menuItemHelpCheckNewVersion_Click(object sender, EventArgs e)
        {
            // Passes true, unlike the silent startup check in ApplicationForm_Load.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.CheckForUpdates(true);
        }

        private void menuItemHelpVersionHistory_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowVersionHistory();
        }

        private void menuItemHelpAcadUse_Click(object sender, EventArgs e)
        {
            // This item is visible only under an academic license, set during the deferred
            // startup.
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowAcademicUseRestriction();
        }

        private void menuItemHelpAbout_Click(object sender, EventArgs e)
        {
            AboutForm dlg = new AboutForm();

            dlg.ShowDialog(this);
        }

        private void menuItemHelpLicense_Click(object sender, EventArgs e)
        {
            BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.ShowLicenseManager();
        }
        #endregion


        #region IInterfaceRequest Implementation

        public DialogResult Request(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Shows the message box with this form as owner, so it stays in front of the main
            // window.
            return MessageBox.Show(this, strText, strCaption, buttons, icon);
        }

        public DialogResult Request(string strType, object objData, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // This overload throws NotSupportedException for any arguments.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Shows a modal choice dialog with the given options and returns the dialog's Choice,
        /// without checking how the dialog was closed.
        /// </summary>
        public int Request(string strText, string strCaption, params string[] astrChoiceOptions)
        {
            ChoiceForm dlg = new ChoiceForm();

            dlg.Caption = strCaption;
            dlg.Description = strText;
            // The params array goes to the dialog as it is, so a call with no options passes an
            // empty array.
            dlg.Options = astrChoiceOptions;

            dlg.ShowDialog(this);

            return dlg.Choice;
        }

        #endregion
    }
}
