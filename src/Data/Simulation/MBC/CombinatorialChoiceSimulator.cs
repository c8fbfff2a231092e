/*
 * Simulates, for one scenario, which combination of categories each respondent picks across
 * several dependent variables, and reports how often each combination wins across the weighted
 * sample. Simulate first keeps the dependent variables whose conditions are met and orders them so
 * that a dependency is computed before the variables that rely on it. It then builds one model
 * matrix per variable from the scenario values. For every respondent and draw (or once for point
 * estimates) it turns utilities into shares, picks a category per variable and masks categories
 * whose dependency was not met. Each respondent's top combination adds their weight to a shared
 * tally, which is written to the report grid with optional per-respondent tabs;
 * CacheRespondentData supplies the observed task combinations that only the weighted-draws method
 * reads.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;

using BRASATEC;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.Application;
using BRASATEC.Analysis;
using BRASATEC.Application.Licensing;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBC.Build;

namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Relies on inherited members it does not declare, such as Initialize, VariableInfo, Scenario,
    /// and the respondent lists lstIDs and lstWeights, which are indexed together.
    /// </summary>
    internal class CombinatorialChoiceSimulator : SimulatorBase, ISimulator
    {
        /// <summary>
        /// Kept so that CacheRespondentData can ask which of a respondent's tasks to include.
        /// </summary>
        private ITaskListInfo TaskList;
        /// <summary>
        /// Maps a respondent ID to that respondent's winning combination: one zero-based category
        /// per available variable in ascending variable order, or -1 where masked. It is filled
        /// only when individual results are saved.
        /// </summary>
        private Dictionary<string, int[]> dicIndividualResults = new Dictionary<string,int[]>();
        /// <summary>
        /// For each dependent variable, holds the shares computed for each respondent and draw. A
        /// variable whose dependency is another dependent variable reads the dependency's entry for
        /// the same respondent and draw.
        /// </summary>
        private Dictionary<int, ModelRespShares> dicModelRespShares = new Dictionary<int, ModelRespShares>();
        /// <summary>
        /// For each dependent variable, holds the mean utilities returned by ReadUtilitySet. They
        /// are used in place of a respondent's own utilities when a run lacks that respondent.
        /// </summary>
        private Dictionary<int, double[]> dicMeanUtilities = new Dictionary<int, double[]>();
        /// <summary>
        /// Maps each available dependent variable that has a condition to the variable it depends
        /// on. It is rebuilt on every Simulate call.
        /// </summary>
        private Dictionary<int, int> dicDependencies = new Dictionary<int, int>();
        /// <summary>
        /// Holds the dependent variables included in the scenario. Its order changes during
        /// Simulate (filter order, then calculation order, then ascending), and any positional code
        /// must match the order current at that moment.
        /// </summary>
        private List<int> lstAvailableDVs = new List<int>();
        /// <summary>
        /// For each respondent, counts how often each combination occurred in their included tasks.
        /// Only the weighted-draws method reads it.
        /// </summary>
        private Dictionary<string, CombinationCountSet> dicIndividualCounts = new Dictionary<string, CombinationCountSet>();

        public CombinatorialChoiceSimulator(System.Globalization.CultureInfo locale)
        {
            this.locale = locale;
        }
        /// <summary>
        /// Runs in three phases: select, order and model the dependent variables; simulate every
        /// respondent; then write settings, results and optional individual tabs to reportgrid.
        /// Cancellation at any checkpoint returns quietly, while other exceptions are rethrown with
        /// the scenario label prefixed.
        /// </summary>
        public void Simulate(ILicense license, IMBCScenario scenario, IVariableInfo varinfo, INettedVariableInfo netinfo, IData datainfo, IDemographicData demoinfo, ITaskListInfo tasklist, IUtilityManager utilinfo, IReportGrid reportgrid, IApplicationSettings appsettings, IProgressMeter progress)
        {
            TraceTimer tt = new TraceTimer("CombinatorialChoiceSimulator.Simulate");
            try
            {
                ScenarioOption option = scenario.Option;

                List<string> lstErrors = new List<string>();

                // The list is a field, so it is emptied before this scenario's variables are
                // collected.
                lstAvailableDVs.Clear();

                foreach (int dv in varinfo.DependentVariables)
                {
                    // Only dependent variables that have a utility set assigned in the scenario
                    // are considered; all others are left out without a message.
                    if (!string.IsNullOrEmpty(scenario.Settings.GetUtilitySet(dv)))
                    {
                        // determine if variable passes any dependency
                        if (varinfo.DoesDependencyExist(dv))
                        {
                            int dependency = varinfo.GetDependencyVariable(dv);
                            // If the variable this one depends on is marked not available, this
                            // variable is dropped without an error line.
                            if (option.Variables[dependency].IsNotAvailable == false)
                            {
                                // check to see if the dependency was satisfied by a value
                                if (option.Variables[dependency].IsNumber)
                                {
                                    // Dependency categories are zero-based while scenario numeric
                                    // values are one-based, hence the +1. For example, categories
                                    // {0, 2} accept the values 1 and 3, while a scenario value of
                                    // 2 drops the variable and records an error.
                                    double[] dependencyValues = varinfo.GetDependencyCategories(dv).Select(i => (double)i + 1).ToArray();

                                    // check to see if the variable the dependency is based on is numeric, if so, we should cause the dependency to fail, otherwise the codes will not map as the user sees them
                                    if (varinfo.GetVariableType(dependency) == VariableType.Independent && !dependencyValues.Contains(option.Variables[dependency].NumericValue))
                                    {
                                        lstErrors.Add(string.Format("The variable '{0}' was not included in simulation.  The variable has a condition on another variable that was not met in the scenario specification.", varinfo.GetVariableLabel(dv)));
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                continue;  // do not continue to add this dependent variable to the list
                            }
                        }
                        // Reached when there is no dependency, or when the dependency is available
                        // and is not numeric, is not an independent variable, or holds an allowed
                        // value.
                        lstAvailableDVs.Add(dv);
                    }
                }

                // TaskList, dicDependencies and lstAvailableDVs are all set before Initialize,
                // because CacheRespondentData reads all three.
                TaskList = tasklist;

                dicDependencies.Clear();
                if (varinfo.DoDependenciesExist)
                {
                    // Only variables that survived the filter get an entry, so an excluded
                    // variable never appears as a key.
                    foreach (int dv in lstAvailableDVs.Where(v => varinfo.DoesDependencyExist(v)))
                    {
                        dicDependencies[dv] = varinfo.GetDependencyVariable(dv);
                    }
                }

                // set up the RNG and weighting
                Initialize(license, scenario, varinfo, datainfo, demoinfo, progress);

                // Compute a calculation order for models by applying a topological sort. This allows us to 
                // suppress the need for a variable to be enabled in the scenario if one of its
                // dependencies is.
                lstAvailableDVs = ComputeModelCalculationOrder(lstAvailableDVs).ToList();

                // read the independent variable values into an array
                double[] ivValues = new double[VariableInfo.VariableCount];

                // loop through and determine the value to hold for each variable
                for (int v = 0; v < ivValues.Length; v++)
                {
                    // A formula value on any variable, even one no model uses, aborts the whole
                    // scenario; the outer catch rewraps the exception with the scenario label.
                    if (option.Variables[v].IsFormula)
                    {
                        throw new NotSupportedException("Formula values are not supported in combinatorial simulations.");
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(option.Variables[v].Value) || option.Variables[v].IsNotAvailable)
                        {
                            // double.Epsilon marks a missing value distinctly from a genuine 0.
                            // Values that are present but not numeric, and numeric values of
                            // variable types other than the two handled below, stay at 0.
                            ivValues[v] = double.Epsilon; // signal it is not available
                        }
                        else if (option.Variables[v].IsNumber)
                        {
                            if (VariableInfo.GetVariableType(v) == VariableType.Independent)
                            {
                                // An extrapolated value is still converted and used; it only adds
                                // a warning line to the report.
                                if (LevelValues.IsExtrapolatedValue(option.Variables[v].NumericValue, VariableInfo.GetVariableCategoryValues(v).ToArray()))
                                {
                                    lstErrors.Add(string.Format("Warning: The value specified for '{0}' is an extrapolated value.", VariableInfo.GetVariableLabel(v)));
                                }
                                // Independent variables are held as level codes derived from their
                                // category values, whereas continuous ones keep the raw number.
                                ivValues[v] = LevelValues.ToLevelCode(option.Variables[v].NumericValue, VariableInfo.GetVariableCategoryValues(v).ToArray());
                            }
                            else if (VariableInfo.GetVariableType(v) == VariableType.IndependentContinuous)
                            {
                                ivValues[v] = option.Variables[v].NumericValue;
                            }
                        }
                    }
                }

                // pull utilities and create model arrays
                Dictionary<int, IUtilityDataProvider> dicUtilities = new Dictionary<int, IUtilityDataProvider>();
                Dictionary<int, double[,]> dicModels = new Dictionary<int, double[,]>();

                // -1 means no draw count has been seen yet. It stays -1 for point estimates, where
                // the draw loop is never entered.
                int numDraws = -1;

                progress.EnableVisualProgress(true);
                progress.SetParameters(0, lstAvailableDVs.Count, 1);
                int step = 0;

                foreach (int dv in lstAvailableDVs)
                {
                    progress.SetPosition(++step, string.Format("Scenario {0}: Reading {1}...", scenario.Label, scenario.Settings.GetUtilitySet(dv)));

                    double[] meanUtils = null;

                    // Point estimates read individual utilities and both draw methods read draws.
                    // meanUtils is filled through ref and kept as the fallback vector for this
                    // variable.
                    IUtilityDataProvider utils = ReadUtilitySet(utilinfo, scenario.Settings.GetUtilitySet(dv), 
                        (Scenario.Settings.DrawType == CombinatorialDrawType.PointEstimates ? UtilityType.Individual : UtilityType.Draws),
                        ref meanUtils);

                    dicMeanUtilities[dv] = meanUtils;

                    // Aggregate utilities have no respondent-level vectors, so they cannot be
                    // simulated per respondent.
                    if (utils.UtilityType == UtilityType.Aggregate)
                    {
                        throw new Exception("Combinatorial simulations require individual-level or utility draws from an HB utility run.");
                    }
                    else if (utils is IUtilityDraws)
                    {
                        IUtilityDraws du = utils as IUtilityDraws;
                        // The first draws run fixes numDraws, and every later run must match it,
                        // because one draw index d is applied to all variables' runs at once.
                        if (numDraws == -1)
                        {
                            numDraws = du.DrawCount;
                        }
                        else if (numDraws != du.DrawCount)
                        {
                            throw new Exception("Combinatorial simulations require all utility runs to have the same number of draws.");
                        }
                    }

                    dicUtilities[dv] = utils;
                    // The model matrix is built once per variable from the scenario values.
                    // Multiplying it by a utility vector later yields one utility per category of
                    // that variable, since the shares' chosen index is used as a category code.
                    dicModels[dv] = BRASATEC.MBC.Build.Build.Code(ivValues, VariableInfo, ReadModel(utilinfo, scenario.Settings.GetUtilitySet(dv)));

                    // A fresh share store for this variable; variables that depend on it read from
                    // it during the respondent loop.
                    dicModelRespShares[dv] = new ModelRespShares();
                }

                // perform the simulation
                progress.EnableVisualProgress(true);
                // The progress range counts respondents, matching one increment per pass of the
                // loop below.
                progress.SetParameters(0, lstIDs.Count, 1);
                progress.SetPosition(0, "");

                CombinationCountSet finalCounts = new CombinationCountSet();

                // Collects the weights of all simulated respondents; the report divides each
                // combination's tally by this sum.
                double dWeightSum = 0;

                for (int r = 0; r < lstIDs.Count; r++)
                {
                    progress.IncrementPosition(string.Format("Scenario {0}: Simulating respondent {1}...", scenario.Label, lstIDs[r]));

                    // Counts for this respondent only, gathered over their draws; only the top
                    // combination leaves this respondent's pass.
                    CombinationCountSet responseCounts = new CombinationCountSet();

                    // Draws and WeightedDraws share this loop, while point estimates use the
                    // single pass in the else branch.
                    if (Scenario.Settings.DrawType != CombinatorialDrawType.PointEstimates)
                    {
                        for (int d = 0; d < numDraws; d++)
                        {
                            // Keyed by variable index. The combination key is later built by
                            // ordering these keys ascending, so position i means the i-th smallest
                            // available variable index regardless of calculation order.
                            Dictionary<int, int> dicVector = new Dictionary<int, int>();
                            foreach (int dv in lstAvailableDVs)
                            {
                                IUtilityDraws utils = dicUtilities[dv] as IUtilityDraws;

                                double[] vector = null;

                                // A respondent missing from a run falls back to that run's mean
                                // utilities, so every variable still gets a category.
                                if (utils.IsRespondentAvailable(lstIDs[r]))
                                {
                                    vector = utils.GetDraw(lstIDs[r], d).Utilities;
                                }
                                else
                                {
                                    vector = dicMeanUtilities[dv];
                                }

                                // store resultant probabilities
                                double[] meanShare = Math.Normalize(Math.Exp(Math.Multiply(BRASATEC.Analysis.MatrixMath.Multiply(dicModels[dv], vector), scenario.Settings.Exponent)));

                                // incorporate dependencies if they exist and the dependent variable has a dependent variable
                                if (dicDependencies.ContainsKey(dv) && varinfo.GetVariableType(dicDependencies[dv]) == VariableType.Dependent)
                                {
                                    // get the dependent variable's probabilities and get the value that corresponds to the independent 
                                    // variable on which it is dependent on.  This value is multiplied across the probabilities of the
                                    // dependent variable
                                    double probability = dicModelRespShares[dicDependencies[dv]].Get(lstIDs[r], d).Where((value, index) => varinfo.GetDependencyCategories(dv).Contains(index)).Sum();
                                    // Every share of this variable is scaled by the probability
                                    // that the dependency landed in an allowed category. For
                                    // example, dependency shares [0.2, 0.5, 0.3] with allowed
                                    // categories {1, 2} give 0.8. The dependency's shares for this
                                    // draw must already be stored, which the calculation order
                                    // provides; otherwise the Get lookup throws.
                                    for (int p = 0; p < meanShare.Length; p++)
                                    {
                                        meanShare[p] = meanShare[p] * probability;
                                    }
                                }

                                // Stored after scaling, so a variable that depends on this one
                                // sees the conditioned shares.
                                dicModelRespShares[dv].Set(lstIDs[r], d, meanShare);


                                // store simulated result in dictionary
                                dicVector[dv] = Math.FirstChoice(meanShare);
                            }

                            // override other variables if some dependency is not satisfied so that they are
                            // not included in the combination if not sensical
                            MaskInvalidDVs(ref dicVector);

                            // store final results
                            int[] result = dicVector.OrderBy(x => x.Key).Select(x => x.Value).ToArray();

                            // Weighted draws add ln(n + 2), where n is how often the respondent
                            // chose this exact combination in their tasks. An unseen combination
                            // adds about 0.693, while one seen 3 times adds ln 5, about 1.609, so
                            // draws matching observed choices weigh more. The respondent must have
                            // an entry in dicIndividualCounts, or the lookup throws.
                            if(Scenario.Settings.DrawType == CombinatorialDrawType.WeightedDraws)
                            {
                                // add count via log base e transform
                                responseCounts[result] += System.Math.Log(dicIndividualCounts[lstIDs[r]][result] + 2);
                            }
                            else
                            {
                                // Equal-weighted draws count every draw as 1.
                                responseCounts[result] += 1;
                            }
                        }
                    }
                    else
                    {
                        // Point estimates make one pass per respondent and store shares under draw
                        // index 0, which is the index their dependents read below.
                        Dictionary<int, int> dicVector = new Dictionary<int, int>();
                        foreach (int dv in lstAvailableDVs)
                        {
                            IIndividualUtilities utils = dicUtilities[dv] as IIndividualUtilities;

                            double[] vector = null;

                            if (utils.IsRespondentAvailable(lstIDs[r]))
                            {
                                vector = utils.GetRespondent(lstIDs[r]).Utilities;
                            }
                            else
                            {
                                vector = dicMeanUtilities[dv];
                            }

                            // Utilities scaled by the scenario Exponent are exponentiated and
                            // normalised into shares; a larger exponent makes the shares more
                            // extreme.
                            double[] meanShare = Math.Normalize(Math.Exp(Math.Multiply(BRASATEC.Analysis.MatrixMath.Multiply(dicModels[dv], vector), scenario.Settings.Exponent)));

                            // incorporate dependencies if they exist and the dependent variable has a dependent variable
                            if (dicDependencies.ContainsKey(dv) && varinfo.GetVariableType(dicDependencies[dv]) == VariableType.Dependent)
                            {
                                // get the dependent variable's probabilities and get the value that corresponds to the independent 
                                // variable on which it is dependent on.  This value is multiplied across the probabilities of the
                                // dependent variable
                                double probability = dicModelRespShares[dicDependencies[dv]].Get(lstIDs[r], 0).Where((value, index) => varinfo.GetDependencyCategories(dv).Contains(index)).Sum();
                                // Same conditioning as in the draws branch, using the dependency's
                                // draw-0 shares.
                                for (int p = 0; p < meanShare.Length; p++)
                                {
                                    meanShare[p] = meanShare[p] * probability;
                                }
                            }

                            dicModelRespShares[dv].Set(lstIDs[r], 0, meanShare);

                            // store simulated result in dictionary
                            dicVector[dv] = Math.FirstChoice(meanShare);
                        }

                        // override other variables if some dependency is not satisfied so that they are
                        // not included in the combination if not sensical
                        MaskInvalidDVs(ref dicVector);

                        // store final results
                        int[] result = dicVector.OrderBy(x => x.Key).Select(x => x.Value).ToArray();

                        // With a single count, this combination is necessarily the respondent's
                        // maximum.
                        responseCounts[result] += 1;
                    }

                    // aggregate the combination across draw results (respondent's independent search space)
                    finalCounts[responseCounts.GetMaxCombination()] += lstWeights[r];
                    // Each respondent adds their weight once, to their own top combination and to
                    // the divisor. For example, with weights 1, 1 and 2 where the last two share a
                    // top combination, that combination reports 3 / 4 = 0.75.
                    dWeightSum += lstWeights[r];

                    if (scenario.Settings.SaveIndividualResults)
                    {
                        // Stored by respondent ID, so a repeated ID keeps only its last result.
                        dicIndividualResults[lstIDs[r]] = responseCounts.GetMaxCombination();
                    }

                    // Cancellation is checked once per respondent. The exception reaches the catch
                    // below, which returns without an error.
                    if (progress.CheckForCancel())
                    {
                        throw new OperationCanceledException();
                    }
                }

                // Sorting restores ascending variable order, so position i of every combination
                // key matches lstAvailableDVs[i] in the report loops that follow.
                lstAvailableDVs.Sort();

                reportgrid.AddTab(scenario.Label);

                reportgrid.Write("Simulation Settings:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed(1);

                // The label goes on the first row only; later rows start with a blank cell, so the
                // run names line up in one column.
                bool first = true;
                foreach (int dv in lstAvailableDVs)
                {
                    if (first)
                    {
                        reportgrid.Write("Utility Runs:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        first = false;
                    }
                    else
                    {
                        reportgrid.Write();
                    }

                    reportgrid.Write(scenario.Settings.GetUtilitySet(dv), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);
                }

                reportgrid.Write("Method:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                // A draw type not listed here leaves the value cell empty.
                switch (scenario.Settings.DrawType)
                {
                    case CombinatorialDrawType.WeightedDraws:
                        reportgrid.Write("Weighted Draws", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        break;
                    case CombinatorialDrawType.Draws:
                        reportgrid.Write("Equal-Weighted Draws", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        break;
                    case CombinatorialDrawType.PointEstimates:
                        reportgrid.Write("Point Estimates", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        break;
                }
                reportgrid.LineFeed(1);

                reportgrid.Write("Respondent Filters:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                // The filter summary appears only when a filter exists, is enabled and demographic
                // data is available; the count shown is the number of respondents left after
                // filtering.
                if (scenario.Settings.RespondentFilterInfo != null && scenario.Settings.RespondentFilterInfo.Enabled && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(Scenario.Settings.RespondentFilterInfo.GetFilterSummary(false, demoinfo), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);
                    reportgrid.Write("Number of included respondents:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(lstIDs.Count, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
                else
                {
                    reportgrid.Write("None", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
                reportgrid.LineFeed(1);

                reportgrid.Write("Respondent Weighted by:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                // The weighting variable number is one-based with 0 meaning none, hence the -1 for
                // the label lookup.
                int nRWvar = scenario.Settings.RespondentWeightInfo.GetRespondentWeightingVariable();
                if (nRWvar != 0 && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(demoinfo.GetDemographicLabel(nRWvar - 1), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
                else
                {
                    reportgrid.Write("None", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                } 
                reportgrid.LineFeed(1);

                reportgrid.Write("Combinations to Report:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                // The same setting caps how many combinations the results table writes.
                reportgrid.Write(scenario.Settings.NumCombinationsToDisplay, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed(2);

                reportgrid.Write("Independent Variable Specification:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed(1);

                // print each unavailable or numeric value and its settings
                for (int v = 0; v < ivValues.Length; v++)
                {
                    if (option.Variables[v].IsFormula)
                    {
                        throw new NotSupportedException("Formula values are not supported in combinatorial simulations.");
                    }
                    else
                    {
                        // Only not-available variables and numeric non-dependent variables are
                        // listed; all others are omitted from this section.
                        if (option.Variables[v].IsNotAvailable)
                        {
                            reportgrid.Write(VariableInfo.GetVariableLabel(v), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                        else if (option.Variables[v].IsNumber && VariableInfo.GetVariableType(v) != VariableType.Dependent)
                        {
                            reportgrid.Write(VariableInfo.GetVariableLabel(v), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(option.Variables[v].Value, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                    }
                }
                reportgrid.LineFeed(1);

                reportgrid.Write("Simulation Results:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed(2);

                // Dropped-variable errors and extrapolation warnings are written above the results
                // table.
                foreach (string error in lstErrors)
                {
                    reportgrid.Write(error, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);
                }

                reportgrid.Write("Combination", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.Write("Probability", StringAlignment.Far, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed(1);
                progress.EnableVisualProgress(true);
                // The range covers every combination, even though the loop may stop early at the
                // display limit.
                progress.SetParameters(0, finalCounts.Pairs.Count(), 1);
                progress.SetPosition(0, "");
                int position = 0;
                // Pairs yields combinations from the highest tally down, so the first blocks are
                // the most frequent.
                foreach (KeyValuePair<int[], double> p in finalCounts.Pairs)
                {
                    progress.IncrementPosition(string.Format("Scenario {0}: Generating combinations report...", scenario.Label));

                    bool prob = false;
                    for (int i = 0; i < lstAvailableDVs.Count; i++)
                    {
                        string var = VariableInfo.GetVariableLabel(lstAvailableDVs[i]);
                        string code = "N/A";
                        // A negative code is the -1 mask for an unmet dependency and prints as
                        // N/A.
                        if (p.Key[i] >= 0)
                        {
                            code = VariableInfo.GetVariableCategoryLabel(lstAvailableDVs[i], p.Key[i]);
                        }

                        reportgrid.Write(string.Format("[{0}] {1}", var, code), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        // The probability is written only on a block's first row; for example, a
                        // tally of 30 over a weight sum of 120 shows 0.25.
                        if (!prob)
                        {
                            prob = true;
                            double dFreq = p.Value / dWeightSum;
                            reportgrid.Write(dFreq, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        }
                        reportgrid.LineFeed(1);
                    }
                    // add extra line as a spacer
                    reportgrid.LineFeed(1);

                    if (progress.CheckForCancel())
                    {
                        throw new OperationCanceledException();
                    }

                    position++;
                    // The check follows the write, so at least one combination appears whenever
                    // any exist, even when the limit is 0.
                    if (position >= scenario.Settings.NumCombinationsToDisplay)
                    {
                        break;
                    }
                }
                reportgrid.LineFeed(1);

                // add the sheet with individual results, if applicable
                if (scenario.Settings.SaveIndividualResults)
                {
                    reportgrid.AddTab(string.Format("{0} Individual Results (Labels Output)", scenario.Label));

                    // add headers
                    reportgrid.Write("Respondent", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    foreach (int index in lstAvailableDVs)
                    {
                        reportgrid.Write(VariableInfo.GetVariableLabel(index), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    }
                    reportgrid.LineFeed(1);

                    progress.EnableVisualProgress(true);
                    progress.SetParameters(0, dicIndividualResults.Count, 1);
                    progress.SetPosition(0, "");

                    // Category labels are fetched once per variable rather than once per
                    // respondent.
                    Dictionary<int, string[]> labelOutput = new Dictionary<int, string[]>();
                    foreach (int index in lstAvailableDVs)
                    {
                        labelOutput[index] = VariableInfo.GetVariableCategoryLabels(index).ToArray();
                    }

                    // add data
                    foreach (string resp in dicIndividualResults.Keys)
                    {
                        progress.IncrementPosition(string.Format("Scenario {0}: Generating individual results for respondent {1}...", scenario.Label, resp));

                        reportgrid.Write(resp, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                        int[] cs = dicIndividualResults[resp];

                        // cs positions follow the sorted lstAvailableDVs, matching the header
                        // order.
                        for (int i = 0; i < lstAvailableDVs.Count; i++)
                        {
                            if (cs[i] >= 0)
                            {
                                reportgrid.Write(labelOutput[lstAvailableDVs[i]][cs[i]], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                            else
                            {
                                reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                        }
                        reportgrid.LineFeed(1);

                        if (progress.CheckForCancel())
                        {
                            throw new OperationCanceledException();
                        }
                    }

                    reportgrid.AddTab(string.Format("{0} Individual Results (Numeric Output)", scenario.Label));

                    // add headers
                    reportgrid.Write("Respondent", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    foreach (int index in lstAvailableDVs)
                    {
                        reportgrid.Write(VariableInfo.GetVariableLabel(index), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    }
                    reportgrid.LineFeed(1);

                    progress.EnableVisualProgress(true);
                    progress.SetParameters(0, dicIndividualResults.Count, 1);
                    progress.SetPosition(0, "");

                    // add data
                    foreach (string resp in dicIndividualResults.Keys)
                    {
                        progress.IncrementPosition(string.Format("Scenario {0}: Generating individual results for respondent {1}...", scenario.Label, resp));

                        reportgrid.Write(resp, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                        int[] cs = dicIndividualResults[resp];

                        for (int i = 0; i < lstAvailableDVs.Count; i++)
                        {
                            if (cs[i] >= 0)
                            {
                                // Zero-based codes are written one-based, so code 0 appears as 1.
                                reportgrid.Write(cs[i] + 1, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                            else
                            {
                                reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                        }
                        reportgrid.LineFeed(1);

                        if (progress.CheckForCancel())
                        {
                            throw new OperationCanceledException();
                        }
                    }

                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation ends quietly; the report keeps whatever tabs and rows were already
                // written.
                return;
            }
            catch (Exception ex)
            {
                // Keeps the original exception as the inner exception and prefixes its message
                // with the scenario label.
                throw new Exception(string.Format("Scenario {0}: {1}", scenario.Label, ex.Message), ex);
            }
            finally
            {
                // Runs on every exit path, including cancellation and errors.
                progress.End();
                tt.Finish(false);
            }
        }
        /// <summary>
        /// Counts each respondent's observed task combinations, but only for weighted draws; other
        /// draw types leave dicIndividualCounts untouched. It reads TaskList, dicDependencies and
        /// lstAvailableDVs, so these must be set beforehand.
        /// </summary>
        protected override void CacheRespondentData(Respondent resp)
        {
            if (Scenario.Settings.DrawType == CombinatorialDrawType.WeightedDraws)
            {
                // Replaces any earlier counts for the same respondent ID.
                dicIndividualCounts[resp.RespondentID] = new CombinationCountSet();

                for (int i = 0; i < resp.Tasks.Length; i++)
                {
                    if (TaskList.GetIncludeTask(i))
                    {
                        // check to see if dependency filtering needs to be applied
                        if (dicDependencies.Count > 0)
                        {
                            bool skip = false;
                            foreach (int dv in dicDependencies.Keys)
                            {
                                int dependency = dicDependencies[dv];
                                try
                                {
                                    // A task is skipped when any dependency on an independent
                                    // variable differs from the scenario's value; dependencies on
                                    // dependent variables do not filter tasks.
                                    if(VariableInfo.GetVariableType(dependency) == VariableType.Independent && Scenario.Option.Variables[dependency].NumericValue != resp.Tasks[i].Variables[dependency])
                                    {
                                        skip = true;
                                    }
                                }
                                catch (FormatException)
                                {
                                    // A FormatException raised during the comparison also skips
                                    // the task.
                                    skip = true;
                                }
                            }

                            if (skip)
                            {
                                continue;
                            }
                        }

                        // Takes the task's values at the indices of available variables, in
                        // ascending index order, and turns one-based codes into zero-based ones
                        // (values 2 and 1 become [1, 0]). It then masks unmet dependencies, so the
                        // keys have the same shape as the simulated combinations.
                        int[] combination = MaskInvalidDVs(resp.Tasks[i].Variables.Where((v, index) => lstAvailableDVs.Contains(index)).Select(d => Convert.ToInt32(d) - 1)).ToArray();
                        // The indexer returns 0 for a new combination, so the first occurrence
                        // counts as 1.
                        dicIndividualCounts[resp.RespondentID][combination]++;
                    }
                }
            }
        }

        /// <summary>
        /// Positional masking: values[i] belongs to lstAvailableDVs[i], so the input must follow
        /// the list's current order. For example, with list [3, 5] and 5 depending on 3 with
        /// allowed {0, 1}, [2, 0] becomes [2, -1], while [1, 0] is unchanged.
        /// </summary>
        private IEnumerable<int> MaskInvalidDVs(IEnumerable<int> colCombination)
        {
            int[] values = colCombination.ToArray();
            // Skips all work when no dependency points at an available variable.
            if (dicDependencies.Where(p => lstAvailableDVs.Contains(p.Value)).Count() > 0)
            {
                for (int i = 0; i < lstAvailableDVs.Count; i++)
                {
                    int dv = lstAvailableDVs[i];
                    if (dicDependencies.ContainsKey(dv) && lstAvailableDVs.Contains(dicDependencies[dv]))
                    {
                        int dependency = dicDependencies[dv];
                        int[] dependencyValues = VariableInfo.GetDependencyCategories(dv);
                        // Finds the dependency's position in the list, which is also its position
                        // in values.
                        int j = lstAvailableDVs.IndexOf(dependency);
                        if (!dependencyValues.Contains(values[j]))
                        {
                            values[i] = -1;
                        }
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Applies the same rule to a map from variable index to chosen code, changing entries in
        /// place. Because keys are variable indices, the dependency is looked up directly with no
        /// positional order needed.
        /// </summary>
        private void MaskInvalidDVs(ref Dictionary<int, int> dicVector)
        {
            if (dicDependencies.Where(p => lstAvailableDVs.Contains(p.Value)).Count() == 0)
            {
                return;
            }

            // Iterates a copy of the keys so that values can be assigned during the loop.
            foreach (int dv in dicVector.Keys.ToList())
            {
                if (dicDependencies.ContainsKey(dv) && dicVector.Keys.Contains(dicDependencies[dv]))
                {
                    int dependency = dicDependencies[dv];
                    int[] dependencyValues = VariableInfo.GetDependencyCategories(dv);
                    int j = dicDependencies[dv];
                    if (!dependencyValues.Contains(dicVector[j]))
                    {
                        dicVector[dv] = -1;
                    }
                }
            }
        }

        /// <summary>
        /// Stores shares per respondent and per draw. Get throws when nothing is stored for that
        /// respondent or draw; point estimates use draw 0.
        /// </summary>
        private class ModelRespShares
        {
            private Dictionary<string, Dictionary<int, double[]>> dicRespondents = new Dictionary<string, Dictionary<int, double[]>>();
            public void Set(string resp, int draw, double[] adProbabilities)
            {
                if (!dicRespondents.ContainsKey(resp))
                {
                    dicRespondents[resp] = new Dictionary<int, double[]>();
                }

                dicRespondents[resp][draw] = adProbabilities;
            }

            public double[] Get(string resp, int draw)
            {
                return dicRespondents[resp][draw];
            }

            public bool IsRespondentAvailable(string resp)
            {
                return dicRespondents.ContainsKey(resp);
            }
        }

        /// <summary>
        /// Tallies combinations. Keys are int arrays matched through Int32ArrayComparer rather than
        /// by array reference.
        /// </summary>
        private class CombinationCountSet
        {
            private Dictionary<int[], double> dicCounts = new Dictionary<int[], double>(new Int32ArrayComparer());

            public double this[int[] key]
            {
                get
                {
                    // Missing keys read as 0, which lets callers use += and ++ on new
                    // combinations.
                    if (!dicCounts.ContainsKey(key))
                    {
                        return 0;
                    }

                    return dicCounts[key];
                }
                set
                {
                    dicCounts[key] = value;
                }
            }

            public IEnumerable<KeyValuePair<int[], double>> Pairs
            {
                get
                {
                    // Sorted afresh on each enumeration, largest tally first.
                    return dicCounts.OrderByDescending(p => p.Value);
                }
            }

            /// <summary>
            /// Returns the combination with the largest tally. A tie is broken by a Random seeded
            /// from the tally total, so identical tallies give the same pick on every run.
            /// </summary>
            public int[] GetMaxCombination()
            {
                // Exact double equality with the maximum defines a tie.
                KeyValuePair<int[], double>[] maxes = dicCounts.Where(p => p.Value == dicCounts.Values.Max()).ToArray();

                if (maxes.Length == 1)
                {
                    return maxes[0].Key;
                }

                // if there is a tie, randomly select
                double seed = dicCounts.Values.Sum();

                // for large counts, we need to dampen the number so the integer conversion doesn't overflow
                if (seed > Int32.MaxValue)
                {
                    seed = seed % Int32.MaxValue;
                }
                else if (seed < 100)
                {
                    // For example, a total of 12.5 seeds with 1250, and totals from 100 up to
                    // Int32.MaxValue are used as they are.
                    seed *= 100;
                }

                // Convert.ToInt32 rounds the total to the nearest integer, with halves going to
                // the even neighbour.
                Random rand = new Random(Convert.ToInt32(seed));

                return maxes[rand.Next(maxes.Length)].Key;
            }

            /// <summary>
            /// Equality comparer for combination keys; Equals delegates to a Compare extension on
            /// the two arrays.
            /// </summary>
            internal class Int32ArrayComparer : IEqualityComparer<int[]>
            {
                public bool Equals(int[] x, int[] y)
                {
                    return x.Compare<int>(y);
                }

                public int GetHashCode(int[] obj)
                {
                    return base.GetHashCode();
                }
            }
        }
    }

}
