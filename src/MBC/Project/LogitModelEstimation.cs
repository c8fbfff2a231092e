/*
 * Runs one logit estimation. The static Estimate method creates an instance, fills it with labels,
 * groups, constraints and the qualifying respondents read from a Build, and writes a weighted
 * summary of tasks and choices. It then passes the instance to Logit.Estimate, which reads it
 * through ILogitDataProvider and ILogitSettings. On success the utilities, report, model settings
 * and filter summary go into a new utility archive. Settings properties read through to
 * Model.LogitSettings, and respondent access reads the kept list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using BRASATEC;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.IO;
using BRASATEC.MBC.Logit;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBC.Build;


namespace BRASATEC.MBC.Project
{
    public class LogitModelEstimation : ILogitDataProvider, ILogitSettings
    {
        /// <summary>
        /// Throws when no respondent with tasks is kept. When Logit.Estimate returns false, nothing
        /// is archived and the method returns without error.
        /// </summary>
        public static void Estimate(IModel model, IMBCProject project, IUtilityManager utilities, ILicense license, long lBuildSize, ILogitProgress progress)
        {
            LogitModelEstimation oLogit = new LogitModelEstimation();
            oLogit.Project = project;
            oLogit.Model = model;
            oLogit.lstRespondents = new RespondentList(lBuildSize);

            // Select is lazy, so VariableLabels re-runs StripReturns each time it is enumerated:
            // once here by Count() and again later for the utilities header row.
            oLogit.VariableLabels = BRASATEC.MBC.Build.Build.CreateVariableLabelList(oLogit.Project.VariableInfo, oLogit.Model).Select(s => s.StripReturns());
            oLogit.NumVariables = oLogit.VariableLabels.Count();
            oLogit.VariableGroups = BRASATEC.MBC.Build.Build.CreateVariableGroupList(oLogit.Project.VariableInfo, oLogit.Model);
            oLogit.Constraints = BRASATEC.MBC.Build.Build.CreateConstraintList(oLogit.Project.VariableInfo, oLogit.Model, oLogit.Model.ConstraintInfo);

            // The chained assignment stores the Build in the field as well, and the using block
            // disposes it only after estimation and archiving finish.
            using (Build.Build oBuild = oLogit.Build = BRASATEC.MBC.Build.Build.Open(oLogit.Project.DataInfo, oLogit.Project.DemographicData, oLogit.Project.TaskListInfo, oLogit.Project.RespondentFilterInfo, oLogit.Project.RespondentWeightInfo, null, oLogit.Project.VariableInfo, oLogit.Model, new LogitProgressAdapter(progress)))
            {
                // There is one slot per category of the dependent variable, indexed by position in
                // each task's Y. Y must therefore have no more entries than the category count.
                double[] dTotalChoices = new double[project.VariableInfo.GetVariableCategoryCount(model.DependentVariable)];
                double dTotalRespondents = 0;
                double dTotalTasks = 0;
                BuildRespondent oRespondent = oBuild.GetNextRespondent();

                int iIndex = 0;
                // The limit counts only respondents that are kept, not every respondent the Build
                // returns.
                int iRespondentLimit = license.GetLimit("MaxRespondents");
                while (oRespondent != null)
                {
                    // USE RESPONDENT CHECK
                    if (oRespondent.Tasks != null && oRespondent.Tasks.Length > 0)
                    {
                        // Tasks are weighted per respondent; for example, 4 tasks at weight 1.5
                        // add 6 to dTotalTasks.
                        dTotalTasks += oRespondent.Tasks.Length * oRespondent.Weight;

                        foreach (BuildRespondent.Task oTask in oRespondent.Tasks)
                        {
                            for (int i = 0; i < oTask.Y.Length; i++)
                            {
                                dTotalChoices[i] += oTask.Y[i] * oRespondent.Weight;
                            }
                        }
                        dTotalRespondents += oRespondent.Weight;
                        oLogit.lstRespondents.Add(oRespondent);
                        iIndex++;

                        // The check runs after the respondent is added, so a limit of 100 keeps
                        // exactly the first 100 qualifying respondents.
                        if (iIndex >= iRespondentLimit)
                            break;
                    }

                    oRespondent = oBuild.GetNextRespondent();
                }
                
                StringBuilder sbBuildReport = new StringBuilder();
                sbBuildReport.AppendLine("Run includes {0} respondents ({1} weighted).", iIndex, dTotalRespondents.ToString("f2"));
                sbBuildReport.AppendLine();
                // The average is weighted tasks over weighted respondents; for example, 60 over 10
                // prints 6.0.
                sbBuildReport.AppendLine("{0} tasks are included in this model, for a weighted average of {1} tasks per respondent.", dTotalTasks, (dTotalTasks / dTotalRespondents).ToString("f1"));
                sbBuildReport.AppendLine();
                sbBuildReport.AppendLine("Total number of choices in each response category:");
                sbBuildReport.AppendLine("Category  Frequency  Percent");
                sbBuildReport.AppendLine("-----------------------------------------------------");
                for (int i = 0; i < dTotalChoices.Length; i++)
                {
                    // Categories print 1-based, and Percent is the share of weighted tasks; for
                    // example, 30 choices of 60 tasks prints 50.00%.
                    sbBuildReport.AppendLine("{0,8}  {1,9}  {2,6}%", i+1, dTotalChoices[i].ToString("f1"), (dTotalChoices[i] / dTotalTasks * 100).ToString("f2"));
                }
                sbBuildReport.AppendLine();
                sbBuildReport.AppendLine();
                oLogit.BuildReport = sbBuildReport.ToString();
                
                 // The report is stored before this check, but throwing here stops the run before
                 // estimation, so no archive is created.
                 if (iIndex == 0)
                    throw new Exception("There were no respondents included in the build.  Please check task filters, respondent filters, and conditional dependent variables.");

                double[] dUtilities = null;
                string strReport = string.Empty;
                // Logit.Estimate reads this instance's settings and respondents and fills
                // dUtilities and strReport through ref. Only a true result leads to archiving.
                if (BRASATEC.MBC.Logit.Logit.Estimate(oLogit, progress, ref dUtilities, ref strReport) == true)
                {
                    UtilityArchiveInfo oInfo = new UtilityArchiveInfo()
                    {
                        Generator = "Logit",
                        Project = Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
                        DependentVariable = oLogit.Model.DependentVariable,
                        Created = DateTime.Now
                    };

                    string strLabel = string.Format("{0} (Logit) {1}", project.VariableInfo.GetVariableLabel(model.DependentVariable), oInfo.Created.ToString("dMMMyyyy HHmm"));
                    // The label names an archive, so characters invalid in file names or paths are
                    // removed before a unique label is requested.
                    strLabel = new string(strLabel.Where(c => !Path.GetInvalidFileNameChars().Contains(c) && !Path.GetInvalidPathChars().Contains(c)).ToArray<char>());
                    strLabel = utilities.RequestUniqueArchiveLabel(strLabel);
                    
                    using (BRASATECArchive oArchive = utilities.CreateArchive(strLabel))
                    {
                        // The archive holds the run info, the serialized model, the utilities, the
                        // estimation report and the filter summary.
                        oArchive.AddFile(utilities.DefaultProjectIDFile, oInfo.ToString(), System.Text.Encoding.UTF8, str => true);
                        oArchive.AddFile(utilities.DefaultSettingsFile, model.SerializeModel(), Encoding.UTF8, str => true);

                        StringBuilder sbUtils = new StringBuilder();
                        // The utilities file has a header row of labels and one row of values.
                        // InvariantCulture keeps '.' as the decimal mark and uses its list
                        // separator.
                        sbUtils.AppendLine(BRASATEC.Data.IO.CSVFile.FormatLine(oLogit.VariableLabels, System.Globalization.CultureInfo.InvariantCulture, true));
                        sbUtils.AppendLine(string.Join(System.Globalization.CultureInfo.InvariantCulture.TextInfo.ListSeparator, dUtilities.Select(d => d.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()));
                        oArchive.AddFile(utilities.DefaultUtilitiesFile, sbUtils.ToString(), Encoding.UTF8, str => true);
                        oArchive.AddFile("report.txt", strReport, Encoding.UTF8, str => true);

                        sbUtils.Clear();
                        sbUtils.AppendLine(oLogit.Project.TaskListInfo.GetSummary(true));
                        sbUtils.AppendLine(oLogit.Project.RespondentFilterInfo.GetFilterSummary(true, oLogit.Project.DemographicData));
                        // A weighting variable of 0 means none. Otherwise the value is 1-based, so
                        // 1 is subtracted to get the demographic label index.
                        if (oLogit.Project.RespondentWeightInfo.GetRespondentWeightingVariable() != 0)
                            sbUtils.AppendLine("Respondent weighting variable: {0}", oLogit.Project.DemographicData.GetDemographicLabel(oLogit.Project.RespondentWeightInfo.GetRespondentWeightingVariable() - 1));
                        oArchive.AddFile("filters.txt", sbUtils.ToString(), Encoding.UTF8, str => true);

                        oArchive.Save();
                    }

                    // The status is updated only after the archive has been saved and disposed.
                    utilities.UpdateStatus();
                }
            }
        }




        #region ILogitDataProvider Members

        public double StepValue
        {
            get { return Model.LogitSettings.StepValue; }
        }

        public int MaxIterations
        {
            get { return Model.LogitSettings.MaxIterations; }
        }

        public double ConvergenceLimit
        {
            get { return Model.LogitSettings.ConvergenceLimit; }
        }

        public bool UseRespondentWeights
        {
            get { return Model.LogitSettings.UseRespondentWeights; }
        }

        public int[][] Constraints { get; private set; }

        public string BuildReport { get; private set; }

        public IEnumerable<string> VariableLabels { get; private set; }

        public int NumVariables { get; private set; }

        public int[] VariableGroups { get; private set; }

        private IMBCProject Project;

        private IModel Model;

        /// <summary>
        /// Counts only respondents kept by Estimate's loop, so GetRespondent accepts indices from 0
        /// to NumRespondents - 1.
        /// </summary>
        public int NumRespondents
        {
            get { return lstRespondents.Count; }
        }

        public BuildRespondent GetRespondent(int idx)
        {
            return lstRespondents[idx];
        }

        private Build.Build Build;
        private RespondentList lstRespondents;
        #endregion
    }
}
