/*
 * Runs HB estimation for one model and writes its results into a new utility archive. Estimate
 * builds an instance that serves as both the respondent source and the settings source for
 * MBCHB.Estimate. It fills the labels, groups, constraints and output flags, then reads
 * respondents from a Build into a RespondentList, up to the license limit. If estimation succeeds,
 * it reads every draw back from the estimator. It writes a draws CSV, a per-respondent points CSV,
 * mean betas, the report, a filter summary and any optional alpha, covariance and log files into
 * the archive.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BRASATEC.Analysis.HB;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data.HB;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.HB;
using BRASATEC.MBC.Models;
using BRASATEC.MBC.Utilities;

namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// Most settings properties read Model.HBSettings each time they are called. The remaining
    /// values have private setters and are filled once by Estimate before estimation starts.
    /// </summary>
    public class HBModelEstimation : IHBDataProvider, IHBSettings, IDisposable
    {
        private IMBCProject Project;
        private IModel Model;
        private BRASATEC.MBC.Build.Build Build;

        /// <summary>
        /// Holds the kept respondents in the order they were read. GetRespondent and the
        /// draw-saving loop both index into it.
        /// </summary>
        private RespondentList lstRespondents;

        public static void Estimate(IModel model, IMBCProject project, IUtilityManager utilities, ILicense license, IApplicationSettings appsettings, Dictionary<string, long> dicMemoryRequirements, IHBProgress progress)
        {
            using (HBModelEstimation instance = new HBModelEstimation())
            {
                instance.Project = project;
                instance.Model = model;

                // dicMemoryRequirements must contain a "build" entry, which sets the size given to
                // the respondent list.
                instance.lstRespondents = new RespondentList(dicMemoryRequirements["build"]);

                // Select is deferred, so StripReturns runs again each time VariableLabels is
                // enumerated, including by each Count() call.
                instance.VariableLabels = BRASATEC.MBC.Build.Build.CreateVariableLabelList(instance.Project.VariableInfo, instance.Model).Select(s => s.StripReturns());
                // NumVariables sets the length of meanBetaSum and pointSum when the draws are
                // saved.
                instance.NumVariables = instance.VariableLabels.Count();
                instance.VariableGroups = BRASATEC.MBC.Build.Build.CreateVariableGroupList(instance.Project.VariableInfo, instance.Model);

                instance.Constraints = BRASATEC.MBC.Build.Build.CreateConstraintList(instance.Project.VariableInfo, instance.Model, instance.Model.ConstraintInfo);
                
                // appsettings must also implement IGraphData and IOptionalFiles for these lines to
                // succeed.
                instance.GraphData = ((IGraphData)appsettings).GraphData;
                var optionalFiles = appsettings as IOptionalFiles;
                instance.ALP = optionalFiles.GetFileOption("ALP");
                instance.PRC = optionalFiles.GetFileOption("PRC");
                instance.LOG = optionalFiles.GetFileOption("LOG");

                // The Build is disposed when this block ends, after both estimation and archive
                // writing have finished.
                using (instance.Build = BRASATEC.MBC.Build.Build.Open(instance.Project.DataInfo, instance.Project.DemographicData, instance.Project.TaskListInfo, instance.Project.RespondentFilterInfo, instance.Project.RespondentWeightInfo,
                    instance.Model.HBSettings.AlphaMatrixInfo, instance.Project.VariableInfo, instance.Model, new HBProgressAdapter(progress)))
                {

                    var pair = instance.Build.GetNextRespondent();
                    int numRespondents = 0;
                    int maxRespondents = license.GetLimit("MaxRespondents");
                    // GetNextRespondent returns null when no respondents remain. Respondents
                    // without tasks are skipped and not counted. Reading stops at the license
                    // limit: with a limit of 250 and 300 usable respondents, only the first 250
                    // are kept.
                    while (pair != null)
                    {
                        if (pair.Tasks != null && pair.Tasks.Length > 0)
                        {
                            instance.lstRespondents.Add(pair);
                            numRespondents++;
                            if (numRespondents >= maxRespondents)
                                break;
                        }
                        pair = instance.Build.GetNextRespondent();
                    }

                    if (numRespondents == 0)
                    {
                        throw new Exception("There were no respondents included in the build.  Please check task filters, respondent filters, and conditional dependent variables.");
                    }

                    IHBUtilities hbEstimator = null;

                    string reportText = string.Empty;
                    string alphaFile = string.Empty;
                    string priorCovarianceFile = string.Empty;
                    string logFile = string.Empty;

                    // MBCHB.Estimate reads respondents and settings through this instance. It
                    // returns the estimator and the paths of any files it wrote.
                    EstimationResult result = MBCHB.Estimate(instance, progress, out hbEstimator, out reportText, out alphaFile, out priorCovarianceFile, out logFile);

                    // When estimation does not succeed, no archive is made, but the estimator's
                    // files are still deleted below.
                    if (result == EstimationResult.Success)
                    {
                        UtilityArchiveInfo settings = new UtilityArchiveInfo()
                        {
                            Generator = "HB",
                            Project = Path.GetFileNameWithoutExtension(project.GetProjectFileName()),
                            DependentVariable = instance.Model.DependentVariable,
                            Created = DateTime.Now
                        };

                        // The label is the dependent variable's label, then "(HB)", then the
                        // creation time formatted as day, abbreviated month, year, hours and
                        // minutes.
                        string orignalLabel = string.Format("{0} (HB) {1}", project.VariableInfo.GetVariableLabel(model.DependentVariable), settings.Created.ToString("dMMMyyyy HHmm"));
                        // Characters not allowed in file names or paths are dropped, because the
                        // label is used to name the archive.
                        orignalLabel = new string(orignalLabel.Where(c => !Path.GetInvalidFileNameChars().Contains(c) && !Path.GetInvalidPathChars().Contains(c)).ToArray());

                        string label = utilities.RequestUniqueArchiveLabel(orignalLabel);
                        
                        using (var archive = utilities.CreateArchive(label))
                        {
                            archive.AddFile(utilities.DefaultProjectIDFile, settings.ToString(), Encoding.UTF8, str => true);
                            archive.AddFile(utilities.DefaultSettingsFile, model.SerializeModel(), Encoding.UTF8, str => true);

                            // The estimator is reset before its respondents and draws are read
                            // back.
                            hbEstimator.Reset();

                            // Respondent k in the estimator is paired with lstRespondents[k] to
                            // get its ID.
                            int numRespondents2 = hbEstimator.GetNumRespondents();
                            int numDraws = hbEstimator.GetNumDraws();

                            string csvPathUtilities = Path.GetTempFileName();
                            string csvPathPoints = Path.GetTempFileName();
                            // meanBetaSum adds up every utility over all respondents and all
                            // draws.
                            double[] meanBetaSum = new double[instance.NumVariables];
                            using (StreamWriter swUtilities = new StreamWriter(csvPathUtilities, false, Encoding.UTF8))
                            using (StreamWriter swPoints = new StreamWriter(csvPathPoints, false, Encoding.UTF8))
                            {
						        List<string> headerLine = new List<string>();
                                headerLine.AddRange(new string[] { "Respondent", "Draw", "RLH" });
						        headerLine.AddRange(instance.VariableLabels);
                                swUtilities.WriteLine(BRASATEC.Data.IO.CSVFile.FormatLine(headerLine, CultureInfo.InvariantCulture));
                                // The points file uses the same header as the draws file, minus
                                // the Draw column.
                                swPoints.WriteLine(BRASATEC.Data.IO.CSVFile.FormatLine(headerLine.Where(s => s != "Draw"), CultureInfo.InvariantCulture));

						        // pointSum adds up one respondent's utilities over that
						        // respondent's draws. It is set back to zero at the start of each
						        // respondent.
						        double[] pointSum = new double[instance.NumVariables];

                                // The invariant list separator is a comma, which matches the
                                // invariant formatting of the header lines.
                                string separator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;

                                for (int k = 0; k < numRespondents2; k++)
                                {
                                    progress.SetStatusMessage(string.Format("Saving draws ({0}/{1})...", k + 1, numRespondents2), (double)k / numRespondents2);

                                    double sum = 0.0;
                                    pointSum.InitializeZero();
                                    for (int i = 0; i < numDraws; i++)
                                    {
                                        double logLHFunctionValue = 0.0;
                                        double[] utilities2 = new double[instance.VariableLabels.Count()];
                                        hbEstimator.GetDraw(k, i, ref logLHFunctionValue, ref utilities2);
                                        // sum adds up the RLH values over the draws so they can be
                                        // averaged for the points row.
                                        sum += logLHFunctionValue;
                                        for (int j = 0; j < pointSum.Length; j++)
                                        {
                                            pointSum[j] += utilities2[j];
                                            meanBetaSum[j] += utilities2[j];
                                        }

                                        // Writes a draws row: respondent ID, a draw number
                                        // starting at 1, RLH, then the utilities written on the
                                        // next line.
                                        swUtilities.Write("{0}{3}{1}{3}{2}{3}", instance.lstRespondents[k].ID, i + 1, logLHFunctionValue.ToString(CultureInfo.InvariantCulture), separator);
                                        swUtilities.WriteLine(string.Join(separator, utilities2.Select(d => d.ToString(CultureInfo.InvariantCulture))));
                                    }

                                    // Writes a points row with the averages over the draws: two
                                    // draws with RLH values 0.4 and 0.6 give 0.5.
                                    swPoints.Write("{0}{2}{1}{2}", instance.lstRespondents[k].ID, (sum / numDraws).ToString(CultureInfo.InvariantCulture), separator);
                                    swPoints.WriteLine(string.Join(separator, pointSum.Select(d => (d / numDraws).ToString(CultureInfo.InvariantCulture))));
                                }
                            }
                            archive.AddFile(csvPathUtilities, utilities.DefaultUtilitiesFile, str => true);
                            archive.AddFile(csvPathPoints, "points.csv", str => true);

                            StringBuilder csv = new StringBuilder();
                            csv.AppendLine(BRASATEC.Data.IO.CSVFile.FormatLine(instance.VariableLabels, CultureInfo.InvariantCulture));
                            // Each total is divided by draws times respondents: with 100 draws and
                            // 50 respondents, each sum is divided by 5000.
                            csv.AppendLine(string.Join(CultureInfo.InvariantCulture.TextInfo.ListSeparator, meanBetaSum.Select(d => (d / (numDraws * numRespondents2)).ToString(CultureInfo.InvariantCulture))));
                            archive.AddFile("meanbeta.csv", csv.ToString(), Encoding.UTF8, str => true);

                            archive.AddFile("report.txt", reportText, Encoding.UTF8, str => true);

                            // The builder is reused, so it is cleared before the filter summary is
                            // built.
                            csv.Clear();
                            csv.AppendLine(project.TaskListInfo.GetSummary(true));
                            csv.AppendLine(project.RespondentFilterInfo.GetFilterSummary(true, project.DemographicData));
                            archive.AddFile("filters.txt", csv.ToString(), Encoding.UTF8, str => true);

                            // Each optional estimator file is added only if a path was returned
                            // and the file exists.
                            if (!string.IsNullOrEmpty(alphaFile) && File.Exists(alphaFile))
                                archive.AddFile(alphaFile, "alpha.csv", str => true);

                            if (!string.IsNullOrEmpty(priorCovarianceFile) && File.Exists(priorCovarianceFile))
                                archive.AddFile(priorCovarianceFile, "priorcovariances.csv", str => true);

                            if (!string.IsNullOrEmpty(logFile) && File.Exists(logFile))
                                archive.AddFile(logFile, "log.txt", str => true);

                            archive.Save();

                            // Errors while deleting temp files are ignored so that a stray file
                            // does not fail a saved archive.
                            try { File.Delete(csvPathUtilities); File.Delete(csvPathPoints); }
                            catch { }
                        }

                        utilities.UpdateStatus();
                        progress.SetStatusMessage(string.Empty, 1.0);
                    }

                    // Runs whether or not estimation succeeded. Any error while deleting is
                    // ignored.
                    try { File.Delete(alphaFile); File.Delete(priorCovarianceFile); File.Delete(logFile); }
                    catch { }
                }
            }
        }

        public int BurnInIterations
        {
            get { return this.Model.HBSettings.BurnInIterations; }
        }

        public int NumDrawsToSave
        {
            get { return this.Model.HBSettings.SavedDraws; }
        }

        public int SkipDraws
        {
            get { return this.Model.HBSettings.SkipDraws; }
        }

        public int SkipGraph
        {
            get { return this.Model.HBSettings.SkipGraph; }
        }

        /// <summary>
        /// SkipPrinting takes its value from the SkipLog setting.
        /// </summary>
        public int SkipPrinting
        {
            get { return this.Model.HBSettings.SkipLog; }
        }

        public int[][] Constraints { get; private set; }

        public int PriorDegreesOfFreedom
        {
            get { return this.Model.HBSettings.PriorDegreesOfFreedom; }
        }

        public double PriorVariance
        {
            get { return this.Model.HBSettings.PriorVariance; }
        }

        public double TargetAcceptance
        {
            get { return this.Model.HBSettings.TargetAcceptance; }
        }

        public int RandomSeed
        {
            get { return this.Model.HBSettings.RandomSeed; }
        }

        public GraphData GraphData { get; private set; }

        public bool UseCovariates
        {
            get
            {
                return this.Model.HBSettings.AlphaMatrixInfo.Type == AlphaMatrixType.Covariates;
            }
        }

        /// <summary>
        /// Intercept comes first. Each included categorical covariate adds NumCategories - 1
        /// columns; for example, Region with 4 categories gives Region (1) to Region (3). Each
        /// included continuous covariate adds one column under its label. Covariates that are not
        /// included add nothing.
        /// </summary>
        public string[] Covariates
        {
            get
            {
                
                List<string> lst = new List<string>();
                lst.Add("Intercept");
                foreach (CovariateVariableInfo info in Model.HBSettings.AlphaMatrixInfo.CovariateInfo)
                {
                    if (info.Include)
                    {
                        for (int i = 0; i < (info.Type == CovariateType.Categorical ? info.NumCategories - 1 : 1); i++)
                        {
                            if (info.Type == CovariateType.Categorical)
                            {
                                lst.Add(string.Format("{0} ({1})", info.Label, i + 1));
                            }
                            else
                            {
                                lst.Add(info.Label);
                            }
                        }
                    }
                }
                return lst.ToArray();
            }
        }

        /// <summary>
        /// ALP, PRC and LOG come from the optional-file settings read in Estimate.
        /// </summary>
        public bool ALP { get; private set; }

        public bool PRC { get; private set; }

        public bool LOG { get; private set; }

        public IEnumerable<string> VariableLabels { get; private set; }

        public int NumVariables { get; private set; }

        public int[] VariableGroups { get; private set; }

        /// <summary>
        /// Counts only the respondents kept by Estimate, which is at most the license limit.
        /// </summary>
        public int NumRespondents
        {
            get { return this.lstRespondents.Count; }
        }

        public BuildRespondent GetRespondent(int idx)
        {
            return lstRespondents[idx];
        }

        public void Dispose()
        {
            if (lstRespondents != null)
                lstRespondents.Dispose();
        }
    }
}
