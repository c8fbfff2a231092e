/*
 * Turns the counts view's RunCounts request into one of three reports, chosen by the view's report
 * type. Each report reads the current project's data, demographics, variables, tasks, filters and
 * weights, and writes its output back into the counts view using the shared progress meter.
 */
using System;
using System.Windows.Forms;
using BRASATEC.MBC.Counts;
using BRASATEC.MBC.Project;

namespace BRASATEC.Forms.Controls.MBC
{
    public partial class ProjectView
    {
        /// <summary>
        /// Runs the report the counts view asks for, into the view itself.
        /// </summary>
        private void viewCounts_RunCounts(object sender, EventArgs e)
        {
            IMBCProject p = this.oProject;
            // The p-value thresholds and the number of top combinations come from the project's
            // counts settings. They are read once, before the report starts.
            ICountsSettings cs = p.CountsSettingsInfo;
            try
            {
                // A report type that matches no case runs nothing and shows no message.
                switch (this.viewCounts.ReportType)
                {
                    case CountsReportType.OneWayFrequencies:
                        OneWayFrequencies.Run(License, p.DataInfo, p.DemographicData, p.VariableInfo, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo,
                            this.viewCounts, Settings, this.oProgress);
                        break;
                    case CountsReportType.EffectsIVonDV:
                        EffectsIVonDV.Run(License, p.DataInfo, p.DemographicData, p.VariableInfo, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo,
                            this.viewCounts.SelectedDependentVariables, cs.RelationshipPThreshold, cs.NonLinearityPThreshold, this.viewCounts, Settings, this.oProgress);
                        break;
                    case CountsReportType.MostFreqCombo:
                        MostFreqCombo.Run(License, p.DataInfo, p.DemographicData, p.VariableInfo, p.TaskListInfo, p.RespondentFilterInfo, p.RespondentWeightInfo,
                            cs.TopCombinationsToDisplay, this.viewCounts, Settings, this.oProgress);
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception from any report is shown as a message box with its text only, and
                // is not rethrown.
                MessageBox.Show(this, ex.Message, "Counts", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
    }
}
