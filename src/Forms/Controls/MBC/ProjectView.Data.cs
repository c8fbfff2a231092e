/*
 * Builds the data tabs (data file, demographics, variables, filters and weights) and wires them
 * together. A changed or edited data file refreshes the variables list and the filter task list.
 * CreateDataViews must run before InitializeDataViews. Editing goes through a CSV editor dialog,
 * and only a data file whose write time moved is read back into the project.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Data;
using BRASATEC.MBC.Project;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class ProjectView
    {
        /// <summary>
        /// The project reads a changed data file itself; the variables and task views show what it
        /// read.
        /// </summary>
        private void CreateDataViews()
        {
            this.viewDataFile = new DataFileView() { Dock = DockStyle.Top };
            this.viewDemographics = new DemographicDataView() { Dock = DockStyle.Top };
            this.viewVariables = new VariablesView() { Dock = DockStyle.Fill };
            this.viewFilterWeights = new FilterWeightsView() { Dock = DockStyle.Top };

            // Both refreshes run on every data file change, so the variables and filters tabs
            // always follow what the project read.
            this.viewDataFile.DataFileChanged += delegate { this.viewVariables.RefreshList(); this.viewFilterWeights.RefreshTasks(); };
            this.viewDataFile.SummaryDataFile += delegate { this.ShowDataFileSummary(); };
            // The flag tells EditFile which kind of file it opened: true reads the data file back
            // after a save, while false, for demographics, does not.
            this.viewDataFile.EditDataFile += strFile => this.EditFile(strFile, true);
            this.viewDemographics.EditDemographicFile += strFile => this.EditFile(strFile, false);

            this.AddTab("Data Files", this.viewDataFile, this.viewDemographics);
            this.AddTab("Variables", this.viewVariables);
            this.AddTab("Filters and Weights", this.viewFilterWeights);
        }

        /// <summary>
        /// The variables and filters views come first: the data file view's Initialize raises
        /// DataFileChanged, which refreshes them.
        /// </summary>
        private void InitializeDataViews()
        {
            this.viewVariables.Initialize(this.oProject.VariableInfo, Settings);
            this.viewFilterWeights.Initialize(this.oProject);
            this.viewDataFile.Initialize(this.oProject.DataInfo, this.ProjectFolder);
            this.viewDemographics.Initialize(this.oProject.DemographicData, this.ProjectFolder);
        }

        private void ShowDataFileSummary()
        {
            try
            {
                // GetSummary is called with null, and any exception it throws is shown as an error
                // box instead of propagating.
                MessageBox.Show(this, this.oProject.DataInfo.GetSummary(null), "Data File Summary");
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Data File Summary", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The editor saves over the file; a saved data file is read back. ParseNumericData off
        /// keeps IDs like "007" as written.
        /// </summary>
        private void EditFile(string strFile, bool bDataFile)
        {
            // The UTC write time taken before editing is the only sign of a save. If the editor
            // closes without writing, the times still match and nothing is read again.
            DateTime dtWritten = File.GetLastWriteTimeUtc(strFile);
            try
            {
                using (CSVEditor editor = new CSVEditor { ParseNumericData = false })
                {
                    // The dialog opens only when LoadFile returns true; a false result ends the
                    // edit with no message.
                    if (editor.LoadFile(strFile, Settings.CurrentCulture, null))
                    {
                        editor.ShowDialog(this);
                    }
                }
                // For example, a demographic file saved in the editor is written but not read back
                // here, because bDataFile is false.
                if (bDataFile && File.GetLastWriteTimeUtc(strFile) != dtWritten)
                {
                    ((MBCProject)this.oProject).ReadDataFile();
                    this.viewVariables.RefreshList();
                    this.viewFilterWeights.RefreshTasks();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Path.GetFileName(strFile), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
