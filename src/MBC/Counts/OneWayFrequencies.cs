using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using BRASATEC.Analysis;
using BRASATEC.Data;
using BRASATEC.Data.MBC;

namespace BRASATEC.MBC.Counts
{
    /// <summary>
    /// Generate a report showing the one-way frequencies of each variable in the data file.
    /// </summary>
    public class OneWayFrequencies
    {
        /// <summary>
        /// Generates the report.  This is the only public member of the class
        /// </summary>
        /// <param name="license">The license.  It contains information about limitations.</param>
        /// <param name="data">The data.  Used to open the data files.</param>
        /// <param name="demographics">The demographics.  Used to read the demographic file.</param>
        /// <param name="varinfo">The information about variables in the data.</param>
        /// <param name="tasklist">The information about what tasks are to be included in the analysis.</param>
        /// <param name="respfilter">The filter on which respondents should be included.</param>
        /// <param name="respweights">Information about how to weight respondents.</param>
        /// <param name="reportgrid">The report grid that displays the output.</param>
        /// <param name="appsettings">Information about the way that values should be displayed.</param>
        /// <param name="progress">Used to show the progress to the user and for canceling the operation.</param>
        public static void Run(BRASATEC.Application.Licensing.ILicense license, 
                               IData data, 
                               IDemographicData demographics, 
                               IVariableInfo varinfo, 
                               ITaskListInfo tasklist, 
                               IRespondentFilterInfo respfilter, 
                               IRespondentWeightInfo respweights, 
                               IReportGrid reportgrid, 
                               BRASATEC.Application.IApplicationSettings appsettings, 
                               BRASATEC.Application.IProgressMeter progress)
        {
            // Stays false until every count has been read and both zero checks have passed. The
            // finally block only calls FinishedWriting when this is true, so a failure or cancel
            // during reading never closes a report that was never begun.
            bool generatedreport = false;

            // An OperationCanceledException from either cancel check ends the run quietly. Any
            // other exception passes through the finally block to the caller.
            try
            {
                // During reading, each respondent only moves a step counter and no bar is shown,
                // since the total number of respondents is not known before the file is read. The
                // bar is switched on later for the report phase, when the variable count gives a
                // fixed range.
                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();

                // This count sizes the results array and the per-task variable check. Every task
                // row must hold exactly this many values.
                int varcnt = varinfo.VariableCount;

                // The results array contains the result counts for categorical variables.  This array contains
                // no results for continuous variables.
                // Each item in the array is an array of the counts for the categories of the variable.
                double[][] results = new double[varcnt][];

                // The outer loop is for each variable
                for(int v = 0; v < varcnt; v++)
                {
                    // A null entry marks a continuous variable. The report loop skips those same
                    // variables by testing the type, so a null entry is never indexed.
                    if(varinfo.GetVariableType(v) == VariableType.IndependentContinuous)
                        // Continuous variables have no categories so there are no results for this variable
                        results[v] = null;
                    else
                        // Categorical variables need to store result counts for each category.  Since none of the categories is missing,
                        // the size of the array will match the size of the category arrays in the variable information array.
                        results[v] = new double[varinfo.GetVariableCategoryCount(v)];
                }

                // This is used as a counter for how many respondents were included in the analysis.
                int respincluded = 0;

                // This is used to keep track of the weighted number of respondents
                double weightedrespondents = 0D;

                // This is used as a counter for how many tasks were included in the ananlysis
                int tasksincluded = 0;

                // This is used to keep track of the weighted number of tasks
                double weightedtasks = 0D;

                // Open up the data file for reading.
                using (IDataFile f = data.OpenDataFile())
                {
                    // If the demographics have been uploaded by the user, then we need to read them in before we read the respondent file.
                    if(demographics.IsDemographicDataAvailable)
                    {
                        // Read the demographic file.  This sets up the demographics object to be usable for getting
                        // demographic information about individual respondents.
                        demographics.ReadDemographicFile(progress);

                        // If a respondent filter is defined, then we need to be sure that the demographic variables in the filter
                        // actually exist.
                        if(respfilter != null &&
                           respfilter.Enabled == true &&
                           respfilter.FilterVariables.Where(fv => fv > demographics.DemographicLabels.Count()).Count() > 0)
                            throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                    }

                    // This is used to get a new respondent.
                    Respondent r = new Respondent();

                    // Note that we do not write the beginning of the report until after we finish opening files.  That's because
                    // we can only have one open file in Excel at a time.  The data and demographic files are Excel files and if we
                    // are writing to Excel at the time we open the Excel data file, it won't be possible to have both open because
                    // they both use the default interop class and can only have one open at a time.

                    // Read in the information about how many respondents we are supposed to process.
                    int maxrespondents = license.GetLimit("MaxRespondents");

                    // We read in each respondent
                    while (f.ReadNextRespondent(out r))
                    {
                        // We always give the respondent a weight
                        double respweight = 1D;

                        // If the demographic information is available, we can check to be sure
                        // that the respondent qualifies and look up their demographic information.
                        if (demographics.IsDemographicDataAvailable)
                        {
                            // The filter and weight are only looked up when demographic data is
                            // available. Without it, every respondent is counted with a weight of
                            // 1 and the filter is not applied.
                            double[] demorow = null;

                            // Get the demographic respondent information for this respondent
                            if (demographics.GetRespondent(r.RespondentID, out demorow) == false)
                                // Generate an error if the respondent doesn't show up in the demographic file.
                                throw new Exception(string.Format("A respondent ({0}) could not be located in the demographics file.", r.RespondentID));

                            // Check the filter on the respondent to see if they are supposed to be included or not.
                            // Skip respondents that don't match the filter.
                            if (respfilter != null && respfilter.IsQualified(demorow) == false)
                                continue;

                            // Get the weight for the respondent
                            respweight = respweights.GetRespondentWeight(demorow);
                        }

                        // Increment the respondent counter
                        respincluded++;

                        // Increment the weighted respondent counter
                        weightedrespondents += respweight;

                        // Update the progress bar
                        progress.IncrementPosition(string.Format("Reading respondent {0}...", r.RespondentID));


                        // This loop is over each task.
                        for (int t = 0; t < r.Tasks.Length; t++)
                        {
                            // Only include respondents whose task is marked as included in the tasklist object.
                            if (tasklist.GetIncludeTask(t) == true)
                            {
                                // Each included task counts once, but its weight is that of its
                                // respondent. A respondent with weight 2 and three included tasks
                                // adds 3 to tasksincluded and 6 to weightedtasks.
                                tasksincluded++;
                                weightedtasks += respweight;

                                // This should never happen unless the project data doesn't match the data file given.
                                if (r.Tasks[t].Variables.Length != varcnt)
                                    throw new Exception("The data file has a different number of variables than the project has defined.");

                                // This loop is over each variable.
                                for (int i = 0; i < varcnt; i++)
                                {
                                    // double.Epsilon marks an empty cell, so that variable adds
                                    // nothing for this task. Continuous values are never counted.
                                    if (r.Tasks[t].Variables[i] != double.Epsilon &&
                                        varinfo.GetVariableType(i) != VariableType.IndependentContinuous)
                                    {
                                        // In theory, there should not be any fractional values in a categorical variable.  If there are, then
                                        // there is a problem with the data.
                                        if (r.Tasks[t].Variables[i] % 1 != 0)
                                            throw new Exception("The data file has a non-integer value in a categorical variable.");

                                        // A dependent variable counts only if its controlling
                                        // variable, in the same task, took one of the allowed
                                        // categories.
                                        if(varinfo.DoesDependencyExist(i) == true)
                                        {
                                            // If there is a dependency, then we need to make sure that the dependency was on this task.
                                            // Only update counts when the dependency is met.
                                            int depvarindex = -1;
                                            // GetDependency fills both values through ref.
                                            // depvarcats holds zero-based category indices.
                                            int[] depvarcats = null;

                                            varinfo.GetDependency(i, ref depvarindex, ref depvarcats);

                                            // The controlling value is converted with the same
                                            // minus-one rule as the counted value. A value of 3
                                            // matches when 2 is in depvarcats.
                                            if(depvarcats.Contains(Convert.ToInt32(r.Tasks[t].Variables[depvarindex]) - 1) == false)
                                                // Continue will skip this variable so we don't end up counting it.
                                                continue;
                                        }

                                        // The value of the variable must be converted to an index in the results array.
                                        // We do this by subtracting 1 from it.
                                        int index = Convert.ToInt32(r.Tasks[t].Variables[i]) - 1;

                                        // We increment the count for this variable,category.
                                        results[i][index] += respweight;
                                    }
                                }
                            }
                        }

                        // Update the progress bar when we are done analyzing each respondent.
                        // Cancel will throw an exception which we are catching and using to cancel without displaying an error.
                        if (progress.CheckForCancel() == true)
                            throw new OperationCanceledException();

                        // If we've exceeded the license limit on how many respondents we're supposed to use, break out
                        // before reading the next respondent.
                        if (respincluded >= maxrespondents)
                            break;
                    }
                }

                // If the number of respondents at the end is still zero, it means that we either didn't find any matches for the filter
                // or the data file was empty.  Either by logic or by mistake, throw an error to notify the user.
                if (respincluded == 0)
                    throw new Exception("There were no included respondents.  Please check the respondent filter and the data file.");

                // A respondent can be counted while all of their tasks are excluded by the task
                // list. This check stops the percentages further down from dividing by a zero task
                // weight.
                if (tasksincluded == 0)
                    throw new Exception("There were no tasks for any respondent.  Please check the task filter and the data file.");

                // Remember that we have started writing a report so that we can properly finish it
                generatedreport = true;

                // Write the beginning of the report.
                reportgrid.BeginWriting(true, "One Way Frequencies");

                // Write the header for the report
                reportgrid.Write("Frequencies for All Variables", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                // Every Write fills one cell and moves across the row. LineFeed starts a new row,
                // and a count of 2 also leaves one blank row.
                reportgrid.LineFeed(2);

                reportgrid.Write("Respondents Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.LeftBorder | ReportGridCellStyles.RightBorder);
                // Shows the unweighted count. It is capped by the MaxRespondents licence limit,
                // because reading stops once the limit is reached.
                reportgrid.Write(respincluded, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.LineFeed(1);

                reportgrid.Write("Total Number of Choice Tasks", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.LeftBorder | ReportGridCellStyles.RightBorder);
                reportgrid.Write(tasksincluded, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.LineFeed(1);

                reportgrid.Write("Average Number of Choice Tasks per Respondent", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.LeftBorder | ReportGridCellStyles.RightBorder);
                // Unweighted tasks per included respondent. For example, 120 tasks across 10
                // respondents gives 12. respincluded has already been checked to be above zero.
                double avgtasks = ((double)tasksincluded) / ((double)respincluded);
                reportgrid.Write(avgtasks, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.LineFeed(1);

                // This section shows which tasks were included in the analysis.
                reportgrid.Write("Tasks Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.LeftBorder | ReportGridCellStyles.RightBorder);

                // There's no way to get all the tasks with writing out one big string.  We are first
                // assuming they all are and then if not we are writing them out using this string builder.
                bool alltasks = true;
                // Each included task is added to the list as ", n" with its number starting from
                // 1. For example, tasks 0 and 2 give ", 1, 3".
                StringBuilder tasks = new StringBuilder();

                // For each task, check to see if it was included.
                for (int i = 0; i < tasklist.GetTaskCount(); i++)
                {
                    // This walks every task in the task list, not only the tasks a respondent had.
                    // tasksincluded being above zero shows at least one task is marked, so the
                    // builder holds a leading ", " that can be removed.
                    if (tasklist.GetIncludeTask(i) == true)
                        // If we include it, then add it to the string
                        tasks.AppendFormat(", {0}", i + 1);
                    else
                        // Otherwise, we know that it can't be all tasks so we record that info
                        alltasks = false;
                }

                // Remove the first ", " from the beginning of the string since it is not needed.
                tasks.Remove(0, 2);

                // If all tasks are included, write the word "All".  otherwise, write the list of tasks separated by commas.
                if (alltasks == false)
                    reportgrid.Write(tasks.ToString(), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                else
                    reportgrid.Write("All", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                
                reportgrid.LineFeed(1);

                reportgrid.Write("Respondents Weighted by", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.LeftBorder | ReportGridCellStyles.RightBorder);

                // Stays "None" when the weighting variable is 0. A nonzero value is a demographic
                // variable number that starts at 1, so 1 maps to label index 0.
                string weightvar = "None";

                // Get the current respondent weighting
                int respweightvar = respweights.GetRespondentWeightingVariable();

                // If the weighting definition is anything other than 0, it is the index of the demographic variable
                // that is being used for weighting.  We can get the label from the demographic info object.
                if (respweightvar != 0)
                    weightvar = demographics.GetDemographicLabel(respweightvar - 1);
                
                reportgrid.Write(weightvar, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.LineFeed(1);

                reportgrid.Write("Weighted Respondents", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.LeftBorder | ReportGridCellStyles.RightBorder);
                // This is the sum of respondent weights. It equals Respondents Included when no
                // demographic data is present.
                reportgrid.Write(weightedrespondents, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.LineFeed(2);

                // Turn on the progress bar display and initialize it to show the total number of variables that are being gone through.
                progress.EnableVisualProgress(true);
                // The bar runs from 0 to the variable count in steps of 1. Each variable,
                // continuous or not, moves it one step.
                progress.SetParameters(0, varcnt, 1);
                progress.SetPosition(0, "");

                for (int v = 0; v < varcnt; v++)
                {
                    progress.IncrementPosition(string.Format("Generating report for {0}...", varinfo.GetVariableLabel(v)));

                    if (varinfo.GetVariableType(v) != VariableType.IndependentContinuous)
                    {
                        reportgrid.Write(string.Format("Summary Frequencies for {0}", varinfo.GetVariableLabel(v)), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                        reportgrid.LineFeed(1);

                        // Write the header for the category columns
                        reportgrid.Write("Category", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder | ReportGridCellStyles.RightBorder);
                        // Every category row below writes the same four cells, in this order, so
                        // that they line up with these headers.
                        reportgrid.Write("Value", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder | ReportGridCellStyles.RightBorder);
                        reportgrid.Write("Frequency", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder | ReportGridCellStyles.RightBorder);
                        reportgrid.Write("Percentage", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder | ReportGridCellStyles.RightBorder);
                        reportgrid.LineFeed(1);

                        // Write the counters for the categories.
                        for (int c = varinfo.GetVariableCategoryCount(v), vc = 0; vc < c; vc++)
                        {
                            // Dependent categories never include the offstate because it's not a choice the respondent had.
                            if(varinfo.GetVariableType(v) != VariableType.Dependent ||
                               varinfo.GetVariableCategoryOffstate(v, vc) == false)
                            {
                                // Writes one row per category, except off-state categories of
                                // dependent variables. Their counts are still collected in results
                                // but never shown.
                                reportgrid.Write(varinfo.GetVariableCategoryLabel(v, vc), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);

                                if (varinfo.GetVariableType(v) == VariableType.Dependent)
                                    // Dependent categories have no values
                                    reportgrid.Write("N/A", StringAlignment.Far);
                                else
                                    reportgrid.Write(varinfo.GetVariableCategoryValue(v, vc), StringAlignment.Far);

                                // The array slot here matches the category index. That is because
                                // a data value n was stored at index n - 1.
                                reportgrid.Write(results[v][vc], StringAlignment.Far);

                                // Calculate the percentage that this count is of the total
                                double perc = (results[v][vc] / weightedtasks) * 100;

                                reportgrid.Write(perc, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                reportgrid.LineFeed(1);
                            }
                        }

                        reportgrid.LineFeed(1);

                        // Check for cancel when we are done writing each variable.
                        // Cancel will throw an exception which we are catching and using to cancel without displaying an error.
                        if (progress.CheckForCancel() == true)
                            throw new OperationCanceledException();
                    }
                }
            }
            catch(OperationCanceledException)
            {
                // This is thrown when the user clicks Cancel.  If we catch it, then we don't display an error.
                // It is okay that this is empty.
            }
            finally
            {
                // If we got far enough to start writing the report, we need to be sure to stop
                // the report writing.  Otherwise, Excel will be confused about what to do when we try to
                // finish writing an Excel file.
                if(generatedreport == true)
                    reportgrid.FinishedWriting();

                // Runs on success, on cancel and on error, so the progress display always ends.
                progress.End();
            }
        }
    }
}
