/*
 * Wires the model list and model settings views to the project's model manager and build code.
 * Selecting a dependent variable in the list reloads the settings view inside InitializingUI.
 * Imports read a CSV model specification file, and the apply events hand a single variable to the
 * manager. Build preview and export run the current model against the project's data, task, filter
 * and weight sources.
 */
using System;
using System.Windows.Forms;
using BRASATEC.Forms.MBC;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Models;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class ProjectView
    {
        /// <summary>
        /// The model list selects the dependent variable whose model the settings view shows
        /// (-1: none, the settings view is disabled); preview, export, import and apply-to-all go
        /// to the project's models and build.
        /// </summary>
        private void WireModelViews()
        {
            // A negative selection passes a null model, which leaves the settings view with
            // nothing to show. Otherwise the model is fetched with false, whereas the estimation
            // runs pass true.
            this.viewModelList.SelectionChanged += v => this.InitializingUI(() =>
                this.viewModelSettings.Initialize(v < 0 ? null : this.oProject.ModelManager.GetModel(v, this.oProject.VariableInfo, false),
                    this.oProject.VariableInfo, this.oProject.CovariateInfoProvider, Settings));

            this.viewModelList.ImportModelsClicked += (sender, e) =>
            {
                using (OpenFileDialog dlg = new OpenFileDialog { Filter = "CSV files (*.csv)|*.csv", InitialDirectory = this.ProjectFolder })
                {
                    // Cancelling the dialog returns before any file is read.
                    if (dlg.ShowDialog(this) != DialogResult.OK) return;
                    // Errors from opening or importing the specification file are shown in a
                    // message box.
                    try { this.oProject.ModelManager.ImportModels(ModelSpecificationFile.OpenFile(dlg.FileName, Settings.CurrentCulture), this.oProject.VariableInfo); }
                    catch (Exception ex) { MessageBox.Show(ex.Message, "Import Models", MessageBoxButtons.OK, MessageBoxIcon.Asterisk); }
                }
            };
            this.viewModelSettings.ApplyLogit += dv => this.oProject.ModelManager.ApplyLogit(dv, this.oProject.VariableInfo);
            this.viewModelSettings.ApplyHB += dv => this.oProject.ModelManager.ApplyHB(dv, this.oProject.VariableInfo);
            this.viewModelSettings.BuildPreview += m =>
            {
                BuildPreviewForm frm = new BuildPreviewForm();
                // The form is attached to the form state manager before Initialize, and the dialog
                // opens only when Initialize returns true.
                Settings.FormStateManager.Attach(frm);
                if (frm.Initialize(License, m, this.oProject.DataInfo, this.oProject.VariableInfo, this.oProject.DemographicData, this.oProject.TaskListInfo,
                    this.oProject.RespondentFilterInfo, this.oProject.RespondentWeightInfo))
                {
                    frm.ShowDialog(this);
                }
            };
            this.viewModelSettings.ExportBuild += m =>
            {
                using (SaveFileDialog dlg = new SaveFileDialog { Filter = "CSV files (*.csv)|*.csv", InitialDirectory = this.ProjectFolder })
                {
                    // Export runs only after OK is pressed. A false return, not an exception, is
                    // what brings up the failure message.
                    if (dlg.ShowDialog(this) == DialogResult.OK && !BuildExport.Export(dlg.FileName, this.oProject.DataInfo, this.oProject.DemographicData, this.oProject.TaskListInfo,
                        this.oProject.RespondentFilterInfo, this.oProject.RespondentWeightInfo, this.oProject.VariableInfo, m, License, Settings, this.oProgress))
                    {
                        MessageBox.Show("The build could not be exported.", "Export Build", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                }
            };
        }
    }
}
