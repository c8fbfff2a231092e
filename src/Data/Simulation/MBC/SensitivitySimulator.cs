/*
 * Runs a sensitivity analysis for one scenario and writes the result tables to a report grid.
 * Simulate first gathers the dependent variables the tables need, including those they are
 * conditional on. It then builds one menu per step of each tabled independent variable by copying
 * the base menu, and reads a model and utilities for every dependent variable. Each distinct menu
 * is simulated by the individual, draw or aggregate path, and the results are stored in
 * dicResults, keyed by the menu's contents. Conditional variables read results already stored for
 * the same menu, so the order of calculation matters. ReportResults rebuilds the same menus and
 * looks the results up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

using BRASATEC.Application;
using BRASATEC.Analysis;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.MBC;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBC.Models;
using Build = BRASATEC.MBC.Build;

namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Per-instance state for a run: a model, utilities and mean utilities for each dependent
    /// variable; results for each menu; failure reasons; and summed weights. Scenario,
    /// VariableInfo, lstIDs and lstWeights are read from SimulatorBase, and Simulate calls
    /// Initialize before any of them are used.
    /// </summary>
    internal class SensitivitySimulator : SimulatorBase, ISimulator
    {
        /// <summary>
        /// Result for one dependent variable on one menu: Shares holds the weighted mean across
        /// respondents, StandardErrors holds the spread, and dicRespondents holds each respondent's
        /// vector for each draw. UtilityType decides how Get and NumDraws answer.
        /// </summary>
        class SimulationModel
        {
            /// <summary>
            /// Maps respondent ID to draw index to probability vector. The arrays are stored by
            /// reference, so a later in-place change to a caller's array also changes what is
            /// stored here.
            /// </summary>
            private Dictionary<string, Dictionary<int, double[]>> dicRespondents = new Dictionary<string, Dictionary<int, double[]>>();
            public UtilityType UtilityType { get; set; }
            public double[] Shares { get; set; }
            public double[] StandardErrors { get; set; }
            /// <summary>
            /// Aggregate gives 0 and Individual gives 1. Any other type gives the number of draws
            /// stored for the first respondent the dictionary enumerates, or 0 when nothing is
            /// stored. This depends on every respondent holding the same number of draws, which
            /// each Set loop in this class ensures.
            /// </summary>
            public int NumDraws
            {
                get
                {
                    if (this.UtilityType == UtilityType.Aggregate)
                        return 0;

                    else if (this.UtilityType == UtilityType.Individual)
                        return 1;

                    else
                    {
                        if (dicRespondents.Count > 0)
                            return dicRespondents.Values.First().Count;
                        else
                            return 0;
                    }
                }
            }
            /// <summary>
            /// Creates the respondent's inner dictionary on first use. Setting the same respondent
            /// and draw again replaces the earlier vector.
            /// </summary>
            public void Set(string resp, int draw, double[] adProbabilities)
            {
                if (!dicRespondents.ContainsKey(resp))
                {
                    dicRespondents[resp] = new Dictionary<int, double[]>();
                }
                dicRespondents[resp][draw] = adProbabilities;
            }
            /// <summary>
            /// For Aggregate the same Shares array comes back whatever resp and draw are. Otherwise
            /// the dictionary indexers throw KeyNotFoundException when the respondent or draw was
            /// never set.
            /// </summary>
            public double[] Get(string resp, int draw)
            {
                if (this.UtilityType == UtilityType.Aggregate)
                    return this.Shares;

                return dicRespondents[resp][draw];
            }
            /// <summary>
            /// Lets the netted report choose between a respondent's own vectors and the pooled
            /// Shares.
            /// </summary>
            public bool IsRespondentAvailable(string resp)
            {
                return dicRespondents.ContainsKey(resp);
            }
        }
        /// <summary>
        /// Lets dicResults use menu arrays as keys by their contents. Simulate and ReportResults
        /// each build their own copies of a menu, and those copies must find the same entry.
        /// </summary>
        class DoubleArrayEqualityComparer : IEqualityComparer<double[]>
        {
            public bool Equals(double[] x, double[] y)
            {
                // Compares element by element using default double equality. Arrays of different
                // lengths are unequal.
                return (x.SequenceEqual(y));
            }

            /// <summary>
            /// Hashes by the array's sum, so equal arrays always hash the same. Arrays whose sums
            /// round to the same integer share a bucket and are told apart by Equals.
            /// Convert.ToInt32 rounds to the nearest integer, with ties going to even, and throws
            /// OverflowException outside the int range. Example: [1, 2.5, 0] sums to 3.5, which
            /// rounds to 4, the same bucket as [2, 2, 0].
            /// </summary>
            public int GetHashCode(double[] obj)
            {
                return Convert.ToInt32(obj.Sum());
            }
        }

        /// <summary>
        /// The model read from each dependent variable's utility set, keyed by variable index. It
        /// is passed to Build.Build.Code for every menu.
        /// </summary>
        private Dictionary<int, IModel> dicModels = new Dictionary<int, IModel>();
        /// <summary>
        /// Utility data for each dependent variable. Its UtilityType picks the individual, draw or
        /// aggregate path in the simulation loop.
        /// </summary>
        private Dictionary<int, IUtilityDataProvider> dicUtilities = new Dictionary<int, IUtilityDataProvider>();
        /// <summary>
        /// Mean utilities returned through ReadUtilitySet's ref parameter. They stand in for any
        /// respondent the utility data does not contain.
        /// </summary>
        private Dictionary<int, double[]> dicMeanUtilities = new Dictionary<int, double[]>();
        /// <summary>
        /// Maps a menu to a map from dependent variable to result. A null value means the variable
        /// could not be simulated for that menu. A missing key means it was never attempted, and
        /// indexing it throws.
        /// </summary>
        private Dictionary<double[], Dictionary<int, SimulationModel>> dicResults = new Dictionary<double[], Dictionary<int, SimulationModel>>(new DoubleArrayEqualityComparer());
        /// <summary>
        /// The most recent failure reason for each dependent variable. A later menu that fails
        /// overwrites the message.
        /// </summary>
        private Dictionary<int, string> dicFailureReason = new Dictionary<int, string>();
        /// <summary>
        /// Summed respondent weight for each dependent variable, rewritten on every menu. NaN marks
        /// an aggregate model, and ReportResults compares these values to choose its weighting
        /// lines.
        /// </summary>
        private Dictionary<int, double> dicSumRespWeights = new Dictionary<int, double>();

        /// <summary>
        /// Only stores the locale. All other state is filled by Simulate.
        /// </summary>
        public SensitivitySimulator(CultureInfo locale)
        {
            this.locale = locale;
        }

        /// <summary>
        /// Steps run in a fixed order: collect the dependent variables, close the list over
        /// conditional dependent variables, order it for calculation, build the base menu, generate
        /// step menus, read models and utilities, simulate each distinct menu, then report.
        /// Cancellation at any checkpoint ends the run without a report.
        /// </summary>
        public void Simulate(BRASATEC.Application.Licensing.ILicense license, IMBCScenario scenario, IVariableInfo varinfo, INettedVariableInfo netinfo, IData datainfo, BRASATEC.Data.IDemographicData demoinfo, ITaskListInfo tasklist, IUtilityManager utilinfo, IReportGrid reportgrid, IApplicationSettings appsettings, IProgressMeter progress)
        {
            TraceTimer timer = new TraceTimer("SensitivitySimulator.Simulate");

            try
            {
                // These messages are written, in this order, under "Simulation Results" in the
                // report.
                List<string> colWarnings = new List<string>();
                if (scenario.Settings.SaveIndividualResults)
                {
                    colWarnings.Add("Individual level results are not saved for sensitivity runs.");
                }

                this.Initialize(license, scenario, varinfo, datainfo, demoinfo, progress);

                // Find all of the dependent variables going into the sensitivity table.
                List<int> lstDVColumns = new List<int>();
                // Each dependent variable is added once, because Contains skips duplicates. A
                // netted item contributes every variable named in its categories. A netted
                // variable that is missing or has no categories adds only a warning, and its
                // report cells show N/A.
                foreach (SensitivityTable table in this.Scenario.Settings.SensitivityTables.Tables)
                {
                    foreach (SensitivityTableItem item in table.Items)
                    {
                        if (item.IsNettedVariable)
                        {
                            NettedVariable nv = netinfo.GetVariable(item.NettedVariableLabel);
                            if (nv == null)
                            {
                                colWarnings.Add(string.Format("Warning: The netted variable '{0}' no longer exists.", item.NettedVariableLabel));
                            }
                            else if (nv.Categories == null || nv.Categories.Length == 0)
                            {
                                colWarnings.Add(string.Format("Warning: The netted variable '{0}' has no categories of dependent variables specified and was not computed.", nv.Label));
                            }
                            else
                            {
                                foreach (NettedVariable.VariableCategoryPair vc in nv.Categories)
                                {
                                    if (!lstDVColumns.Contains(vc.Variable))
                                    {
                                        lstDVColumns.Add(vc.Variable);
                                    }
                                }
                            }
                        }
                        else if (!lstDVColumns.Contains(item.DependentVariable))
                        {
                            lstDVColumns.Add(item.DependentVariable);
                        }
                    }
                }

                int iNumDVs = lstDVColumns.Count;
                // Repeats until a pass adds nothing. Each pass checks only the entries present
                // when it began, and anything it adds is checked on the next pass. Example: if A
                // depends on B and B on C, pass one adds B, pass two adds C, and pass three adds
                // nothing and breaks. Only Dependent-type conditions are added, because an
                // independent condition is tested against the menu instead of being simulated.
                do
                {
                    for (int iDV = 0; iDV < iNumDVs; iDV++)
                    {
                        if (varinfo.DoesDependencyExist(lstDVColumns[iDV]))
                        {
                            int iConditionalVariable = varinfo.GetDependencyVariable(lstDVColumns[iDV]);
                            if ((varinfo.GetVariableType(iConditionalVariable) == BRASATEC.Data.MBC.VariableType.Dependent) && (!lstDVColumns.Contains(iConditionalVariable)))
                            {
                                lstDVColumns.Add(iConditionalVariable);
                            }
                        }
                    }
                    if (iNumDVs != lstDVColumns.Count)
                    {
                        iNumDVs = lstDVColumns.Count;
                    }
                    else
                    {
                        break;
                    }
                } while (true);

                // The simulation loop walks the list in this order. The conditional paths read
                // dicResults[adMenu][conditional] directly, so each conditional variable must come
                // earlier in the list. Otherwise that lookup throws KeyNotFoundException.
                lstDVColumns = this.ComputeModelCalculationOrder(lstDVColumns).ToList();

                // The base menu has one slot per variable. Slots whose option is neither
                // not-available nor a number, and number slots of dependent variables, keep their
                // default 0.
                double[] adIndependentVariableValues = new double[varinfo.VariableCount];
                ScenarioOption option = scenario.Option;
                for (int iIV = 0; iIV < adIndependentVariableValues.Length; iIV++)
                {
                    if (option.Variables[iIV].IsFormula)
                    {
                        // Thrown inside the try, so the caller receives it wrapped with the
                        // scenario label.
                        throw new NotSupportedException("Formula values are not supported in sensitivity simulations.");
                    }
                    else if (option.Variables[iIV].IsNotAvailable)
                    {
                        // A not-available slot gets double.Epsilon, not 0.
                        adIndependentVariableValues[iIV] = double.Epsilon;
                    }
                    else if (option.Variables[iIV].IsNumber)
                    {
                        if (varinfo.GetVariableType(iIV) == VariableType.Independent)
                        {
                            // An extrapolated value only adds a warning. It is still converted and
                            // used.
                            if (LevelValues.IsExtrapolatedValue(option.Variables[iIV].NumericValue, varinfo.GetVariableCategoryValues(iIV).ToArray()))
                            {
                                colWarnings.Add(string.Format("Warning: The value specified for '{0}' is an extrapolated value.", varinfo.GetVariableLabel(iIV)));
                            }
                            // An independent value is converted, against the variable's category
                            // values, to the level-code scale the menus step over. The step loops
                            // below start at 1 on that scale.
                            adIndependentVariableValues[iIV] = LevelValues.ToLevelCode(option.Variables[iIV].NumericValue, varinfo.GetVariableCategoryValues(iIV).ToArray());
                        }
                        else if (varinfo.GetVariableType(iIV) == VariableType.IndependentContinuous)
                        {
                            // Continuous variables keep the entered number unchanged.
                            adIndependentVariableValues[iIV] = option.Variables[iIV].NumericValue;
                        }
                    }
                }

                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();
                progress.SetPosition(0, string.Format("Scenario {0}: Generating sensitivity menus...", scenario.Label));
                // Each step is a clone of the base menu with only the stepped variable changed, so
                // the base array is never altered. Repeated menus stay in this list and are
                // skipped later by the dicResults check. For a variable with 3 categories, None
                // gives 3 menus, Two 5, Four 9, Five 11 and Ten 21.
                List<double[]> lMenus = new List<double[]>();
                foreach (SensitivityTable table in this.Scenario.Settings.SensitivityTables.Tables)
                {
                    foreach (SensitivityTableItem item in table.Items)
                    {
                        foreach (SensitivityTableItem.IVInfo ivinfo in item.IndependentVariables)
                        {
                            switch (ivinfo.InterpolationStep)
                            {
                                case SensitivityTableItem.InterpolationSteps.None:
                                    // Whole level codes 1 through the category count.
                                    for (int iLevel = 1; iLevel <= varinfo.GetVariableCategoryCount(ivinfo.Variable); iLevel++)
                                    {
                                        double[] adMenu = (double[])adIndependentVariableValues.Clone();
                                        adMenu[ivinfo.Variable] = iLevel;
                                        lMenus.Add(adMenu);
                                    }
                                    break;
                                case SensitivityTableItem.InterpolationSteps.Two:
                                    // Steps of 0.5 and 0.25 are exact in binary, so the running
                                    // sum lands exactly on the category count and needs no
                                    // tolerance. For 3 categories, Two gives 1, 1.5, 2, 2.5, 3.
                                    for (double dItem = 1; dItem <= varinfo.GetVariableCategoryCount(ivinfo.Variable); dItem += 0.5)
                                    {
                                        double[] adMenu = (double[])adIndependentVariableValues.Clone();
                                        adMenu[ivinfo.Variable] = System.Math.Round(dItem, 1);
                                        lMenus.Add(adMenu);
                                    }
                                    break;
                                case SensitivityTableItem.InterpolationSteps.Four:
                                    for (double dItem = 1; dItem <= varinfo.GetVariableCategoryCount(ivinfo.Variable); dItem += 0.25)
                                    {
                                        double[] adMenu = (double[])adIndependentVariableValues.Clone();
                                        adMenu[ivinfo.Variable] = System.Math.Round(dItem, 2);
                                        lMenus.Add(adMenu);
                                    }
                                    break;
                                case SensitivityTableItem.InterpolationSteps.Five:
                                    // 0.2 and 0.1 are not exact in binary, so the running sum
                                    // drifts slightly. The +0.05 margin keeps the last step, and
                                    // rounding to one decimal snaps each value back. Example for 3
                                    // categories: 1, 1.2, ..., 2.8, 3.0.
                                    for (double dItem = 1; dItem <= varinfo.GetVariableCategoryCount(ivinfo.Variable) + 0.05; dItem += 0.2)
                                    {
                                        double[] adMenu = (double[])adIndependentVariableValues.Clone();
                                        adMenu[ivinfo.Variable] = System.Math.Round(dItem, 1);
                                        lMenus.Add(adMenu);
                                    }
                                    break;
                                case SensitivityTableItem.InterpolationSteps.Ten:
                                    for (double dItem = 1; dItem <= varinfo.GetVariableCategoryCount(ivinfo.Variable) + 0.05; dItem += 0.1)
                                    {
                                        double[] adMenu = (double[])adIndependentVariableValues.Clone();
                                        adMenu[ivinfo.Variable] = System.Math.Round(dItem, 1);
                                        lMenus.Add(adMenu);
                                    }
                                    break;
                                case SensitivityTableItem.InterpolationSteps.Custom:
                                    // Custom steps for an independent variable are entered as
                                    // values and converted to level codes. Steps for any other
                                    // type are used as given. ReportResults repeats exactly this
                                    // conversion, so its lookups find these menus.
                                    foreach (double dItem in ivinfo.CustomSteps)
                                    {
                                        double[] adMenu = (double[])adIndependentVariableValues.Clone();
                                        if (varinfo.GetVariableType(ivinfo.Variable) == VariableType.Independent)
                                        {
                                            adMenu[ivinfo.Variable] = LevelValues.ToLevelCode(dItem, varinfo.GetVariableCategoryValues(ivinfo.Variable).ToArray());
                                        }
                                        else
                                        {
                                            adMenu[ivinfo.Variable] = dItem;
                                        }
                                        lMenus.Add(adMenu);
                                    }
                                    break;
                            }
                        }
                    }
                    // Checked once per table. Throwing OperationCanceledException lands in the
                    // catch that returns quietly.
                    if (progress.CheckForCancel())
                    {
                        throw new OperationCanceledException();
                    }
                }

                progress.EnableCancel(true);
                progress.EnableVisualProgress(false);
                progress.Begin();
                progress.SetPosition(0, string.Format("Scenario {0}: Reading utilities and models...", scenario.Label));
                foreach (int iDV in lstDVColumns)
                {
                    // Every dependent variable in the list, including those added only as
                    // conditions, must have a utility set, or the run stops with this message.
                    string strUtilitySet = this.Scenario.Settings.GetUtilitySet(iDV);
                    if (string.IsNullOrEmpty(strUtilitySet))
                    {
                        throw new Exception(string.Format("There is no utility run specified for '{0}', which is included in the sensitivity analysis.", varinfo.GetVariableLabel(iDV)));
                    }

                    this.dicModels[iDV] = this.ReadModel(utilinfo, strUtilitySet);
                    double[] adMeanUtilities = null;
                    // With point estimates, individual-level data is read as one vector per
                    // respondent. Otherwise it is read as draws. The ref parameter supplies mean
                    // utilities, which are used for respondents who have no individual utilities.
                    this.dicUtilities[iDV] = this.ReadUtilitySet(utilinfo, strUtilitySet, this.Scenario.Settings.UsePointEstimates ? UtilityType.Individual :  UtilityType.Draws, ref adMeanUtilities);
                    this.dicMeanUtilities[iDV] = adMeanUtilities;

                    if (progress.CheckForCancel())
                    {
                        throw new OperationCanceledException();
                    }
                }

                // From here progress counts menus, one unit per menu.
                progress.EnableVisualProgress(true);
                progress.SetParameters(0, lMenus.Count, 1);
                int iSimA = 0;
                bool bHaveIndividualModels = false;
                // Each distinct menu is simulated once. A menu repeated by another table or item
                // finds its key and is skipped. Within a menu the variables follow calculation
                // order, so conditional results are present before they are read.
                foreach (double[] adMenu in lMenus)
                {
                    progress.SetPosition(iSimA, string.Format("Scenario {0}: Simulating sensitivity {1}/{2}...", scenario.Label, iSimA + 1, lMenus.Count));
                    iSimA++;
                    if (!this.dicResults.ContainsKey(adMenu))
                    {
                        // Created before any variable is simulated, because every path writes into
                        // this inner dictionary and the conditional paths read from it.
                        this.dicResults[adMenu] = new Dictionary<int, SimulationModel>();
                        foreach (int iDV in lstDVColumns)
                        {
                            // bHaveIndividualModels becomes true when any variable uses individual
                            // or draw utilities. The report then fills in the HB, filter and
                            // weighting lines instead of N/A.
                            if (this.dicUtilities[iDV].UtilityType == UtilityType.Individual)
                            {
                                this.SimulateIndividualModel(adMenu, this.dicUtilities[iDV] as IIndividualUtilities, this.dicModels[iDV]);
                                bHaveIndividualModels = true;
                            }
                            else if (this.dicUtilities[iDV].UtilityType == UtilityType.Draws)
                            {
                                this.SimulateDrawModel(adMenu, this.dicUtilities[iDV] as IUtilityDraws, this.dicModels[iDV]);
                                bHaveIndividualModels = true;
                            }
                            else if (this.dicUtilities[iDV].UtilityType == UtilityType.Aggregate)
                            {
                                this.SimulateAggregateModel(adMenu, this.dicUtilities[iDV] as IAggregateUtilities, this.dicModels[iDV]);
                            }

                            if (progress.CheckForCancel())
                            {
                                throw new OperationCanceledException();
                            }
                        }
                    }
                }

                // Receives the base menu, not a stepped one. ReportResults clones it to rebuild
                // each step.
                this.ReportResults(adIndependentVariableValues, colWarnings, netinfo, demoinfo, reportgrid, progress, appsettings, bHaveIndividualModels);
                return;
            }
            catch (OperationCanceledException)
            {
                // A cancelled run returns without adding a report tab.
                return;
            }
            catch (Exception e)
            {
                // Adds the scenario label to the message and keeps the original exception as the
                // inner exception.
                throw new Exception(string.Format("Scenario {0}: {1}", scenario.Label, e.Message), e);
            }
            finally
            {
                // Runs on success, cancellation and error alike, so the progress meter is always
                // ended.
                progress.End();
                timer.Finish(false);
            }
        }
        /// <summary>
        /// No per-respondent data is cached here. The simulation methods read respondents through
        /// lstIDs and lstWeights.
        /// </summary>
        protected override void CacheRespondentData(Respondent resp)
        {
        }

        /// <summary>
        /// When the dependency is on an independent variable, the menu's level is tested directly.
        /// A match runs the plain simulation. A miss stores null and a reason. A dependency on any
        /// other type of variable goes to the conditional simulation.
        /// </summary>
        private void SimulateIndividualModel(double[] adMenu, IIndividualUtilities utils, IModel model)
        {
            TraceTimer timer = new TraceTimer("SensitivitySimulator.SimulateDrawModel");
            if (this.VariableInfo.DoesDependencyExist(model.DependentVariable))
            {
                int iConditionalVariable = 0;
                int[] aiConditionalCategories = null;
                this.VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);
                if (this.VariableInfo.GetVariableType(iConditionalVariable) == VariableType.Independent)
                {
                    // Converts the menu's 1-based level code to a 0-based category index.
                    // Convert.ToInt32 rounds, with ties going to even, so an interpolated 2.5
                    // becomes 2 (index 1) and 3.5 becomes 4 (index 3).
                    if (aiConditionalCategories.Contains(Convert.ToInt32(adMenu[iConditionalVariable]) - 1))
                    {
                        this.SimulateIndividualModelNoDependencies(adMenu, utils, model);
                    }
                    else
                    {
                        string strLabel = string.Join(",", aiConditionalCategories.Select(c => { return this.VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c); }));
                        this.dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}' [categories {1}]", this.VariableInfo.GetVariableLabel(iConditionalVariable), strLabel);
                        // A null result signals that this variable could not be simulated for
                        // this menu. dicFailureReason records why.
                        this.dicResults[adMenu][model.DependentVariable] = null;
                    }
                }
                else
                {
                    this.SimulateIndividualModelWithDependencies(adMenu, utils, model);
                }
            }
            else
            {
                this.SimulateIndividualModelNoDependencies(adMenu, utils, model);
            }
            timer.Finish(false);
        }
        /// <summary>
        /// Computes one probability vector per respondent, stores it under draw 0, and builds the
        /// weighted mean and standard error across all respondents in lstIDs.
        /// </summary>
        private void SimulateIndividualModelNoDependencies(double[] adMenu, IIndividualUtilities utils, IModel model)
        {
            SimulationModel result = new SimulationModel();
            result.UtilityType = UtilityType.Individual;
            // The number of rows in this matrix sets the length of every share and standard-error
            // vector built below.
            double[,] probabilities = Build.Build.Code(adMenu, this.VariableInfo, model);
            double[] dRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSquaredRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSqrtSampleSizes = new double[probabilities.GetLength(0)];
            double dTotalWeightForRespondents = 0;
            for (int iRespondent = 0; iRespondent < lstIDs.Count; iRespondent++)
            {
                double[] adResult = new double[probabilities.GetLength(0)];
                if (utils.IsRespondentAvailable(lstIDs[iRespondent]))
                {
                    // Compute the probabilities of choice/utilities for this respondent.
                    UtilityCase theRespondent = utils.GetRespondent(lstIDs[iRespondent]);
                    // The coded matrix is multiplied by the respondent's utilities and then passed
                    // through Multiply with the scenario exponent, Exp and Normalize. System.Math
                    // is written out elsewhere in this file because the bare Math here is a
                    // different type.
                    adResult = (Math.Normalize(Math.Exp(Math.Multiply(MatrixMath.Multiply(probabilities, theRespondent.Utilities), this.Scenario.Settings.Exponent))));
                    result.Set(lstIDs[iRespondent], 0, adResult);
                }
                else
                {
                    // A respondent with no utilities still counts with their own weight, using the
                    // mean-utility vector.
                    adResult = (Math.Normalize(Math.Exp(Math.Multiply(MatrixMath.Multiply(probabilities, dicMeanUtilities[model.DependentVariable]), this.Scenario.Settings.Exponent))));
                    result.Set(lstIDs[iRespondent], 0, adResult);
                }
                // Weighted sums of p and p squared give the weighted mean and variance for each
                // category.
                for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
                {
                    dRunningTotals[iColumn] += adResult[iColumn] * lstWeights[iRespondent];
                    dSquaredRunningTotals[iColumn] += (adResult[iColumn] * adResult[iColumn] * lstWeights[iRespondent]);
                }

                dTotalWeightForRespondents += lstWeights[iRespondent];
            }
            for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
            {
                // Example with two respondents of weight 1 and p of 0.2 and 0.6: the mean is 0.4,
                // the mean square is 0.2, and the variance is 0.2 - 0.16 = 0.04, so the standard
                // error is sqrt(0.04 / 2), about 0.141. With zero total weight these divisions
                // give NaN.
                dRunningTotals[iColumn] = dRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] = dSquaredRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] -= (dRunningTotals[iColumn] * dRunningTotals[iColumn]);
                if (dSquaredRunningTotals[iColumn] != 0)
                {
                    // Divides by the unweighted respondent count, not the summed weight. A zero
                    // variance leaves the standard error at its default of 0.
                    dSqrtSampleSizes[iColumn] = System.Math.Sqrt(dSquaredRunningTotals[iColumn] / (lstIDs.Count));
                }
            }

            result.Shares = dRunningTotals;
            result.StandardErrors = dSqrtSampleSizes;
            this.dicResults[adMenu][model.DependentVariable] = result;
            // Rewritten for every menu. The same respondents and weights give the same total each
            // time.
            this.dicSumRespWeights[model.DependentVariable] = dTotalWeightForRespondents;

        }
        /// <summary>
        /// Gives each respondent's joint probability: their own choice probabilities multiplied by
        /// the chance that the conditional variable falls in one of the allowed categories.
        /// </summary>
        private void SimulateIndividualModelWithDependencies(double[] adMenu, IIndividualUtilities utils, IModel model)
        {
            int iConditionalVariable = 0;
            int[] aiConditionalCategories = null;
            this.VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

            // Looks up the conditional variable's result for this same menu. Calculation order
            // guarantees it was attempted first. A variable whose simulation failed has a null
            // entry.
            SimulationModel conditional = this.dicResults[adMenu][iConditionalVariable];
            if (conditional == null)
            {
                this.dicResults[adMenu][model.DependentVariable] = null;
                this.dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}', which was not simulated.", this.VariableInfo.GetVariableLabel(iConditionalVariable));
                return;
            }

            SimulationModel result = new SimulationModel();
            // Marked Draws although only draw 0 is stored. NumDraws then counts one stored draw,
            // and the netted report's Draws branch averages that single value.
            result.UtilityType = UtilityType.Draws;


            double[,] probabilities = Build.Build.Code(adMenu, this.VariableInfo, model);
            double[] dRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSquaredRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSqrtSampleSizes = new double[probabilities.GetLength(0)];
            double dTotalWeightForRespondents = 0;
            for (int iRespondent = 0; iRespondent < lstIDs.Count; iRespondent++)
            {
                string respondent = lstIDs[iRespondent];
                double[] utilities = null;
                if (utils.IsRespondentAvailable(respondent))
                {
                    utilities = utils.GetRespondent(respondent).Utilities;
                }
                else
                {
                    utilities = this.dicMeanUtilities[model.DependentVariable];
                }
                double[] code = (Math.Normalize(Math.Exp(Math.Multiply(MatrixMath.Multiply(probabilities, utilities), this.Scenario.Settings.Exponent))));
                // Stored before the in-place scaling below. Because Set keeps the reference, the
                // stored vector ends up holding the joint values.
                result.Set(respondent, 0, code);

                // If the conditional model is aggregate, Get returns its Shares for every
                // respondent. Otherwise it returns this respondent's own vector. Example:
                // conditional [0.5, 0.3, 0.2] with allowed categories {0, 2} gives 0.7.
                double dConditionalProbability = conditional.Get(respondent, 0).Where((d, i) => aiConditionalCategories.Contains(i)).Sum();

                for (int j = 0; j < code.Length; j++)
                {
                    code[j] = code[j] * dConditionalProbability;
                }

                for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
                {
                    dRunningTotals[iColumn] += code[iColumn] * lstWeights[iRespondent];
                    dSquaredRunningTotals[iColumn] += (code[iColumn] * code[iColumn] * lstWeights[iRespondent]);
                }

                dTotalWeightForRespondents += lstWeights[iRespondent];
            }
            for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
            {
                dRunningTotals[iColumn] = dRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] = dSquaredRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] -= (dRunningTotals[iColumn] * dRunningTotals[iColumn]);
                if (dSquaredRunningTotals[iColumn] != 0)
                {
                    dSqrtSampleSizes[iColumn] = System.Math.Sqrt(dSquaredRunningTotals[iColumn] / (lstIDs.Count));
                }
            }

            result.Shares = dRunningTotals;
            result.StandardErrors = dSqrtSampleSizes;
            this.dicResults[adMenu][model.DependentVariable] = result;
            this.dicSumRespWeights[model.DependentVariable] = dTotalWeightForRespondents;
        }

        /// <summary>
        /// Dispatches in the same way as SimulateIndividualModel, but to the draw-based methods.
        /// </summary>
        private void SimulateDrawModel(double[] adMenu, IUtilityDraws utils, IModel model)
        {
            TraceTimer timer = new TraceTimer("SensitivitySimulator.SimulateDrawModel");
            if (this.VariableInfo.DoesDependencyExist(model.DependentVariable))
            {
                int iConditionalVariable = 0;
                int[] aiConditionalCategories = null;
                this.VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);
                if (this.VariableInfo.GetVariableType(iConditionalVariable) == VariableType.Independent)
                {
                    if (aiConditionalCategories.Contains(Convert.ToInt32(adMenu[iConditionalVariable]) - 1))
                    {
                        this.SimulateDrawModelNoDependencies(adMenu, utils, model);
                    }
                    else
                    {
                        string strLabel = string.Join(",", aiConditionalCategories.Select(c => { return this.VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c); }));
                        this.dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}' [categories {1}]", this.VariableInfo.GetVariableLabel(iConditionalVariable), strLabel);
                        this.dicResults[adMenu][model.DependentVariable] = null;
                    }
                }
                else
                {
                    this.SimulateDrawModelWithDependencies(adMenu, utils, model);
                }
            }
            else
            {
                this.SimulateDrawModelNoDependencies(adMenu, utils, model);
            }
            timer.Finish(false);
        }
        /// <summary>
        /// An available respondent contributes the average of their per-draw probability vectors.
        /// Every draw is also stored so that the netted report can average them itself.
        /// </summary>
        private void SimulateDrawModelNoDependencies(double[] adMenu, IUtilityDraws utils, IModel model)
        {
            SimulationModel result = new SimulationModel();
            result.UtilityType = UtilityType.Draws;
            double[,] probabilities = Build.Build.Code(adMenu, this.VariableInfo, model);
            double[] dRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSquaredRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSqrtSampleSizes = new double[probabilities.GetLength(0)];
            double dTotalWeightForRespondents = 0;
            for (int iRespondent = 0; iRespondent < lstIDs.Count; iRespondent++)
            {
                double[] adDrawAverage = new double[probabilities.GetLength(0)];
                if (utils.IsRespondentAvailable(lstIDs[iRespondent]))
                {
                    // Each draw passes through the same chain as the individual path, using that
                    // draw's utilities.
                    for (int iDraw = 0; iDraw < utils.DrawCount; iDraw++)
                    {
                        // Compute the probabilities of choice/utilities for this respondent.
                        UtilityCase theRespondent = utils.GetDraw(lstIDs[iRespondent], iDraw);
                        double[] adResult = (Math.Normalize(Math.Exp(Math.Multiply(MatrixMath.Multiply(probabilities, theRespondent.Utilities), this.Scenario.Settings.Exponent))));
                        result.Set(lstIDs[iRespondent], iDraw, adResult);
                        for (int j = 0; j < adResult.Length; j++)
                        {
                            adDrawAverage[j] += adResult[j];
                        }
                    }
                    for (int j = 0; j < adDrawAverage.Length; j++)
                    {
                        adDrawAverage[j] /= utils.DrawCount;
                    }
                }
                else
                {
                    // A respondent without draws gets one mean-utility vector. The same array is
                    // stored under every draw index, so NumDraws and the netted averaging still
                    // find DrawCount entries.
                    adDrawAverage = (Math.Normalize(Math.Exp(Math.Multiply(MatrixMath.Multiply(probabilities, dicMeanUtilities[model.DependentVariable]), this.Scenario.Settings.Exponent))));
                    for (int iDraw = 0; iDraw < utils.DrawCount; iDraw++)
                    {
                        result.Set(lstIDs[iRespondent], iDraw, adDrawAverage);
                    }
                }
                // Variance uses each respondent's draw-averaged vector, so the standard error
                // reflects spread across respondents, not across draws.
                for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
                {
                    dRunningTotals[iColumn] += adDrawAverage[iColumn] * lstWeights[iRespondent];
                    dSquaredRunningTotals[iColumn] += (adDrawAverage[iColumn] * adDrawAverage[iColumn] * lstWeights[iRespondent]);
                }

                dTotalWeightForRespondents += lstWeights[iRespondent];
            }
            for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
            {
                dRunningTotals[iColumn] = dRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] = dSquaredRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] -= (dRunningTotals[iColumn] * dRunningTotals[iColumn]);
                if (dSquaredRunningTotals[iColumn] != 0)
                {
                    dSqrtSampleSizes[iColumn] = System.Math.Sqrt(dSquaredRunningTotals[iColumn] / (lstIDs.Count));
                }
            }

            result.Shares = dRunningTotals;
            result.StandardErrors = dSqrtSampleSizes;
            this.dicResults[adMenu][model.DependentVariable] = result;
            this.dicSumRespWeights[model.DependentVariable] = dTotalWeightForRespondents;
        }
        /// <summary>
        /// Scales each draw by the conditional probability taken from the same draw index of the
        /// conditional variable's result. An aggregate conditional returns the same Shares for
        /// every draw.
        /// </summary>
        private void SimulateDrawModelWithDependencies(double[] adMenu, IUtilityDraws utils, IModel model)
        {
            int iConditionalVariable = 0;
            int[] aiConditionalCategories = null;
            this.VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

            SimulationModel conditional = this.dicResults[adMenu][iConditionalVariable];
            if (conditional == null)
            {
                this.dicResults[adMenu][model.DependentVariable] = null;
                this.dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}', which was not simulated.", this.VariableInfo.GetVariableLabel(iConditionalVariable));
                return;
            }

            SimulationModel result = new SimulationModel();
            result.UtilityType = UtilityType.Draws;


            double[,] probabilities = Build.Build.Code(adMenu, this.VariableInfo, model);
            double[] dRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSquaredRunningTotals = new double[probabilities.GetLength(0)];
            double[] dSqrtSampleSizes = new double[probabilities.GetLength(0)];
            double dTotalWeightForRespondents = 0;
            for (int iRespondent = 0; iRespondent < lstIDs.Count; iRespondent++)
            {
                string respondent = lstIDs[iRespondent];
                double[] adDrawAverage = new double[probabilities.GetLength(0)];
                for (int iDraw = 0; iDraw < utils.DrawCount; iDraw++)
                {
                    double[] utilities = null;
                    if (utils.IsRespondentAvailable(respondent))
                    {
                        utilities = utils.GetDraw(respondent, iDraw).Utilities;
                    }
                    else
                    {
                        // A respondent without draws gets the mean-utility vector for each draw,
                        // so all of that respondent's draws are equal.
                        utilities = this.dicMeanUtilities[model.DependentVariable];
                    }
                    double[] code = (Math.Normalize(Math.Exp(Math.Multiply(MatrixMath.Multiply(probabilities, utilities), this.Scenario.Settings.Exponent))));
                    // Stored before the scaling below, which is applied in place. Because Set keeps
                    // the reference, the stored draws end up holding the joint values.
                    result.Set(respondent, iDraw, code);

                    double dConditionalProbability = conditional.Get(respondent, iDraw).Where((d, i) => aiConditionalCategories.Contains(i)).Sum();

                    for (int j = 0; j < code.Length; j++)
                    {
                        code[j] *= dConditionalProbability;
                        adDrawAverage[j] += code[j];
                    }
                }
                // Averages the joint, already scaled values across draws before they enter the
                // respondent totals.
                for (int j = 0; j < adDrawAverage.Length; j++)
                {
                    adDrawAverage[j] /= utils.DrawCount;
                }

                for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
                {
                    dRunningTotals[iColumn] += adDrawAverage[iColumn] * lstWeights[iRespondent];
                    dSquaredRunningTotals[iColumn] += (adDrawAverage[iColumn] * adDrawAverage[iColumn] * lstWeights[iRespondent]);
                }

                dTotalWeightForRespondents += lstWeights[iRespondent];
            }
            for (int iColumn = 0; iColumn < dRunningTotals.Length; iColumn++)
            {
                dRunningTotals[iColumn] = dRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] = dSquaredRunningTotals[iColumn] / dTotalWeightForRespondents;
                dSquaredRunningTotals[iColumn] -= (dRunningTotals[iColumn] * dRunningTotals[iColumn]);
                if (dSquaredRunningTotals[iColumn] != 0)
                {
                    dSqrtSampleSizes[iColumn] = System.Math.Sqrt(dSquaredRunningTotals[iColumn] / (lstIDs.Count));
                }
            }

            result.Shares = dRunningTotals;
            result.StandardErrors = dSqrtSampleSizes;
            this.dicResults[adMenu][model.DependentVariable] = result;
            this.dicSumRespWeights[model.DependentVariable] = dTotalWeightForRespondents;
        }

        /// <summary>
        /// Produces a single share vector for the whole sample. Nothing is stored per respondent
        /// and StandardErrors stays null.
        /// </summary>
        private void SimulateAggregateModel(double[] adMenu, IAggregateUtilities utils, IModel model)
        {
            SimulationModel result = new SimulationModel();
            result.UtilityType = UtilityType.Aggregate;
            double[,] probabilities = Build.Build.Code(adMenu, this.VariableInfo, model);
            double[] shares = (Math.Normalize(Math.Exp(Math.Multiply(MatrixMath.Multiply(probabilities, utils.Utilities), this.Scenario.Settings.Exponent))));
            if (this.VariableInfo.DoesDependencyExist(model.DependentVariable))
            {
                // Aggregate models get the conditional probability from GetConditionalProbability
                // and do not branch on the conditional variable's type here.
                double dConditionalProbability = GetConditionalProbability(adMenu, model.DependentVariable);
                // NaN means the condition failed. The reason is recorded by
                // GetConditionalProbability. The result for this menu is null.
                if (Double.IsNaN(dConditionalProbability))
                {
                    this.dicResults[adMenu][model.DependentVariable] = null;
                    return;
                }

                // Cap off the conditional query!
                shares = shares.Select(d =>
                {
                    return d * dConditionalProbability;
                }).ToArray();
            }
            result.Shares = shares;
            this.dicResults[adMenu][model.DependentVariable] = result;
            // NaN marks this variable as aggregate. ReportResults relies on this to tell logit
            // runs from HB runs.
            this.dicSumRespWeights[model.DependentVariable] = Double.NaN;
        }

        /// <summary>
        /// A Dependent condition returns the conditional variable's Shares summed over the allowed
        /// categories. An Independent condition returns 1.0 when the menu's level is allowed. Any
        /// failure records a reason and returns NaN. A continuous condition throws, and Simulate
        /// wraps the exception with the scenario label.
        /// </summary>
        private double GetConditionalProbability(double[] adMenu, int dv)
        {
            int iConditionalVariable = this.VariableInfo.GetDependencyVariable(dv);
            int[] aiConditionalCategories = this.VariableInfo.GetDependencyCategories(dv);
            VariableType vartype = this.VariableInfo.GetVariableType(iConditionalVariable);
            switch (vartype)
            {
                case BRASATEC.Data.MBC.VariableType.Dependent:
                    SimulationModel conditional = this.dicResults[adMenu][iConditionalVariable];
                    if (conditional != null)
                    {
                        return conditional.Shares.Where((d, i) => aiConditionalCategories.Contains(i)).Sum();
                    }
                    else
                    {
                        this.dicFailureReason[dv] = string.Format("Dependency on '{0}', which was not simulated.", this.VariableInfo.GetVariableLabel(iConditionalVariable));
                    }
                    break;
                case BRASATEC.Data.MBC.VariableType.Independent:
                    // Requires exact equality between a 1-based menu code and category + 1. A menu
                    // value of 2 with allowed categories {1} matches. An interpolated 2.5 matches
                    // nothing, which gives NaN.
                    if (aiConditionalCategories.Where(c => c + 1 == adMenu[iConditionalVariable]).Count() > 0)
                    {
                        return 1.0;
                    }
                    else
                    {
                        string strLabel = string.Join(",", aiConditionalCategories.Select(c => { return this.VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c); }));
                        this.dicFailureReason[dv] = string.Format("Dependency on '{0}' [categories {1}]", this.VariableInfo.GetVariableLabel(iConditionalVariable), strLabel);
                    }
                    break;
                case BRASATEC.Data.MBC.VariableType.IndependentContinuous:
                    throw new Exception("Cannot be conditional on a continuous variable.");
            }
            return Double.NaN;
        }


        /// <summary>
        /// Writes one tab: the settings block, the independent-variable specification, the
        /// warnings, then each table. adMenu is the base menu that Simulate passes in.
        /// </summary>
        private void ReportResults(double[] adMenu, IEnumerable<string> colWarnings, INettedVariableInfo netinfo, IDemographicData demoinfo, IReportGrid reportgrid, IProgressMeter progress, IApplicationSettings appsettings, bool bHBRuns)
        {
            reportgrid.AddTab(this.Scenario.Label);

            // Write out the settings from when this was last run.
            reportgrid.Write("Simulation Settings:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed(1);

            bool lookForFirstRun = true;
            // Lists every dependent variable that has a utility set, in VariableInfo order,
            // whether or not it appears in a table. Only the first row carries the label, and
            // later rows start with a blank cell so the values line up.
            foreach (int iDependentVariable in this.VariableInfo.DependentVariables)
            {
                if (!string.IsNullOrEmpty(this.Scenario.Settings.GetUtilitySet(iDependentVariable)))
                {
                    if (lookForFirstRun)
                    {
                        reportgrid.Write("Utility Runs:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        lookForFirstRun = false;
                    }
                    else
                    {
                        reportgrid.Write();
                    }
                    reportgrid.Write(this.Scenario.Settings.GetUtilitySet(iDependentVariable), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);
                }
            }

            // We use the current settings because (while maybe invalid) they are the ones used for the simulations
            
            reportgrid.Write("HB Runs Use:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            // With no individual or draw models, the HB-related lines show N/A.
            if (bHBRuns)
            {
                if (this.Scenario.Settings.UsePointEstimates)
                {
                    reportgrid.Write("Point Estimates", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
                else
                {
                    reportgrid.Write("Draws", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
            }
            else
            {
                reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
            }
            reportgrid.LineFeed(1);

            reportgrid.Write("Respondent Filters:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            if (bHBRuns)
            {
                // The filter summary appears only when the filter info exists, is enabled and
                // demographics are available. The included count is lstIDs.Count.
                if (this.Scenario.Settings.RespondentFilterInfo != null && this.Scenario.Settings.RespondentFilterInfo.Enabled && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(this.Scenario.Settings.RespondentFilterInfo.GetFilterSummary(false, demoinfo), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);
                    reportgrid.Write("Number of included respondents:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(lstIDs.Count, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
                else
                {
                    reportgrid.Write("None", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
            }
            else
            {
                reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
            }
            reportgrid.LineFeed(1);

            reportgrid.Write("Respondent Weighted by:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            // The weighting variable is 1-based and 0 means none, so the demographic label index
            // is one less.
            int iRespWtVar = this.Scenario.Settings.RespondentWeightInfo.GetRespondentWeightingVariable();
            if (bHBRuns)
            {
                if ((iRespWtVar != 0) && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(demoinfo.GetDemographicLabel(iRespWtVar - 1), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
                else
                {
                    reportgrid.Write("None", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                }
            }
            else
            {
                reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
            }
            reportgrid.LineFeed(1);

            // Double.Equals treats NaN as equal to NaN, so Distinct and Contains group aggregate
            // entries together. All values equal with HB runs prints the total. All values equal
            // without HB runs means all are aggregate and gives a warning. NaN plus one other
            // value gives the mixture warning. Anything else reports differing totals.
            if ((iRespWtVar != 0) && demoinfo.IsDemographicDataAvailable)
            {
                if (this.dicSumRespWeights.Values.Distinct().Count() == 1)
                {
                    if (bHBRuns)
                    {
                        reportgrid.Write("Weighted Respondents:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(this.dicSumRespWeights.Values.First(), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }
                    else
                    {
                        reportgrid.Write("Warning: Respondent weights not applied within logit simulations.  Weights can be applied during Logit estimation.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }
                }
                else
                {
                    if (this.dicSumRespWeights.Values.Contains(Double.NaN))
                    {
                        if (this.dicSumRespWeights.Values.Where(v => !Double.IsNaN(v)).Distinct().Count() == 1)
                        {
                            reportgrid.Write("Warning: Mixture of HB runs and Logit runs included.  Weighting only applied to HB runs.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                        else
                        {
                            reportgrid.Write("Warning: There are HB runs where the weighted number of respondents differ.  Please check the filters used in the models.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                    }
                    else
                    {
                        reportgrid.Write("Warning: There are HB runs where the weighted number of respondents differ.  Please check the filters used in the models.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }
                }
            }

            reportgrid.Write("Exponent:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            reportgrid.Write(this.Scenario.Settings.Exponent, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
            reportgrid.LineFeed(2);

            reportgrid.Write("Independent Variable Specification:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed(1);

            // Shows each variable's Value as entered, not the converted level code. Not-available
            // variables show N/A.
            for (int iIndependentVariable = 0; iIndependentVariable < adMenu.Length; iIndependentVariable++)
            {
                if (this.Scenario.Option.Variables[iIndependentVariable].IsFormula)
                {
                    throw new NotSupportedException("Formula values are not supported in sensitivity simulations.");
                }
                else if (this.Scenario.Option.Variables[iIndependentVariable].IsNotAvailable)
                {
                    reportgrid.Write(VariableInfo.GetVariableLabel(iIndependentVariable), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);
                }
                else if (this.Scenario.Option.Variables[iIndependentVariable].IsNumber)
                {
                    // We check that this is not a dependent variable because in this case all attribute values for dependent variables are NAd
                    // (so that they don't take on any other value for a menu) and we don't want to "confuse" users by putting this to screen...
                    if (VariableInfo.GetVariableType(iIndependentVariable) != VariableType.Dependent)
                    {
                        reportgrid.Write(VariableInfo.GetVariableLabel(iIndependentVariable), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(this.Scenario.Option.Variables[iIndependentVariable].Value, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }
                }
            }
            reportgrid.LineFeed(1);

            reportgrid.Write("Simulation Results:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed(2);

            // The warnings gathered in Simulate, each on its own row.
            foreach (string strWarning in colWarnings)
            {
                reportgrid.Write(strWarning, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed(1);
            }


            SensitivityTable[] aTables = this.Scenario.Settings.SensitivityTables.Tables.ToArray();
            for (int iTableNumber = 0; iTableNumber < this.Scenario.Settings.SensitivityTables.TableCount; iTableNumber++)
            {
                reportgrid.Write(string.Format("Table {0}", iTableNumber + 1), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed(1);

                // Two blank header cells sit above the label column and the step column of every
                // row.
                reportgrid.Write();
                reportgrid.Write();
                // Header columns come per item and per independent variable. A netted item gets
                // one column. A plain item gets one column per selected category. These counts
                // must match the iCategoriesSoFar increments below, or the values fall under the
                // wrong headers.
                foreach (SensitivityTableItem item in aTables[iTableNumber].Items)
                {
                    foreach (SensitivityTableItem.IVInfo ivinfo in item.IndependentVariables)
                    {
                        if (item.IsNettedVariable)
                        {
                            switch (this.Scenario.Settings.SensitivityTables.ColumnLabel)
                            {
                                case SensitivityTableSet.ColumnLabels.IndependentVariable:
                                    reportgrid.Write(VariableInfo.GetVariableLabel(ivinfo.Variable), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                    break;
                                case SensitivityTableSet.ColumnLabels.DependentVariable:
                                    reportgrid.Write(item.NettedVariableLabel, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                    break;
                                case SensitivityTableSet.ColumnLabels.Both:
                                    reportgrid.Write(string.Format("{0} on {1}", VariableInfo.GetVariableLabel(ivinfo.Variable), item.NettedVariableLabel), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                    break;
                            }
                        }
                        else
                        {
                            foreach (int iDependentCategory in item.DependentCategories)
                            {
                                switch (this.Scenario.Settings.SensitivityTables.ColumnLabel)
                                {
                                    case SensitivityTableSet.ColumnLabels.IndependentVariable:
                                        reportgrid.Write(VariableInfo.GetVariableLabel(ivinfo.Variable), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                        break;
                                    case SensitivityTableSet.ColumnLabels.DependentVariable:
                                        reportgrid.Write(VariableInfo.GetVariableCategoryLabel(item.DependentVariable, iDependentCategory), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                        break;
                                    case SensitivityTableSet.ColumnLabels.Both:
                                        reportgrid.Write(string.Format("{0} on {1}", VariableInfo.GetVariableLabel(ivinfo.Variable), VariableInfo.GetVariableCategoryLabel(item.DependentVariable, iDependentCategory)), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                        break;
                                }
                            }
                        }
                    }
                }
                reportgrid.LineFeed(1);

                // Then each row
                int iCategoriesSoFar = 2;
                foreach (SensitivityTableItem item in aTables[iTableNumber].Items)
                {
                    for (int iVariable = 0; iVariable < item.IndependentVariables.Count(); iVariable++)
                    {
                        List<double> lstSteps = new List<double>();
                        SensitivityTableItem.IVInfo ivinfo = item.IndependentVariables[iVariable];
                        // Rebuilds the steps exactly as Simulate did. None uses dItem++ with
                        // Round(…, 0), which gives the same values as Simulate's integer levels.
                        // Any difference would make the dicResults lookup throw
                        // KeyNotFoundException.
                        switch (ivinfo.InterpolationStep)
                        {
                            case SensitivityTableItem.InterpolationSteps.None:
                                for (double dItem = 1; dItem <= this.VariableInfo.GetVariableCategoryCount(ivinfo.Variable); dItem++)
                                {
                                    lstSteps.Add(System.Math.Round(dItem, 0));
                                }
                                break;
                            case SensitivityTableItem.InterpolationSteps.Two:
                                for (double dItem = 1; dItem <= VariableInfo.GetVariableCategoryCount(ivinfo.Variable); dItem += 0.5)
                                {
                                    lstSteps.Add(System.Math.Round(dItem, 1));
                                }
                                break;
                            case SensitivityTableItem.InterpolationSteps.Four:
                                for (double dItem = 1; dItem <= VariableInfo.GetVariableCategoryCount(ivinfo.Variable); dItem += 0.25)
                                {
                                    lstSteps.Add(System.Math.Round(dItem, 2));
                                }
                                break;
                            case SensitivityTableItem.InterpolationSteps.Five:
                                for (double dItem = 1; dItem <= VariableInfo.GetVariableCategoryCount(ivinfo.Variable) + 0.05; dItem += 0.2)
                                {
                                    lstSteps.Add(System.Math.Round(dItem, 1));
                                }
                                break;
                            case SensitivityTableItem.InterpolationSteps.Ten:
                                for (double dItem = 1; dItem <= VariableInfo.GetVariableCategoryCount(ivinfo.Variable) + 0.05; dItem += 0.1)
                                {
                                    lstSteps.Add(System.Math.Round(dItem, 1));
                                }
                                break;
                            case SensitivityTableItem.InterpolationSteps.Custom:
                                if (this.VariableInfo.GetVariableType(ivinfo.Variable) == BRASATEC.Data.MBC.VariableType.Independent)
                                {
                                    foreach (double dItem in ivinfo.CustomSteps)
                                    {
                                        lstSteps.Add(LevelValues.ToLevelCode(dItem, VariableInfo.GetVariableCategoryValues(ivinfo.Variable).ToArray()));
                                    }
                                }
                                else
                                {
                                    lstSteps.AddRange(ivinfo.CustomSteps);
                                }
                                break;
                        }

                        // Only the first row of each block carries the variable's label.
                        bool bEmptyColumn = true;
                        foreach (double dItem in lstSteps)
                        {
                            double[] adStepMenu = (double[])adMenu.Clone();
                            adStepMenu[ivinfo.Variable] = dItem;
                            if (bEmptyColumn)
                            {
                                bEmptyColumn = false;
                                reportgrid.Write(VariableInfo.GetVariableLabel(ivinfo.Variable), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                            else
                            {
                                reportgrid.Write();
                            }
                            // Whole-number steps of a categorical variable can show the level
                            // label. Fractional steps show the interpolated attribute value instead,
                            // and a continuous variable's steps are its raw values. % 1 == 0 depends
                            // on the rounding having produced an exact integer.
                            if ((dItem % 1 == 0) && VariableInfo.GetVariableType(ivinfo.Variable) == VariableType.Independent && (this.Scenario.Settings.SensitivityTables.RowLabel == SensitivityTableSet.RowLabels.Labels))
                            {
                                reportgrid.Write(VariableInfo.GetVariableCategoryLabel(ivinfo.Variable, Convert.ToInt32(dItem) - 1), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                            else if (VariableInfo.GetVariableType(ivinfo.Variable) == VariableType.Independent)
                            {
                                reportgrid.Write(LevelValues.ToLevelValue(dItem, VariableInfo.GetVariableCategoryValues(ivinfo.Variable).ToArray()), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                            else
                            {
                                reportgrid.Write(dItem, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            }

                            // Blank cells skip the columns of earlier blocks so this block's
                            // values land in its own columns.
                            for (int i = 2; i < iCategoriesSoFar; i++)
                            {
                                reportgrid.Write();
                            }

                            if (!item.IsNettedVariable)
                            {
                                // A null result means this variable could not be simulated for
                                // this menu.
                                SimulationModel result = this.dicResults[adStepMenu][item.DependentVariable];
                                // One cell per selected category, taken from the weighted Shares
                                // for this menu.
                                foreach (int iDependentCategory in item.DependentCategories)
                                {
                                    if (result == null)
                                        reportgrid.Write("N/A", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                    else
                                        reportgrid.Write(result.Shares[iDependentCategory], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                }
                            }
                            else
                            {
                                NettedVariable nv = netinfo.GetVariable(item.NettedVariableLabel);
                                // A netted cell shows N/A when the variable no longer exists, has
                                // no categories, or any component variable failed on this menu.
                                if (nv == null || nv.Categories == null || nv.Categories.Length == 0 ||
                                    nv.Categories.Any(vc => this.dicResults[adStepMenu][vc.Variable] == null))
                                {
                                    reportgrid.Write("N/A", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                }
                                else
                                {
                                    // Sums each respondent's probabilities over the netted
                                    // (variable, category) pairs, then takes the weighted mean
                                    // over respondents. Example: a respondent with 0.3 and 0.2 on
                                    // two pairs totals 0.5. For an aggregate component every
                                    // respondent adds the same share.
                                    double dRunningPseudoWeightedTotal = 0;
                                    double dRunningPseudoWeightedCount = 0;
                                    for (int iRespondent = 0; iRespondent < lstIDs.Count; iRespondent++)
                                    {
                                        string respondent = lstIDs[iRespondent];
                                        double dRespondentTotal = 0;
                                        foreach (NettedVariable.VariableCategoryPair vc in nv.Categories)
                                        {
                                            SimulationModel result = this.dicResults[adStepMenu][vc.Variable];
                                            switch (result.UtilityType)
                                            {
                                                case UtilityType.Aggregate:
                                                    dRespondentTotal += result.Shares[vc.Category];
                                                    break;
                                                // Uses the respondent's stored vector when present,
                                                // otherwise the pooled Shares.
                                                case UtilityType.Individual:
                                                    double[] thisCode = null;

                                                    if (result.IsRespondentAvailable(respondent))
                                                    {
                                                        thisCode = result.Get(respondent, 0);
                                                    }
                                                    else
                                                    {
                                                        thisCode = result.Shares;
                                                    }
                                                    dRespondentTotal += thisCode[vc.Category];

                                                    break;
                                                // Averages the respondent's stored draws.
                                                // Respondents without stored draws fall back to the
                                                // pooled Shares.
                                                case UtilityType.Draws:
                                                    if (result.IsRespondentAvailable(respondent))
                                                    {
                                                        double dDrawTotals = 0;
                                                        for (int iDraw = 0; iDraw < result.NumDraws; iDraw++)
                                                        {
                                                            double[] thisCode2 = result.Get(respondent, iDraw);
                                                            dDrawTotals += thisCode2[vc.Category];
                                                        }
                                                        dRespondentTotal += (dDrawTotals / result.NumDraws);
                                                    }
                                                    else
                                                    {
                                                        dRespondentTotal += result.Shares[vc.Category];
                                                    }
                                                    break;
                                                default:
                                                    throw new Exception("Invalid utility type");
                                            }
                                        }
                                        dRunningPseudoWeightedTotal += (dRespondentTotal * lstWeights[iRespondent]);
                                        dRunningPseudoWeightedCount += lstWeights[iRespondent];
                                    }
                                    // Divides by the summed weight. The weights apply here even to
                                    // aggregate components.
                                    dRunningPseudoWeightedTotal = dRunningPseudoWeightedTotal / dRunningPseudoWeightedCount;
                                    reportgrid.Write(dRunningPseudoWeightedTotal, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                                }
                            }
                            reportgrid.LineFeed(1);
                        }
                        // Advances the block start by the number of columns this variable took in
                        // the header.
                        if (item.IsNettedVariable)
                        {
                            iCategoriesSoFar += 1;
                        }
                        else
                        {
                            iCategoriesSoFar += item.DependentCategories.Length;
                        }
                    }
                }
                // Leaves a blank line between tables.
                reportgrid.LineFeed(1);
            }
        }
    }
}
