/*
 * Counts weighted choice-task data from an MBC data file and reports, for each selected
 * dependent-variable category, how each independent variable relates to the probability of that
 * category being chosen. Run first sorts the project's variables by type. It then reads
 * respondents one at a time, applying the demographic filter and weight, and adds weighted counts
 * to three dictionaries whose int-array keys are compared by content. Next it writes a run summary
 * and, for every non-off-state category of the selected dependent variables, computes relationship
 * and non-linearity chi-square tests through Statistics, writing a summary table and storing
 * Result objects. A second pass over the stored results writes one detail tab per
 * dependent-variable category, and a finally block closes the report and progress display on every
 * exit.
 */
using System;
using System.Text;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;

using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Analysis;

namespace BRASATEC.MBC.Counts
{
  /// <summary>
  /// This class performs an analysis of each independent variable's effect on the choice
  /// probability of each dependent variable.
  /// </summary>
  public class EffectsIVonDV
  {
    /// <summary>
    /// Private class for storing the results of individual analysis passes.
    /// </summary>
    private class Result
    {
      /// <summary>
      /// Holds "Dependent variable: " followed by the variable and category labels; the prefix is
      /// stripped again when the label names a detail tab or appears in a progress message.
      /// </summary>
      public string DVLabel { get; set; }

      /// <summary>
      /// Weighted share of included tasks in which this category was chosen, stored as a fraction
      /// and multiplied by 100 when written.
      /// </summary>
      public double ChoiceProbability { get; set; }

      /// <summary>
      /// One entry per independent variable, filled during the summary pass and read back during
      /// the detail pass, so each statistic is computed only once.
      /// </summary>
      public class SubResult
      {
        public string IVLabel { get; set; }

        public string[] CategoryLabels { get; set; }

        /// <summary>
        /// For each IV category, weighted tasks in which this DV category was chosen divided by
        /// weighted tasks at that IV category, in the same order as CategoryLabels.
        /// </summary>
        public double[] ChoiceProbabilities { get; set; }

        /// <summary>
        /// Holds the low-expected-frequency flag returned by Statistics.RelationshipChiSquare; when
        /// set, an asterisk is appended to the written value.
        /// </summary>
        public bool RelLowExpectedFrequencies { get; set; }

        public double RelationshipChiSquare { get; set; }

        public int RelationshipDF { get; set; }

        public double RelationshipPValue { get; set; }

        public bool NLLowExpectedFrequencies { get; set; }

        /// <summary>
        /// Besides real statistics this holds two markers: NegativeInfinity when the variable has
        /// exactly two category values and PositiveInfinity when all of its values are zero. In
        /// both marker cases the DF, p-value and suggested form fields are left unset.
        /// </summary>
        public double NonLinearityChiSquare { get; set; }

        public int NonLinearityDF { get; set; }

        public double NonLinearityPValue { get; set; }

        /// <summary>
        /// Set to Part-Worth, Log-Linear or Linear, chosen by comparing the linear and log
        /// non-linearity p-values against each other and the threshold.
        /// </summary>
        public string SuggestedFunctionalForm { get; set; }
      }

      public SubResult[] IndependentVariables { get; set; }
    }

    /// <summary>
    /// Lets int arrays act as dictionary keys by content, so a freshly built key such as new[] {3,
    /// 1} finds the entry stored under an earlier array holding the same elements.
    /// </summary>
    private class CompareIntArray : IEqualityComparer<int[]>
    {
      #region IEqualityComparer Members

      public bool Equals(int[] x, int[] y)
      {
        return Enumerable.SequenceEqual(x, y);
      }

      public int GetHashCode(int[] obj)
      {
        // The element sum keeps the hash consistent with SequenceEqual, because equal arrays
        // always have equal sums; {1, 2} and {2, 1} share hash 3 but remain distinct keys, since
        // Equals compares order.
        return Enumerable.Sum(obj);
      }

      #endregion

    }

    /// <summary>
    /// Runs the EffectsIVonDV routine.
    /// </summary>
    /// <param name="license">The user's license</param>
    /// <param name="data">The MBC data file.</param>
    /// <param name="demographics">The demographic information for the respondents.</param>
    /// <param name="varinfo">The MBC project's variable information.</param>
    /// <param name="tasklist">The MBC project's task list.</param>
    /// <param name="respfilter">The MBC project's respondent filter.</param>
    /// <param name="respweight">The MBC project's respondent weight.</param>
    /// <param name="colDependentVariables">The dependent variables to use in the analysis.</param>
    /// <param name="dRelationshipPThreshold">The threshold to bold Relationship P-Values.</param>
    /// <param name="dNonlinearityPThreshold">The threshold to bold Non-Linearity P-Values.</param>
    /// <param name="reportgrid">The report grid for exporting the results.</param>
    /// <param name="appsettings">The application settings (regional settings).</param>
    /// <param name="progress">The progress display.</param>
    public static void Run(ILicense license,
      IData data, IDemographicData demographics, IVariableInfo varinfo, ITaskListInfo tasklist,
      IRespondentFilterInfo respfilter, IRespondentWeightInfo respweight,
      IEnumerable<int> colDependentVariables, double dRelationshipPThreshold, double dNonlinearityPThreshold,
      IReportGrid reportgrid, IApplicationSettings appsettings, IProgressMeter progress)
    {
      // Becomes true just before writing starts, so the finally block calls FinishedWriting only
      // when the report was begun.
      var bReportExported = false;

      try
      {
        progress.EnableCancel(true);
        // No visual bar is shown during the respondent pass; it is switched on later, once the
        // number of analysis steps is known.
        progress.EnableVisualProgress(false);
        progress.Begin();

        // Open the task list and record all dependent and independent variables.
        var varCount = varinfo.VariableCount;

        var colIndependentVariables = new List<int>();
        var colAllDependentVariables = new List<int>();

        // Category count per variable, keyed by project variable index; variables of any other
        // type get no entry and are ignored from here on.
        var colVarCat = new Dictionary<int, int>();

        // Only Independent and Dependent variables are recorded, and each keeps its project index,
        // which is also its position in each task's value array.
        for (var v = 0; v < varCount; v++)
        {
          switch (varinfo.GetVariableType(v))
          {
            case VariableType.Independent:
              colIndependentVariables.Add(v);
              colVarCat[v] = varinfo.GetVariableCategoryCount(v);
              break;

            case VariableType.Dependent:
              colAllDependentVariables.Add(v);
              colVarCat[v] = varinfo.GetVariableCategoryCount(v);
              break;
          }
        }

        // Now scan through the data file, counting information.
        var iNumRespondents = 0;
        var dSumRespWeights = 0.0;
        var iTaskCount = 0;
        var dTotalChoiceTaskWeights = 0.0;

        // Weighted counts keyed by {DV, DV category}.
        var dictDVCatCount = new Dictionary<int[], double>(new CompareIntArray());
        // Weighted counts keyed by {DV, DV category, IV, IV category}: tasks in which that DV
        // category was chosen while the IV had that category.
        var dictIVCatCountWithDVCat = new Dictionary<int[], double>(new CompareIntArray());

        // Weighted counts keyed by {IV, IV category} across all included tasks, independent of
        // which DV categories were chosen.
        var dictIVCatCount = new Dictionary<int[], double>(new CompareIntArray());
        using (var fileData = data.OpenDataFile())
        {
          // construct demographic information label mapping.
          if (demographics.IsDemographicDataAvailable)
          {
            demographics.ReadDemographicFile(progress);

            // Rejects an enabled filter that refers to a demographic index larger than the number
            // of demographic labels read from the file.
            if ((respfilter != null) && respfilter.Enabled &&
                (respfilter.FilterVariables.Where(f => f > demographics.DemographicLabels.Count()).Count() > 0))
            {
              throw new Exception(
                "A respondent filter is defined for a demographic variable that does not exist in the file.");
            }
          }

          // Initialize the count holder dictionaries.
          foreach (var iDependentVariable in colAllDependentVariables)
          {
            // Every key is created with zero before counting so the later += lookups find it. A
            // data value outside 1 to the category count has no key, and its lookup throws
            // KeyNotFoundException.
            for (var iDVCat = 0; iDVCat < colVarCat[iDependentVariable]; iDVCat++)
            {
              dictDVCatCount[new[] { iDependentVariable, iDVCat }] = 0;

              foreach (var iIndependentVariable in colIndependentVariables)
              {
                for (var iIVCat = 0; iIVCat < colVarCat[iIndependentVariable]; iIVCat++)
                {
                  dictIVCatCountWithDVCat[new[]
                                  {iDependentVariable, iDVCat, iIndependentVariable, iIVCat}] = 0;
                }
              }
            }
          }
          
          foreach (var iIndependentVariable in colIndependentVariables)
          {
            for (var iIVCat = 0; iIVCat < colVarCat[iIndependentVariable]; iIVCat++)
            {
              dictIVCatCount[new[] {iIndependentVariable, iIVCat}] = 0;
            }
          }

          try
          {
            var respondent = new Respondent();

            // Maximum number of included respondents allowed by the license; the loop stops once
            // that many respondents have passed the filter.
            var iLimit = license.GetLimit("MaxRespondents");

            // Reads respondents in file order until the file ends or the license limit is reached.
            while (fileData.ReadNextRespondent(out respondent))
            {
              // Get this respondent's demographics and weights.
              var dWeight = 1.0;

              if (demographics.IsDemographicDataAvailable)
              {
                double[] adDemographics = null;
                // Every respondent in the data file must also appear in the demographics file; a
                // missing one stops the whole run.
                if (!demographics.GetRespondent(respondent.RespondentID, out adDemographics))
                {
                  throw new Exception(
                    string.Format(
                      "A respondent ({0}) could not be located in the demographics file.",
                      respondent.RespondentID));
                }

                // Respondent Filter
                if ((respfilter != null) && !respfilter.IsQualified(adDemographics))
                {
                  continue;
                }

                // Respondent Weight
                dWeight = respweight.GetRespondentWeight(adDemographics);
              }

              // Now we're keeping this respondent for calculation
              iNumRespondents++;
              // Sum of respondent weights; it is written as Weighted Respondents and also used to
              // rescale the expected counts.
              dSumRespWeights += dWeight;

              // Update the progress display
              progress.IncrementPosition(string.Format("Processing respondent {0}...", respondent.RespondentID));

              // For each task, process the relationship between each independent and dependent variables.
              for (var t = 0; t < respondent.Tasks.Length; t++)
              {
                // Is this task included?
                if (!tasklist.GetIncludeTask(t))
                {
                  continue;
                }

                // For this task, retrieve the variables.
                var adVariables = respondent.Tasks[t].Variables;
                // The per-variable loops index adVariables by project variable index, so the array
                // length must equal the project's variable count.
                if (adVariables.Length != varCount)
                {
                  throw new Exception(
                    "The data file has a different number of variables than the project has defined.");
                }

                // Record that we have a task included
                iTaskCount += 1;
                // Total weight of included tasks, used as the denominator of each DV category's
                // choice probability; for example, 40 tasks with weight 1.5 give 60.
                dTotalChoiceTaskWeights += dWeight;

                // Get readable versions of the dependent and independent variable sets
                var ivs = colIndependentVariables.Where(i => adVariables[i] != Double.Epsilon);
                var dvs = colAllDependentVariables.Where(i => adVariables[i] != Double.Epsilon);

                // Safety check for double values in float vars
                if (adVariables.Where((d, i) => (ivs.Contains(i) || dvs.Contains(i)) && d%1 != 0).Count() > 0)
                {
                  throw new Exception(
                    "The data file has a non-integer value in a categorical variable.");
                }

                // Dependent Variable counting
                foreach (var iDependentVariable in dvs)
                {
                  // Is there a dependency that we need to worry about?
                  if (varinfo.DoesDependencyExist(iDependentVariable))
                  {
                    var iDependencyVariable = -1;
                    int[] iDependencyValues = null;

                    varinfo.GetDependency(iDependentVariable, ref iDependencyVariable,
                                          ref iDependencyValues);

                    if (!iDependencyValues.Contains((Convert.ToInt32(adVariables[iDependencyVariable])) - 1))
                    {
                      continue;
                    }
                  }

                  // Data categories are 1-based, so a stored value of 3 becomes category index 2.
                  var iDVCount = Convert.ToInt32(adVariables[iDependentVariable]) - 1;

                  // Adds the respondent's weight rather than 1, so every count is weighted.
                  dictDVCatCount[new[] {iDependentVariable, iDVCount}] += dWeight;

                  // Independent Variable counting with Dependent Variable Category
                  foreach (var iIndependentVariable in ivs)
                  {
                    var iIVCount = Convert.ToInt32(adVariables[iIndependentVariable]) - 1;

                    dictIVCatCountWithDVCat[new[]
                                    {
                                      iDependentVariable, iDVCount, iIndependentVariable, iIVCount
                                    }] += dWeight;
                  }
                }

                // Independent Variable counting.
                foreach (var iIndependentVariable in ivs)
                {
                  var iIVCount = Convert.ToInt32(adVariables[iIndependentVariable]) - 1;

                  dictIVCatCount[new[] {iIndependentVariable, iIVCount}] += dWeight;
                }
              } // End of this respondent's task loop.

              // Cancellation is checked once per respondent, after all of that respondent's tasks
              // have been counted.
              if (progress.CheckForCancel())
              {
                throw new OperationCanceledException();
              }

              // Limit Cap reached?
              if (iNumRespondents >= iLimit)
                break;
            } // End of the respondent loop.   

            // Are there any data that could be parsed?
            if (iNumRespondents == 0)
            {
              throw new Exception(
                "There were no included respondents.  Please check the respondent filter and the data file.");
            }

            if (iTaskCount == 0)
            {
              throw new Exception(
                "There were no tasks for any respondent.  Please check the task filter and the data file.");
            }
          }
          catch (Exception)
          {
            throw;
          }

        } // Close of the using block.

        // At this point, the counts stored in the dictionaries should reflect the value of the items we need.
        var iPrecision = reportgrid.Precision;

        // Build a number format to use for the custom properties.
        var numFormat = (NumberFormatInfo)appsettings.CurrentCulture.NumberFormat.Clone();
        numFormat.NumberDecimalDigits = iPrecision;

        // Write the output.
        bReportExported = true;
        reportgrid.BeginWriting(true, "Summary");

        // Write information about the run.
        reportgrid.Write("Effect of Independent Variables on Dependent Variables", StringAlignment.Near, FontStyle.Bold);
        reportgrid.LineFeed(2);
        reportgrid.Write("Respondents Included", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.Write(iNumRespondents, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
        reportgrid.LineFeed();

        reportgrid.Write("Total Number of Choice Tasks", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.Write(iTaskCount, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
        reportgrid.LineFeed();

        reportgrid.Write("Average Number of Choice Tasks per Respondent", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        // iNumRespondents is at least 1 here because of the earlier check; for example, 240 tasks
        // over 20 respondents give 12.
        var dAverageTasksPerRespondent =  (((double)iTaskCount) / iNumRespondents);
        reportgrid.Write(dAverageTasksPerRespondent, StringAlignment.Far, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.LineFeed();

        reportgrid.Write("Tasks Included", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        var bAllTask = true;

        var sbTaskIncluded = new StringBuilder();
        // Builds text such as ", 1, 3, 4" from the 1-based numbers of included tasks; if every
        // task is included, All is written instead.
        for (var t = 0; t < tasklist.GetTaskCount(); t++)
        {
          if (tasklist.GetIncludeTask(t))
          {
            sbTaskIncluded.AppendFormat(", {0}", t + 1);
          }
          else
          {
            bAllTask = false;
          }
        }

        // Drops the leading ", " left by the first AppendFormat.
        sbTaskIncluded.Remove(0, 2);

        if (!bAllTask)
        {
          reportgrid.Write(sbTaskIncluded.ToString(), StringAlignment.Far, FontStyle.Regular,
                           ReportGridCellStyles.None);
        }
        else
        {
          reportgrid.Write("All", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
        }

        reportgrid.LineFeed();

        reportgrid.Write("Respondents Weighted by", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        var strWeightingVariable = "None";

        var iWeightingVariable = respweight.GetRespondentWeightingVariable();

        // A weighting variable of 0 means unweighted; any other value is a 1-based demographic
        // index, which is why 1 is subtracted.
        if (iWeightingVariable != 0)
        {
          strWeightingVariable = demographics.GetDemographicLabel(iWeightingVariable - 1);
        }

        reportgrid.Write(strWeightingVariable, StringAlignment.Far, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.LineFeed();

        reportgrid.Write("Relationship P-Threshold", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.Write(dRelationshipPThreshold, StringAlignment.Far, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.LineFeed();

        reportgrid.Write("Nonlinearity P-Threshold", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.Write(dNonlinearityPThreshold, StringAlignment.Far, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.LineFeed();

        reportgrid.Write("Weighted Respondents", StringAlignment.Near, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.Write(dSumRespWeights, StringAlignment.Far, FontStyle.Regular,
                         ReportGridCellStyles.None);
        reportgrid.LineFeed(2);

        // Now start producing output and statistics.
        reportgrid.Write("Counting Analysis, Summary Table", StringAlignment.Near, FontStyle.Bold,
                         ReportGridCellStyles.None);
        reportgrid.LineFeed();

        reportgrid.Write("(Summary of relationship between independent variables and dependent variables)",
                         StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
        reportgrid.LineFeed(2);

        // Compute results -- the rest of the code cleanly seperates the calculation of results and the reporting
        // of results, since they're both happening at the same time.  Doing them seperately requires
        // saving them in temporary arrays.
        var IVResults = new List<Result>();

        // The statistics are computed and written to the summary now, then kept in IVResults so
        // the detail tabs can be written later without recomputing them.
        progress.EnableVisualProgress(true);

        // The progress range is the sum of category counts of the selected DVs. Each category
        // advances the bar once, including skipped off-state ones, so the bar ends exactly at this
        // total.
        var iDVToBeAnalyzed = 0;
        foreach (var iSelectedDV in colDependentVariables)
          iDVToBeAnalyzed += colVarCat[iSelectedDV];

        progress.SetParameters(0, iDVToBeAnalyzed, 1);
        progress.SetPosition(0, "");

        // For each Dependent Variable, compute necessary statistics.
        var bAnyLowExpectedFrequencies = false;
        // Each index in colDependentVariables must be a dependent variable present in colVarCat,
        // otherwise the lookups throw.
        foreach (var iDependentVariable in colDependentVariables)
        {
          for (var iDVCat = 0; iDVCat < colVarCat[iDependentVariable]; iDVCat++)
          {
            // Skip the off state for all relevant dependent variables.
            if (varinfo.GetVariableCategoryOffstate(iDependentVariable, iDVCat))
            {
              progress.IncrementPosition("");
              continue;
            }

            // Update progress
            progress.IncrementPosition(string.Format("Running analysis for {0}, {1}...",
                                                     varinfo.GetVariableLabel(iDependentVariable),
                                                     varinfo.GetVariableCategoryLabel(iDependentVariable, iDVCat)));

            // The choice probability is this category's weighted count over the total included
            // task weight; for example, 30 / 120 = 0.25, later shown as 25.
            var IVResult = new Result();

            // Generate useful labels
            IVResult.DVLabel = string.Format("Dependent variable: {0}, {1}",
                                  varinfo.GetVariableLabel(iDependentVariable),
                                  varinfo.GetVariableCategoryLabel(iDependentVariable, iDVCat));
              
            // Calculate choice probability
            IVResult.ChoiceProbability = dictDVCatCount[new[] {iDependentVariable, iDVCat}] /
                                         dTotalChoiceTaskWeights;


            // Write DV variable header
            reportgrid.Write(IVResult.DVLabel, StringAlignment.Near, FontStyle.Bold);
            reportgrid.LineFeed();

            reportgrid.Write("Independent Variable", StringAlignment.Near, FontStyle.Regular,
                             ReportGridCellStyles.None);
            reportgrid.Write("Relationship P-Value", StringAlignment.Near, FontStyle.Regular,
                             ReportGridCellStyles.BottomBorder);
            reportgrid.Write("Non-linearity P-Value", StringAlignment.Near, FontStyle.Regular,
                             ReportGridCellStyles.BottomBorder);
            reportgrid.Write("Suggested Functional Form", StringAlignment.Near, FontStyle.Regular,
                             ReportGridCellStyles.BottomBorder);

            reportgrid.LineFeed();


            // For each IV we need to analysie, we need to create a list of results
            var IVers = new List<Result.SubResult>();

            // Perform calculation
            foreach (var iIndependentVariable in colIndependentVariables)
            {
              // Each IV's summary row is written cell by cell: label, relationship p-value,
              // non-linearity p-value, then suggested form.
              var iNumIVCat = colVarCat[iIndependentVariable];

              // Compute information for the chi-square

              // (1) Xtab between IV and DV
              var adMaatrix1SR1 = new double[iNumIVCat];
              // Weighted counts of tasks where this DV category was chosen, one per IV category.
              for (var iIVCat = 0; iIVCat < iNumIVCat; iIVCat++)
              {
                adMaatrix1SR1[iIVCat] = dictIVCatCountWithDVCat[
                  new[] {iDependentVariable, iDVCat, iIndependentVariable, iIVCat}];
              }

              // (2) Total counts for each category of IV

              var adMatrix1SR2 = new double[iNumIVCat];
              // Weighted counts of all included tasks per IV category, which are the totals the
              // chosen counts are set against.
              for (var iIVCat = 0; iIVCat < iNumIVCat; iIVCat++)
              {
                adMatrix1SR2[iIVCat] = dictIVCatCount[new[] {iIndependentVariable, iIVCat}];
              }

              var ivResultSubResult = new Result.SubResult();
              // Generate some useful labels
              ivResultSubResult.IVLabel = varinfo.GetVariableLabel(iIndependentVariable);
              ivResultSubResult.CategoryLabels = varinfo.GetVariableCategoryLabels(iIndependentVariable).ToArray();

              // Calculate choice probabilities
              ivResultSubResult.ChoiceProbabilities = new double[iNumIVCat];
              for (var iIVCat = 0; iIVCat < iNumIVCat; iIVCat++)
              {
                // If an IV category never occurred, both counts are 0 and the double division
                // yields NaN.
                ivResultSubResult.ChoiceProbabilities[iIVCat] = adMaatrix1SR1[iIVCat] /
                  dictIVCatCount[new[] { iIndependentVariable, iIVCat }];
              }


              reportgrid.Write(ivResultSubResult.IVLabel);

              // (3) Calculate the Relationship Chi-Square P
              var bExpectedVariableLow1 = false;

              // First expected are proportional to the IV
              var adMaatrix1Expected1 = adMaatrix1SR1.Select(d => d*iNumRespondents/dSumRespWeights).ToArray();

              var chiTwoRelationship = Statistics.RelationshipChiSquare(adMatrix1SR2,
                                                                        adMaatrix1Expected1, out bExpectedVariableLow1);

              // Any low-expected-frequency flag from any test turns on the footnote warning
              // written after the summary table.
              bAnyLowExpectedFrequencies |= bExpectedVariableLow1;

              // Degrees of freedom are the category count minus one; 4 categories give 3.
              var dRelPVal = Statistics.ChiSquaredC(chiTwoRelationship, iNumIVCat - 1);

              ivResultSubResult.RelationshipChiSquare = chiTwoRelationship;
              ivResultSubResult.RelationshipDF = iNumIVCat - 1;
              ivResultSubResult.RelationshipPValue = dRelPVal;
              ivResultSubResult.RelLowExpectedFrequencies =  bExpectedVariableLow1;


              // Write out the relationship chi square value.
              var fontRP = FontStyle.Regular;

              // A NaN p-value is reported with a one-category note instead of a number. Otherwise
              // a value at or below the threshold is bold, and an asterisk marks low expected
              // frequencies.
              if (!Double.IsNaN(dRelPVal))
              {
                if (dRelPVal <= dRelationshipPThreshold)
                {
                  fontRP = FontStyle.Bold;
                }

                var strRP = dRelPVal.ToString("F", numFormat);

                if (bExpectedVariableLow1)
                {
                  strRP += "*";
                }

                reportgrid.Write(strRP, StringAlignment.Far, fontRP);
              }
              else
              {
                reportgrid.Write("(N/A: only one category)", StringAlignment.Far, FontStyle.Regular);
              }

              // (4) Calculate the Non-Linearity Chi-Square
              var adNumericValues = varinfo.GetVariableCategoryValues(iIndependentVariable).ToArray();

              // If we only have two variables, we can skip this, since it has to be linear and the information is implied
              if (adNumericValues.Length == 2)
              {
                // With exactly two category values the non-linearity test is skipped, and the
                // NegativeInfinity marker tells the detail tab to print the same note without df
                // or p-value rows.
                ivResultSubResult.NonLinearityChiSquare = Double.NegativeInfinity;
                reportgrid.Write("(N/A, Only 2 categories)", StringAlignment.Far, FontStyle.Regular);
              }
              else if (adNumericValues.Where(d => d == 0).Count() == adNumericValues.Length)
              {
                   // If we have no numeric values, we can skip this, since it's just categorical.
                ivResultSubResult.NonLinearityChiSquare = Double.PositiveInfinity;
                // PositiveInfinity, set just above, records that all category values are zero, so
                // the variable is treated as purely categorical in the detail tab as well.
                reportgrid.Write("(No assigned category values)", StringAlignment.Far, FontStyle.Regular);
              }
              else
              {
                var bExpectedVariableLow2 = false;
                // Uses the same IV totals and rescaled expected counts as the relationship test,
                // plus each category's assigned numeric value.
                var chiTwoNonLinear = Statistics.NonlinearityChiSquare(adNumericValues, adMatrix1SR2,
                                                                       adMaatrix1Expected1, out bExpectedVariableLow2);

                bAnyLowExpectedFrequencies |= bExpectedVariableLow2;

                // Non-linearity has the category count minus two degrees of freedom; 5 categories
                // give 3.
                var dNLPVal = Statistics.ChiSquaredC(chiTwoNonLinear, iNumIVCat - 2);

                ivResultSubResult.NonLinearityChiSquare = chiTwoNonLinear;
                ivResultSubResult.NonLinearityDF = iNumIVCat - 2;
                ivResultSubResult.NonLinearityPValue = dNLPVal;
                ivResultSubResult.NLLowExpectedFrequencies = bExpectedVariableLow2;

                // Write out the nonlinearity chi square value.
                var fontNLP = FontStyle.Regular;

                if (!Double.IsNaN(dRelPVal))
                {
                  // Bold at or below the non-linearity threshold, with an asterisk appended for
                  // low expected frequencies.
                  if (dNLPVal <= dNonlinearityPThreshold)
                  {
                    fontNLP = FontStyle.Bold;
                  }

                  var strNLP = dNLPVal.ToString("F", numFormat);

                  if (bExpectedVariableLow2)
                  {
                    strNLP += "*";
                  }

                  reportgrid.Write(strNLP, StringAlignment.Far, fontNLP);
                }
                else
                {
                  reportgrid.Write("N/A", StringAlignment.Far, FontStyle.Regular);
                }

                // (4.5) Compute the log-linear adjustment to determine the suggested functional form.

                var bLog2IsLowExpectedVariable = false;

                // Repeats the non-linearity test with the natural log of each category value;
                // values 1, 2, 4 become 0, 0.693, 1.386.
                var chiTwoLog2 = Statistics.NonlinearityChiSquare( adNumericValues.Select( d => Math.Log(d)).ToArray(), 
                  adMatrix1SR2,
                  adMaatrix1Expected1, out bLog2IsLowExpectedVariable);

                var dLog2pvalue = Statistics.ChiSquaredC(chiTwoLog2, iNumIVCat - 2);

                // When both p-values are strictly below the threshold, Part-Worth is suggested;
                // otherwise the scale with the larger p-value wins. With threshold 0.05: linear
                // 0.02 and log 0.30 give Log-Linear, while linear 0.40 and log 0.10 give Linear.
                if (dNLPVal < dNonlinearityPThreshold && dLog2pvalue < dNonlinearityPThreshold)
                {
                  ivResultSubResult.SuggestedFunctionalForm = "Part-Worth";
                  reportgrid.Write("Part-Worth", StringAlignment.Near, FontStyle.Regular);
                }
                else if (dNLPVal < dLog2pvalue)
                {
                  ivResultSubResult.SuggestedFunctionalForm = "Log-Linear";
                  reportgrid.Write("Log-Linear", StringAlignment.Near, FontStyle.Regular);
                }
                else
                {
                  ivResultSubResult.SuggestedFunctionalForm = "Linear";
                  reportgrid.Write("Linear", StringAlignment.Near, FontStyle.Regular);
                }
              }

              // Flush the off line and go to the next row.
              reportgrid.LineFeed();

              IVers.Add(ivResultSubResult);
            }

            reportgrid.LineFeed();

            IVResult.IndependentVariables = IVers.ToArray();

            IVResults.Add(IVResult);

            // Cancellation is also checked after each DV category's block of rows.
            if (progress.CheckForCancel())
            {
              throw new OperationCanceledException();
            }
          }

          reportgrid.LineFeed();
        }

        // Written once below the summary table if any relationship or non-linearity test reported
        // low expected frequencies.
        if (bAnyLowExpectedFrequencies)
        {
          reportgrid.Write("*Warning: Chi-Square test may be unreliable.  An expected frequency is less than 5.",
                           StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
        }

        // Now we should have all the information we need, in the IVResults object.  We go to a little trouble to only
        // calculate the statistics once.
        var iReporting = 0;
        // The second progress range is one step per stored IV result, summed over all DV
        // categories.
        foreach (var headerResult in IVResults)
          iReporting += headerResult.IndependentVariables.Count();

        progress.SetParameters(0, iReporting, 1);
        progress.SetPosition(0, "");

        // Each stored Result gets its own tab, named by its DV label without the prefix, holding
        // per-category choice probabilities and the stored test statistics.
        foreach (var headerResult in IVResults)
        {
          // Add a tab to the analysis report with a summary.
          reportgrid.AddTab(headerResult.DVLabel.Replace("Dependent variable: ", ""));
          reportgrid.Write("Effect of Independent Variables on Dependent Variables", StringAlignment.Near,
                           FontStyle.Bold);
          reportgrid.LineFeed();
          reportgrid.Write(
            "(Counts for levels of independent variables associated with selection of dependent variables)",
            StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
          reportgrid.LineFeed(2);

          reportgrid.Write(headerResult.DVLabel, StringAlignment.Near, FontStyle.Bold,
                           ReportGridCellStyles.None);
          reportgrid.LineFeed();

          reportgrid.Write();
          reportgrid.Write("Choice Probability", StringAlignment.Near, FontStyle.Regular);
          // Fractions are scaled to percentages for display.
          reportgrid.Write(headerResult.ChoiceProbability*100, StringAlignment.Far, FontStyle.Regular);
          reportgrid.LineFeed(2);

          foreach (var IVResult in headerResult.IndependentVariables)
          {
            // Update progress
            progress.IncrementPosition(
              string.Format("Generating detailed report for [{0}] and [{1}]...",
                            headerResult.DVLabel.Replace("Dependent variable: ", ""), IVResult.IVLabel)
              );

            reportgrid.Write();
            reportgrid.Write(
              string.Format("Choice probability by categories of {0}",
                            IVResult.IVLabel),
              StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed();

            for (var iIVCat = 0; iIVCat < IVResult.CategoryLabels.Length; iIVCat++)
            {
              reportgrid.Write();
              reportgrid.Write(IVResult.CategoryLabels[iIVCat], StringAlignment.Near, FontStyle.Regular);
              reportgrid.Write(IVResult.ChoiceProbabilities[iIVCat] * 100, StringAlignment.Far,
                               FontStyle.Regular, ReportGridCellStyles.None);
              reportgrid.LineFeed();              
            }

            reportgrid.LineFeed();

            reportgrid.Write();
            reportgrid.Write("Relationship Chi-Square", StringAlignment.Near, FontStyle.Regular);

            // Formatted with the culture copy carrying the report's precision, and marked with an
            // asterisk like the summary value.
            var strRelVal = IVResult.RelationshipChiSquare.ToString("F", numFormat);

            if (IVResult.RelLowExpectedFrequencies)
            {
              strRelVal += "*";
            }

            reportgrid.Write(strRelVal, StringAlignment.Far, FontStyle.Regular);

            reportgrid.LineFeed();

            reportgrid.Write();
            reportgrid.Write("Degrees of freedom", StringAlignment.Near, FontStyle.Regular);
            reportgrid.Write(IVResult.RelationshipDF, StringAlignment.Far, FontStyle.Regular);
            reportgrid.LineFeed();

            reportgrid.Write();
            reportgrid.Write("P-value", StringAlignment.Near, FontStyle.Regular);
            reportgrid.Write(IVResult.RelationshipPValue, StringAlignment.Far, FontStyle.Regular);
            reportgrid.LineFeed(2);

            reportgrid.Write();
            reportgrid.Write("Non-Linearity Chi-Square", StringAlignment.Near, FontStyle.Regular);

            // The markers set in the summary pass choose the note text; only a real statistic gets
            // degrees-of-freedom and p-value rows.
            if (IVResult.NonLinearityChiSquare == Double.NegativeInfinity)
            {
              // Only 2 categories -- linear
              reportgrid.Write("(N/A, Only 2 categories)", StringAlignment.Far, FontStyle.Regular);
              reportgrid.LineFeed();
            }
            else if (IVResult.NonLinearityChiSquare == Double.PositiveInfinity)
            {
              // Only categorical
              reportgrid.Write("(No assigned category values)", StringAlignment.Far, FontStyle.Regular);
              reportgrid.LineFeed();
            }
            else
            {
              // Regularly scheduled stats
              var strNLVal = IVResult.NonLinearityChiSquare.ToString("F", numFormat);

              if (IVResult.NLLowExpectedFrequencies)
              {
                strNLVal += "*";
              }

              reportgrid.Write(strNLVal, StringAlignment.Far, FontStyle.Regular);

              reportgrid.LineFeed();

              reportgrid.Write();
              reportgrid.Write("Degrees of freedom", StringAlignment.Near, FontStyle.Regular);
              reportgrid.Write(IVResult.NonLinearityDF, StringAlignment.Far, FontStyle.Regular);
              reportgrid.LineFeed();

              reportgrid.Write();
              reportgrid.Write("P-value", StringAlignment.Near, FontStyle.Regular);
              reportgrid.Write(IVResult.NonLinearityPValue, StringAlignment.Far, FontStyle.Regular);
              reportgrid.LineFeed(2);
            }

            reportgrid.Write();
            reportgrid.Write("Suggested Functional Form", StringAlignment.Near, FontStyle.Regular);
            reportgrid.Write(IVResult.SuggestedFunctionalForm, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None );
            reportgrid.LineFeed(2);
          }

          if (progress.CheckForCancel())
          {
            throw new OperationCanceledException();
          }
        }
      }
      catch (OperationCanceledException)
      {
        // Operation cancelled -- silently exit function
      }
      finally
      {
        // Closes the report only if writing began, while progress.End runs on every exit path,
        // including cancellation, which the catch above absorbs silently, and errors, which
        // propagate after this block.
        if (bReportExported)
          reportgrid.FinishedWriting();

        progress.End();
      }
    }
  }
}
