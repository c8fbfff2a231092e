/*
 * Reads respondents from the data file, applies the optional demographic filter and weights, and
 * accumulates weighted counts for each included task. The counts are kept at three levels: single
 * dependent-variable categories, pairs of dependent variables, and one combination per task made
 * of all its attributed dependent variables. All three tallies are sorted dictionaries keyed by
 * VarCatPair arrays and compared through CompareVarCatPairArray. The same arrays drive a report of
 * header statistics, a one-way table, one two-way cross table per variable pair, and a second tab
 * listing the top N combinations. Every probability is a weighted count divided by the total
 * weighted task count, shown as a percentage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BRASATEC.Analysis;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using System.Drawing;
using System.Xml.Serialization;
using System.Linq;

namespace BRASATEC.MBC.Counts
{
    public class MostFreqCombo
    {
        public static void Run(ILicense license, IData data, IDemographicData demographics, IVariableInfo varinfo, ITaskListInfo tasklist, IRespondentFilterInfo respfilter, IRespondentWeightInfo respweights, int iTopNResults, IReportGrid reportgrid, IApplicationSettings appsettings, IProgressMeter progress)
        {
            // Becomes true just before BeginWriting, so the finally block closes the report only
            // when writing was started.
            bool bBeganWriting = false;

            try
            {
                // No range is set while respondents are read, so only the text updates; the bar is
                // switched on once the counts are known.
                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();

                int iVariables = varinfo.VariableCount;
                List<int> lstDependentVars = varinfo.DependentVariables.ToList();
                List<int> iaDependentVariableCategories = lstDependentVars.Select(v => varinfo.GetVariableCategoryCount(v)).ToList();
                int iDependentVarCount = lstDependentVars.Count;

                // The comparer compares arrays by content, so a freshly built key with the same
                // pairs reaches the existing entry instead of adding a new one.
                SortedDictionary<VarCatPair[], double> dic1WayCounts = new SortedDictionary<VarCatPair[], double>(new CompareVarCatPairArray());
                SortedDictionary<VarCatPair[], double> dic2WayCounts = new SortedDictionary<VarCatPair[], double>(new CompareVarCatPairArray());
                SortedDictionary<VarCatPair[], double> dicnWayCounts = new SortedDictionary<VarCatPair[], double>(new CompareVarCatPairArray());

                int iTotalRespondents = 0;
                // A respondent adds its weight once here, and once per included task to
                // dTaskTotalWeight. For example, weight 2 with 3 included tasks adds 2 here and 6
                // there.
                double dRespondentTotalWeight = 0;
                int iTotalTasks = 0;
                double dTaskTotalWeight = 0;

                using (IDataFile datafile = data.OpenDataFile())
                {
                    if (demographics.IsDemographicDataAvailable)
                    {
                        demographics.ReadDemographicFile(progress);

                        if (respfilter != null && respfilter.Enabled)
                        {
                            // Filter variable numbers are checked against the label count with >,
                            // so numbers from 1 up to the count are accepted and anything larger
                            // stops the run.
                            if (respfilter.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0)
                            {
                                throw new Exception("A respondent filter is defined for a demographic variable that does not exist in the file.");
                            }
                        }
                    }

                    Respondent resp = new Respondent();

                    // Checked after a respondent is counted, so reading stops once this many
                    // included respondents have been tallied; filtered-out respondents do not
                    // count toward it.
                    int iMaxRespondents = license.GetLimit("MaxRespondents");

                    while (datafile.ReadNextRespondent(out resp))
                    {
                        // Without demographic data every respondent weighs 1 and neither the
                        // filter nor the weights are applied.
                        double dRespondentWeight = 1;
                        if (demographics.IsDemographicDataAvailable)
                        {
                            double[] adDemos;
                            if (!demographics.GetRespondent(resp.RespondentID, out adDemos))
                            {
                                throw new Exception(string.Format("A respondent ({0}) could not be located in the demographics file.", resp.RespondentID));
                            }

                            if (respfilter != null && !respfilter.IsQualified(adDemos))
                            {
                                // Skipped respondents add nothing to the totals or to any count.
                                continue;
                            }

                            dRespondentWeight = respweights.GetRespondentWeight(adDemos);
                        }

                        iTotalRespondents++;
                        dRespondentTotalWeight += dRespondentWeight;

                        progress.IncrementPosition(string.Format("Reading respondent {0}...", resp.RespondentID));

                        for (int i = 0; i < resp.Tasks.Length; ++i)
                        {
                            // The task index is matched against the task list by position;
                            // excluded tasks are neither checked nor counted.
                            if (tasklist.GetIncludeTask(i))
                            {
                                if (resp.Tasks[i].Variables.Length != iVariables)
                                {
                                    throw new Exception("The data file has a different number of variables than the project has defined.");
                                }

                                iTotalTasks++;
                                dTaskTotalWeight += dRespondentWeight;

                                #region One-way Counts

                                foreach (int iDependentVar in lstDependentVars)
                                {
                                    // Values equal to Double.Epsilon mark a variable that has no
                                    // level in this task.
                                    if (resp.Tasks[i].Variables[iDependentVar] != Double.Epsilon)
                                    {
                                        // The stored value becomes the category through
                                        // Convert.ToInt32, which rounds to the nearest integer.
                                        VarCatPair[] array1Way = new VarCatPair[] { new VarCatPair(iDependentVar, resp.Tasks[i].Variables[iDependentVar]) };

                                        if (dic1WayCounts.ContainsKey(array1Way))
                                        {
                                            dic1WayCounts[array1Way] += dRespondentWeight;
                                        }
                                        else
                                        {
                                            dic1WayCounts[array1Way] = dRespondentWeight;
                                        }
                                    }
                                }

                                #endregion

                                #region Two-way Counts

                                if (iDependentVarCount >= 2)
                                {
                                    // Only later-indexed variables are paired with each variable,
                                    // so each unordered pair is counted once. The first element
                                    // always follows the order of lstDependentVars, which the
                                    // two-way report relies on.
                                    for (int iCurrVariable = 0; iCurrVariable < iDependentVarCount - 1; iCurrVariable++)
                                    {
                                        if (resp.Tasks[i].Variables[lstDependentVars[iCurrVariable]] != Double.Epsilon) // is variable attributed?
                                        {
                                            for (int iMatchVariable = iCurrVariable + 1; iMatchVariable < iDependentVarCount; iMatchVariable++)
                                            {
                                                if (resp.Tasks[i].Variables[lstDependentVars[iMatchVariable]] != Double.Epsilon) // is match variable attributed?
                                                {
                                                    VarCatPair[] array2Way = new VarCatPair[] { new VarCatPair(lstDependentVars[iCurrVariable], resp.Tasks[i].Variables[lstDependentVars[iCurrVariable]]),
                                                        new VarCatPair(lstDependentVars[iMatchVariable], resp.Tasks[i].Variables[lstDependentVars[iMatchVariable]]) };

                                                    if (dic2WayCounts.ContainsKey(array2Way))
                                                    {
                                                        dic2WayCounts[array2Way] += dRespondentWeight;
                                                    }
                                                    else
                                                    {
                                                        dic2WayCounts[array2Way] = dRespondentWeight;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                #endregion

                                #region N-way Counts

                                // Builds one key per task from every attributed dependent
                                // variable, so combinations of different lengths are counted
                                // separately.
                                if (iDependentVarCount > 2)
                                {
                                    List<VarCatPair> listOfAttributedVariables = new List<VarCatPair>();
                                    List<bool> lstIsOffstate = new List<bool>();

                                    foreach (int iDependentVar in lstDependentVars)
                                    {
                                        if (resp.Tasks[i].Variables[iDependentVar] != Double.Epsilon)
                                        {
                                            listOfAttributedVariables.Add(new VarCatPair(iDependentVar, resp.Tasks[i].Variables[iDependentVar]));
                                            // Subtracting 0.9 before rounding turns the stored
                                            // 1-based category into a 0-based index. For example,
                                            // 3.0 becomes 2.1 and then 2, which is compared with
                                            // the variable's offstate index.
                                            lstIsOffstate.Add(Convert.ToInt32(resp.Tasks[i].Variables[iDependentVar] - 0.9) == varinfo.GetVariableCategoryOffstate(iDependentVar));
                                        }
                                    }

                                    // Offstate pairs are dropped unless every attributed variable
                                    // is offstate, in which case all of them are kept so the task
                                    // still has a non-empty combination.
                                    if (!lstIsOffstate.All(b => b))
                                    {
                                        listOfAttributedVariables = listOfAttributedVariables.Where((o, iIndex) => !lstIsOffstate[iIndex]).ToList();
                                    }

                                    // A task with no attributed variables gives an empty array,
                                    // which is counted under its own key.
                                    VarCatPair[] arraynWay = listOfAttributedVariables.ToArray();

                                    if (dicnWayCounts.ContainsKey(arraynWay))
                                    {
                                        dicnWayCounts[arraynWay] += dRespondentWeight;
                                    }
                                    else
                                    {
                                        dicnWayCounts[arraynWay] = dRespondentWeight;
                                    }
                                }

                                #endregion
                            }
                        }

                        // Cancellation is checked once per counted respondent, after all of its
                        // tasks.
                        if (progress.CheckForCancel()) throw new OperationCanceledException();

                        if (iTotalRespondents >= iMaxRespondents) break;
                    }
                }

                // These checks run before BeginWriting, so the exception leaves with no report
                // started.
                if (iTotalRespondents == 0)
                {
                    throw new Exception("There were no included respondents.  Please check the respondent filter and the data file.");
                }

                if (iTotalTasks == 0)
                {
                    throw new Exception("There were no tasks for any respondent.  Please check the task filter and the data file.");
                }

                #region Report Start and Headers

                bBeganWriting = true;

                reportgrid.BeginWriting(true, "1-Way & 2-Way Combinations");

                reportgrid.Write("Menu Combinations Counts Report", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed(2);

                reportgrid.Write("Respondents Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.Write(iTotalRespondents, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Total Number of Choice Tasks", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.Write(iTotalTasks, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Average Number of Choice Tasks per Respondent", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                // iTotalRespondents is nonzero here because of the check above.
                double dAvgTasks = (double)iTotalTasks / iTotalRespondents;
                reportgrid.Write(dAvgTasks, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Total Number of Choice Tasks (weighted)", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.Write(dTaskTotalWeight, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Average Number of Choice Tasks (weighted)", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                dAvgTasks = dTaskTotalWeight / dRespondentTotalWeight;
                reportgrid.Write(dAvgTasks, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Tasks Included", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                bool bAllTasksIncluded = true;

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < tasklist.GetTaskCount(); ++i)
                {
                    if (tasklist.GetIncludeTask(i))
                    {
                        sb.AppendFormat(", {0}", i + 1);
                    }
                    else
                    {
                        bAllTasksIncluded = false;
                    }
                }
                // Removes the leading ", " of the first entry; the numbers are shown 1-based.
                sb.Remove(0, 2);

                if (!bAllTasksIncluded)
                {
                    reportgrid.Write(sb.ToString(), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                }
                else
                {
                    reportgrid.Write("All", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                }
                reportgrid.LineFeed();

                reportgrid.Write("Respondents Weighted by", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                string strWeightVariable = "None";
                int iWeightVariable = respweights.GetRespondentWeightingVariable();
                // Zero means no weighting variable; other values are 1-based, hence the -1 for the
                // label index.
                if (iWeightVariable != 0)
                {
                    strWeightVariable = demographics.GetDemographicLabel(iWeightVariable - 1);
                }
                reportgrid.Write(strWeightVariable, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Number of Results to Display", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.Write(iTopNResults, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Weighted Respondents", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.Write(dRespondentTotalWeight, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed(2);

                #endregion

                #region 1-Way Probabilities

                reportgrid.Write("One-Way Probabilities of Choice", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write("Dependent Variable", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.Write("Category", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.Write("Probability", StringAlignment.Far, FontStyle.Bold, ReportGridCellStyles.None);

                // Starts at -1 so the first row always writes its variable label.
                int iLastVariable = -1;

                progress.EnableVisualProgress(true);
                progress.SetParameters(0, dic1WayCounts.Count, 1);
                progress.SetPosition(0);

                // Keys are all length 1 and sorted by variable, then category, so rows of one
                // variable are adjacent and its label is written only on the first; later rows get
                // a blank cell.
                foreach (KeyValuePair<VarCatPair[], double> kvp in dic1WayCounts)
                {
                    progress.IncrementPosition("Generating one-way probabilities report...");

                    int iCurVar = kvp.Key[0].Variable;
                    // Categories are kept 1-based as read from the data; varinfo takes 0-based
                    // indexes.
                    int iCurCat = kvp.Key[0].Category - 1;

                    // Offstate categories are left out of the one-way table.
                    if (lstDependentVars.Contains(iCurVar) && varinfo.GetVariableCategoryOffstate(iCurVar, iCurCat)) continue;

                    if (iCurVar != iLastVariable)
                    {
                        reportgrid.LineFeed();

                        reportgrid.Write(varinfo.GetVariableLabel(iCurVar), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                        iLastVariable = iCurVar;
                    }
                    else
                    {
                        reportgrid.Write();
                    }

                    reportgrid.Write(varinfo.GetVariableCategoryLabel(iCurVar, iCurCat), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                    // For example, a weighted count of 30 out of a weighted task total of 120
                    // gives 25.
                    double dPercent = kvp.Value / dTaskTotalWeight * 100;

                    reportgrid.Write(dPercent, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed();

                    if (progress.CheckForCancel()) throw new OperationCanceledException();
                }
                reportgrid.LineFeed();

                #endregion

                #region 2-Way Probabilities

                if (iDependentVarCount >= 2)
                {
                    reportgrid.Write("Two-Way Probabilities of Choice", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    reportgrid.LineFeed();

                    // One step per variable pair, n(n-1)/2 in all; for 4 dependent variables that
                    // is 6.
                    progress.SetParameters(0, iDependentVarCount * (iDependentVarCount - 1) / 2, 1);
                    progress.SetPosition(0);

                    for (int iMainVariableIndex = 0; iMainVariableIndex < iDependentVarCount - 1; iMainVariableIndex++)
                    {
                        int iMainVariable = lstDependentVars[iMainVariableIndex];

                        for (int iMatchVariableIndex = iMainVariableIndex + 1; iMatchVariableIndex < iDependentVarCount; iMatchVariableIndex++)
                        {
                            progress.IncrementPosition("Generating two-way probabilities report...");

                            int iMatchVariable = lstDependentVars[iMatchVariableIndex];
                            string strMainVariable = varinfo.GetVariableLabel(iMainVariable);
                            string strMatchVariable = varinfo.GetVariableLabel(iMatchVariable);

                            reportgrid.Write(String.Format("'{0}' by '{1}'", strMainVariable, strMatchVariable), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                            reportgrid.LineFeed();

                            // Blank corner cell so the match-category labels sit above the
                            // probability columns.
                            reportgrid.Write();

                            for (int iMatchCategory = 0; iMatchCategory < varinfo.GetVariableCategoryCount(iMatchVariable); iMatchCategory++)
                            {
                                if (!varinfo.GetVariableCategoryOffstate(iMatchVariable, iMatchCategory))
                                {
                                    reportgrid.Write(varinfo.GetVariableCategoryLabel(iMatchVariable, iMatchCategory), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                }
                            }
                            reportgrid.LineFeed();

                            for (int iMainCategory = 0; iMainCategory < varinfo.GetVariableCategoryCount(iMainVariable); iMainCategory++)
                            {
                                if (!varinfo.GetVariableCategoryOffstate(iMainVariable, iMainCategory))
                                {
                                    reportgrid.Write(varinfo.GetVariableCategoryLabel(iMainVariable, iMainCategory), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                                    for (int iMatchCategory = 0; iMatchCategory < varinfo.GetVariableCategoryCount(iMatchVariable); iMatchCategory++)
                                    {
                                        if (!varinfo.GetVariableCategoryOffstate(iMatchVariable, iMatchCategory))
                                        {
                                            double dPercent = 0;

                                            // Scans the two-way tally for this cell. Key[0] holds
                                            // the main variable because the counting loop used the
                                            // same list order. A combination never seen matches
                                            // nothing and stays 0.
                                            IEnumerable<double> dAnswerCounts = dic2WayCounts.Where(k => k.Key[0].Variable == iMainVariable && k.Key[0].Category - 1 == iMainCategory && k.Key[1].Variable == iMatchVariable && k.Key[1].Category - 1 == iMatchCategory).Select(k => k.Value);
                                            if (dAnswerCounts.Count() == 1)
                                            {
                                                dPercent = dAnswerCounts.First() / dTaskTotalWeight * 100;
                                            }

                                            reportgrid.Write(dPercent, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                        }
                                    }
                                    reportgrid.LineFeed();
                                }
                            }

                            reportgrid.LineFeed();
                        }

                        if (progress.CheckForCancel()) throw new OperationCanceledException();
                    }

                    reportgrid.LineFeed();
                }

                #endregion

                #region N-Way Probabilities

                if (iDependentVarCount > 2)
                {
                    // Sorts by weighted count, highest first. Ties are broken by the key comparer
                    // in descending order, which puts longer combinations first and then higher
                    // variable and category numbers. The first iTopNResults entries are kept.
                    var arrayOrderdEntries = dicnWayCounts.OrderBy(k => k.Key.Length).OrderByDescending(k => k.Value).ThenByDescending(k => k.Key, new CompareVarCatPairArray()).Take(iTopNResults).ToArray();

                    // The combinations go on a separate tab of the report.
                    reportgrid.AddTab("Most Frequently Chosen Combinations");

                    reportgrid.Write("Combination", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    reportgrid.Write("Probability", StringAlignment.Far, FontStyle.Bold, ReportGridCellStyles.None);
                    reportgrid.LineFeed();

                    progress.SetParameters(0, arrayOrderdEntries.Length, 1);
                    progress.SetPosition(0);

                    foreach (KeyValuePair<VarCatPair[], double> kvp in arrayOrderdEntries)
                    {
                        progress.IncrementPosition("Generating combinations report...");

                        List<string> strings = new List<string>();

                        bool bDataWritten = false;

                        // Lists only the pairs whose category is not offstate, as "[variable]
                        // category".
                        for (int i = 0; i < kvp.Key.Length; ++i)
                        {
                            if (!varinfo.GetVariableCategoryOffstate(kvp.Key[i].Variable, kvp.Key[i].Category - 1))
                            {
                                string strVariable = varinfo.GetVariableLabel(kvp.Key[i].Variable);
                                string strCategory = varinfo.GetVariableCategoryLabel(kvp.Key[i].Variable, kvp.Key[i].Category - 1);

                                strings.Add(string.Format("[{0}] {1}", strVariable, strCategory));
                            }
                        }

                        // A combination made only of offstate pairs, the case kept during
                        // counting, is listed in full so its row is not empty. An empty key writes
                        // nothing but the blank line.
                        if (strings.Count == 0)
                        {
                            for (int i = 0; i < kvp.Key.Length; ++i)
                            {
                                string strVariable = varinfo.GetVariableLabel(kvp.Key[i].Variable);
                                string strCategory = varinfo.GetVariableCategoryLabel(kvp.Key[i].Variable, kvp.Key[i].Category - 1);

                                strings.Add(string.Format("[{0}] {1}", strVariable, strCategory));
                            }
                        }

                        for (int i = 0; i < strings.Count; ++i)
                        {
                            reportgrid.Write(strings[i], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                            // The probability is written once, beside the first pair of the
                            // combination; the remaining pairs go on the following lines.
                            if (!bDataWritten)
                            {
                                bDataWritten = true;

                                double dPercent = kvp.Value / dTaskTotalWeight * 100;

                                reportgrid.Write(dPercent, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            }

                            reportgrid.LineFeed();
                        }
                        reportgrid.LineFeed();

                        if (progress.CheckForCancel()) throw new OperationCanceledException();
                    }
                    reportgrid.LineFeed();
                }

                #endregion
            }
            catch (OperationCanceledException)
            {
            }
            finally
            {
                // Closes the report whether the run finished, was cancelled or threw after writing
                // began.
                if (bBeganWriting)
                {
                    reportgrid.FinishedWriting();
                }

                // Always ends the progress meter, including after a cancellation, which is caught
                // above and ends the run without an error.
                progress.End();
            }
        }

        /// <summary>
        /// One dependent variable with its category number, as read from the data (1-based).
        /// </summary>
        private class VarCatPair
        {
            public int Variable { get; set; }
            public int Category { get; set; }

            public VarCatPair(int v, int c)
            {
                Variable = v;
                Category = c;
            }

            /// <summary>
            /// Convert.ToInt32 rounds to the nearest integer, with halves going to the even number;
            /// for example, 2.5 becomes 2.
            /// </summary>
            public VarCatPair(int v, double c)
            {
                Variable = v;
                Category = Convert.ToInt32(c);
            }
        }

        /// <summary>
        /// Orders arrays by length first, then pair by pair by variable and then category. Two
        /// arrays are equal only when they have the same length and every pair matches.
        /// </summary>
        private class CompareVarCatPairArray : IComparer<VarCatPair>, IComparer<VarCatPair[]>
        {
            public int Compare(VarCatPair x, VarCatPair y)
            {
                if (x.Variable < y.Variable) return -1;
                if (x.Variable > y.Variable) return 1;
                if (x.Category < y.Category) return -1;
                if (x.Category > y.Category) return 1;
                return 0;
            }

            public int Compare(VarCatPair[] x, VarCatPair[] y)
            {
                // Shorter arrays sort first, so the element loop below only runs on arrays of
                // equal length.
                if (x.Length < y.Length) return -1;
                if (y.Length < x.Length) return 1;
                for (int i = 0; i < x.Length; ++i)
                {
                    int iResult = Compare(x[i], y[i]);
                    if (iResult != 0) return iResult;
                }
                return 0;
            }
        }
    }
}
