using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;

using BRASATEC;
using BRASATEC.Application;
using BRASATEC.Analysis;
using BRASATEC.Data;
using BRASATEC.Data.MBC;
using BRASATEC.MBC.Utilities;
using BRASATEC.MBC.Build;
using BRASATEC.MBC.Models;
using BRASATEC.Application.Licensing;

namespace BRASATEC.Data.Simulation.MBC
{
    /// <summary>
    /// Implements ISimulator on top of SimulatorBase; the dictionaries below hold a run's results
    /// and are read by ReportResults after all models have been simulated.
    /// </summary>
    class ChoiceProbabilitySimulator : SimulatorBase,ISimulator
    {
        #region Simulation Model Class
        /// <summary>
        /// Holds one dependent variable's simulated category probabilities: Shares and
        /// StandardErrors for the whole sample plus, for individual and draw models, a probability
        /// array per respondent and draw.
        /// </summary>
        private class SimulationModel
        {
            /// <summary>
            /// Keyed by respondent ID, then by draw index; individual models use draw 0 only. Set
            /// stores the array it is given, so a caller that changes that array afterwards also
            /// changes what Get returns.
            /// </summary>
            private Dictionary<string, Dictionary<int, double[]>> dicRespondents = new Dictionary<string, Dictionary<int, double[]>>();
            public UtilityType UtilityType { get; set; }
            public double[] Shares { get; set; }
            public double[] StandardErrors { get; set; }
            /// <summary>
            /// Aggregate models report 0 draws and individual models 1. Otherwise the count comes
            /// from the first respondent's draw dictionary, which assumes every respondent holds
            /// the same number of draws; with no respondents it is 0. The conditional individual
            /// model is typed Draws but holds only draw 0, so this also returns 1 for it.
            /// </summary>
            public int NumDraws { get { if (UtilityType == UtilityType.Aggregate){ return 0; } else if (UtilityType == UtilityType.Individual) { return 1; } else if (dicRespondents.Count > 0) { return dicRespondents.Values.First().Count; } else { return 0; } } }
            public void Set(string resp, int draw, double[] adProbabilities)
            {
                // Creates the respondent's draw dictionary on first use; setting the same
                // respondent and draw again replaces the earlier array.
                if (!dicRespondents.ContainsKey(resp)) { dicRespondents[resp] = new Dictionary<int, double[]>(); }
                dicRespondents[resp][draw] = adProbabilities;
            }
            public double[] Get(string resp, int draw)
            {
                // An aggregate model has no respondent data, so every respondent and draw gets the
                // sample Shares. For other types, a missing respondent or draw throws
                // KeyNotFoundException, which is why callers check IsRespondentAvailable first.
                if (UtilityType == UtilityType.Aggregate) { return Shares; } else { return dicRespondents[resp][draw]; }
            }
            public bool IsRespondentAvailable(string resp)
            {
                return dicRespondents.ContainsKey(resp);
            }
        }
        #endregion
        /// <summary>
        /// Result per dependent variable index. A null value marks a model that was attempted but
        /// could not be simulated; conditional models, netted variables and ReportResults all test
        /// for it.
        /// </summary>
        private Dictionary<int, SimulationModel> dicModels = new Dictionary<int, SimulationModel>();
        /// <summary>
        /// Per-respondent, per-dependent-variable probability arrays, filled only when
        /// SaveIndividualResults is on and written to a separate tab.
        /// </summary>
        private Dictionary<string, Dictionary<int, double[]>> dicIndividualResults = new Dictionary<string, Dictionary<int, double[]>>();
        /// <summary>
        /// Mean utilities returned by ReadUtilitySet for each dependent variable; respondents
        /// without their own utilities in a set are simulated with these.
        /// </summary>
        private Dictionary<int,double[]> dicMeanUtilities = new Dictionary<int, double[]>();
        /// <summary>
        /// Text shown in place of a model's results when its dicModels entry is null.
        /// </summary>
        private Dictionary<int, string> dicFailureReason = new Dictionary<int, string>();
        /// <summary>
        /// Total respondent weight per simulated model. Aggregate models store NaN, which
        /// ReportResults uses to tell logit runs from HB runs.
        /// </summary>
        private Dictionary<int, double> dicSumRespWeights = new Dictionary<int, double>();
        /// <summary>
        /// Netted variable share and standard error keyed by netted variable label; the standard
        /// error is NaN when any contributing model is aggregate.
        /// </summary>
        private Dictionary<string, double> dicNettedVarShares = new Dictionary<string, double>();
        private Dictionary<string, double> dicNettedVarStdErrs = new Dictionary<string, double>();

        /// <summary>
        /// Only stores the culture; every other input arrives through Simulate.
        /// </summary>
        public ChoiceProbabilitySimulator(CultureInfo locale)
        {
            this.locale = locale;
        }

        /// <summary>
        /// Entry point for one scenario. Cancellation through the progress meter ends the run
        /// quietly and keeps whatever part of the report was already written. Any other exception
        /// is rethrown with the scenario label prefixed and the original exception as the inner
        /// one. The progress meter is ended and the timer finished on every path.
        /// </summary>
        public void Simulate(ILicense license, IMBCScenario scenario, IVariableInfo varinfo, INettedVariableInfo netinfo, IData datainfo, IDemographicData demoinfo, ITaskListInfo tasklist, IUtilityManager  utilinfo, IReportGrid reportgrid, IApplicationSettings appsettings, IProgressMeter progress)
        {
            TraceTimer ttTimer = new TraceTimer("ChoiceProbabilitySimulator.Simulate");
            try
            {
                Initialize(license, scenario, varinfo, datainfo, demoinfo, progress);
                // Failure reasons and weight totals are cleared per run, so an earlier scenario's
                // entries do not appear in this scenario's report or upset the weight comparison
                // in ReportResults.
                dicFailureReason.Clear();
                dicSumRespWeights.Clear();
                List<string> lstWarnings = new List<string>();

                //
                // Menu/Scenario Setup
                //
                double[] adMenu = new double[VariableInfo.VariableCount];
                // adMenu holds one value per variable, in variable order. Categorical independents
                // get a level code, continuous ones get the raw number, and blank or not-available
                // entries get double.Epsilon. Anything else, such as a number on a dependent
                // variable or non-numeric text, keeps the default 0.
                ScenarioOption so = scenario.Option;
                for (int i = 0; i < adMenu.Length; ++i)
                {
                    if (so.Variables[i].IsFormula)
                    {
                        // A formula entry stops the whole scenario; the caller receives this
                        // message prefixed with the scenario label.
                        throw new NotSupportedException("Formula variables are not supported.");
                    }
                    else if (string.IsNullOrEmpty(so.Variables[i].Value) || so.Variables[i].IsNotAvailable)
                    {
                        // Epsilon is used instead of 0 to mark the variable as unset. The
                        // dependency checks round it to level 0, which is category -1, so it never
                        // selects a conditional category.
                        adMenu[i] = double.Epsilon;
                    }
                    else if (so.Variables[i].IsNumber)
                    {
                        if (varinfo.GetVariableType(i) == VariableType.Independent)
                        {
                            // The warning is only collected here; it is printed under Simulation
                            // Results together with the other warnings.
                            if (LevelValues.IsExtrapolatedValue(so.Variables[i].NumericValue, varinfo.GetVariableCategoryValues(i).ToArray()))
                            {
                                lstWarnings.Add(string.Format("Warning: The value specified for '{0}' is an extrapolated value.", varinfo.GetVariableLabel(i)));
                            }
                            // Level codes are 1-based: the dependency checks subtract 1 to get a
                            // category index, so a code of 3 matches category 2.
                            adMenu[i] = LevelValues.ToLevelCode(so.Variables[i].NumericValue, varinfo.GetVariableCategoryValues(i).ToArray());
                        }
                        else if (varinfo.GetVariableType(i) == VariableType.IndependentContinuous)
                        {
                            adMenu[i] = so.Variables[i].NumericValue;
                        }
                    }
                }

                // Only dependent variables with a utility set assigned in this scenario are
                // simulated. Conditional models need the model they depend on to be in dicModels
                // before they run, so the order from ComputeModelCalculationOrder matters.
                List<int> lstCalculationOrder = ComputeModelCalculationOrder(VariableInfo.DependentVariables.Where(dv=>!string.IsNullOrEmpty(scenario.Settings.GetUtilitySet(dv)))).ToList();

                int iModelCount = lstCalculationOrder.Count;
                progress.EnableVisualProgress(true);
                // One progress step per model; the position advances before each model starts, and
                // its label names the scenario and the variable.
                progress.SetParameters(0, iModelCount, 1);
                int iPosition = 0;
                // Set when any model uses individual or draw utilities; ReportResults uses it to
                // choose between showing HB settings and N/A.
                bool bHBRuns = false;
                foreach (int dv in lstCalculationOrder)
                {
                    progress.SetPosition(++iPosition, string.Format("Scenario {0}: Simulating {1}...", scenario.Label, VariableInfo.GetVariableLabel(dv)));
                    double[] means = null;

                    //
                    // Read utility information
                    //
                    IUtilityDataProvider prov = ReadUtilitySet(utilinfo, scenario.Settings.GetUtilitySet(dv), Scenario.Settings.UsePointEstimates ? UtilityType.Individual : UtilityType.Draws, ref means);
                    IModel model = ReadModel(utilinfo, scenario.Settings.GetUtilitySet(dv));
                    // Stored before the branch because respondents without utilities in this set
                    // are simulated with these means.
                    dicMeanUtilities[dv] = means;
                    //
                    // Branch for different types of utility data
                    //
                    if (prov.UtilityType == UtilityType.Individual)
                    {
                        SimulateIndividualModel(adMenu, prov as IIndividualUtilities, model);
                        bHBRuns = true;
                    }
                    else if (prov.UtilityType == UtilityType.Draws)
                    {
                        SimulateDrawModel(adMenu, prov as IUtilityDraws, model);
                        bHBRuns = true;
                    }
                    else if (prov.UtilityType == UtilityType.Aggregate)
                    {
                        // A provider type that matches none of these branches leaves no dicModels
                        // entry, and ReportResults then reports that model as unavailable for an
                        // unknown reason.
                        SimulateAggregateModel(adMenu, prov as IAggregateUtilities, model);
                    }
                    // May be a fast update for some cases, so make sure one happens... 
                    if (progress.CheckForCancel()) { throw new OperationCanceledException(); }
                }
                //
                // Generate Netted Variables if needed...
                // 
                if (Scenario.Settings.NettedVariableReport != NettedVariableReporting.DependentsOnly)
                {
                    // Netted variables are computed unless the report is limited to dependents.
                    // Each netted variable sums, per respondent, the probabilities of its listed
                    // variable/category pairs, then takes the same weighted mean and standard
                    // error as the models.
                    List<string> lstNetNames = netinfo.VariableLabels.ToList();
                    for(int i=0;i<lstNetNames.Count;i++)
                    {
                        NettedVariable nvVariable = netinfo.GetVariable(lstNetNames[i]);
                        // An empty netted variable only adds a warning; nothing is stored for it.
                        if (nvVariable.Categories == null || nvVariable.Categories.Length == 0)
                        {
                            lstWarnings.Add(string.Format("Warning: The netted variable '{0}' has no categories of dependent variables specified and was not computed.", nvVariable.Label));
                        }
                        else
                        {
                            //
                            // Compute netted variable
                            //
                            bool bError = false;
                            // If any referenced variable has no model or a null model, the whole
                            // netted variable cannot be computed.
                            for (int j = 0; j < nvVariable.Categories.Length & !bError; j++)
                            {
                                if (!dicModels.ContainsKey(nvVariable.Categories[j].Variable) || dicModels[nvVariable.Categories[j].Variable]==null)
                                {
                                    bError = true;
                                }
                            }
                            if (bError)
                            {
                                lstWarnings.Add(string.Format("Warning: The netted variable '{0}' could not be computed because one or more corresponding dependent variables were not available.", nvVariable.Label));
                            }
                            else
                            {
                                // dSharesSum gathers weighted respondent sums, dTemp weighted
                                // squares and dBaseSum the weights; bAggregateModel records
                                // whether any pair came from an aggregate model.
                                double dSharesSum = 0d; double dBaseSum = 0d; double dTemp = 0d; bool bAggregateModel = false;
                                // Respondents are visited by index so that lstWeights[k] is the
                                // weight of lstIDs[k].
                                for (int k = 0; k < lstIDs.Count; k++)
                                {
                                    string strIDKey = lstIDs[k];
                                    double dRespSum = 0d;
                                    foreach(NettedVariable.VariableCategoryPair vcpPair in nvVariable.Categories)
                                    {
                                        SimulationModel model = dicModels[vcpPair.Variable];
                                        switch (model.UtilityType)
                                        {
                                            case UtilityType.Aggregate:
                                                // Aggregate models have no respondent data, so every
                                                // respondent adds the same sample share.
                                                dRespSum += model.Shares[vcpPair.Category];
                                                bAggregateModel = true;
                                                break;
                                            case UtilityType.Individual:
                                                double[] adTemp = null;
                                                // A respondent missing from the model falls back to
                                                // the model's sample shares.
                                                if (model.IsRespondentAvailable(strIDKey)) { adTemp = model.Get(strIDKey, 0); } else { adTemp = model.Shares; }
                                                dRespSum += adTemp[vcpPair.Category];
                                                break;
                                            case UtilityType.Draws:
                                                if (model.IsRespondentAvailable(strIDKey))
                                                {
                                                    double dDrawSum = 0d;
                                                    // Each respondent's value is the mean over draws: if
                                                    // 2 draws give 0.3 and 0.5 for the category, 0.4 is
                                                    // added.
                                                    for (int d = 0; d < model.NumDraws; d++)
                                                    {
                                                        double[] adDraw = model.Get(strIDKey, d);
                                                        dDrawSum += adDraw[vcpPair.Category];
                                                    }
                                                    dRespSum += (dDrawSum / model.NumDraws);
                                                }
                                                else
                                                {
                                                    dRespSum += model.Shares[vcpPair.Category];
                                                }
                                                break;
                                            // Any other type aborts the scenario, and the outer
                                            // catch adds the scenario label to the message.
                                            default: throw new Exception("Invalid utility type");
                                        }
                                    }
                                    // The respondent's summed probability is weighted once for the
                                    // mean and squared for the variance term.
                                    dSharesSum = dSharesSum + (dRespSum * lstWeights[k]);
                                    dTemp = dTemp + (dRespSum * dRespSum * lstWeights[k]);
                                    dBaseSum = dBaseSum + lstWeights[k];
                                }

                                // The weighted variance is the weighted mean of squares minus the
                                // squared mean, and the standard error divides it by the
                                // unweighted respondent count. Example: two respondents of weight
                                // 1 with sums 0.2 and 0.6 give a mean of 0.4, a mean square of
                                // 0.2, a variance of 0.04 and a standard error of sqrt(0.04/2) ≈
                                // 0.141.
                                dSharesSum = dSharesSum / dBaseSum;
                                dTemp = dTemp / dBaseSum;
                                dTemp = dTemp - (dSharesSum * dSharesSum);
                                double dStdError = 0d;
                                // A variance of exactly zero leaves the standard error at 0
                                // without taking the square root.
                                if (dTemp != 0d)
                                {
                                    dStdError = System.Math.Sqrt(dTemp / lstIDs.Count);
                                }
                                dicNettedVarShares[nvVariable.Label] = dSharesSum;
                                // The standard error is stored as NaN, and reported as N/A, when
                                // any contributing model is aggregate, because aggregate shares
                                // are the same for every respondent.
                                dicNettedVarStdErrs[nvVariable.Label] = bAggregateModel ? double.NaN : dStdError;
                            }
                        }
                    }
                }
                //
                // Report results
                //
                ReportResults(adMenu, lstCalculationOrder.OrderBy(i=>i), lstWarnings, demoinfo, reportgrid, progress, appsettings, bHBRuns);
            }
            catch (OperationCanceledException) { return; } // ignore
            catch (Exception ex)
            {
                throw new Exception(string.Format("Scenario {0}: {1}", scenario.Label, ex.Message), ex);
            }
            finally { progress.End(); ttTimer.Finish(false); }
        }

        /// <summary>
        /// Overrides the base hook with an empty body, so respondent records passed in by the base
        /// class leave no state in this class.
        /// </summary>
        protected override void CacheRespondentData(Respondent resp)
        {
            // do nothing, we simulate not estimate
        }

        /// <summary>
        /// Chooses how to simulate a model from per-respondent utilities. Without a dependency the
        /// model runs directly. If it depends on a categorical independent variable, it runs only
        /// when the menu's level for that variable is one of the listed categories; otherwise it is
        /// stored as null with a reason. For any other conditional variable type, the earlier
        /// model's probabilities scale this model per respondent.
        /// </summary>
        private void SimulateIndividualModel(double[] adMenu, IIndividualUtilities utils, IModel model)
        {
            TraceTimer ttTimer = new TraceTimer("ChoiceProbabilitySimulator.SimulateDrawModel");

            if (VariableInfo.DoesDependencyExist(model.DependentVariable))
            {
                int iConditionalVariable = 0;
                int[] aiConditionalCategories = null;
                VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

                if (VariableInfo.GetVariableType(iConditionalVariable) == VariableType.Independent)
                {
                    // Convert.ToInt32 rounds the menu value to the nearest integer before 1 is
                    // subtracted: level 2 becomes category 1, and an unset Epsilon entry becomes
                    // -1 and never matches.
                    if (aiConditionalCategories.Contains((Convert.ToInt32(adMenu[iConditionalVariable]) - 1)))
                    {
                        //  compute overall probability
                        SimulateIndividualModelNoDependencies(adMenu, utils, model);
                    }
                    else
                    {
                        // The reason lists the category labels the menu would have to select for
                        // this model to be simulated.
                        string strDependents = string.Join(",", aiConditionalCategories.Select(c => VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c)));
                        dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}' [categories {1}]", VariableInfo.GetVariableLabel(iConditionalVariable), strDependents);
                        // A null entry, rather than a missing one, tells later conditional models
                        // and netted variables that this variable was attempted and failed.
                        dicModels[model.DependentVariable] = null;
                    }
                }
                else
                {
                    SimulateIndividualModelWithDependencies(adMenu, utils, model);
                }
            }
            else
            {
                SimulateIndividualModelNoDependencies(adMenu, utils, model);
            }
            ttTimer.Finish(false);
        }

        /// <summary>
        /// Computes each respondent's category probabilities from their own utilities, or from the
        /// mean utilities when the provider has none for them, and stores them as draw 0. It also
        /// accumulates a weighted mean and weighted variance across respondents.
        /// </summary>
        private void SimulateIndividualModelNoDependencies(double[] adMenu, IIndividualUtilities utils, IModel model)
        {
            SimulationModel result = new SimulationModel();
            result.UtilityType = UtilityType.Individual;
            // mtxCode has one row per category of the dependent variable, so its row count sizes
            // every per-category array here.
            double[,] mtxCode = BRASATEC.MBC.Build.Build.Code(adMenu, VariableInfo, model);
            double[] adShareSum = new double[mtxCode.GetLength(0)];
            double[] adBase = new double[mtxCode.GetLength(0)];
            double[] adStdError = new double[mtxCode.GetLength(0)];
            double thisSum = 0d;
            for (int i = 0; i < lstIDs.Count; i++)
            {
                double[] adShares = new double[mtxCode.GetLength(0)];
                if (utils.IsRespondentAvailable(lstIDs[i]))
                {
                    UtilityCase aCase = utils.GetRespondent(lstIDs[i]);
                    // Each code row multiplied by the utility vector gives that category's value.
                    // The values are multiplied by the scenario exponent, passed through Exp and
                    // then Normalize, giving the probabilities that are stored and summed below.
                    adShares = Math.Normalize(Math.Exp(Math.Multiply(mtxCode.Multiply(aCase.Utilities), Scenario.Settings.Exponent)));
                    result.Set(lstIDs[i], 0, adShares);
                }
                else
                {
                    // Respondents without utilities still get an entry, built from the mean
                    // utilities, so later lookups by respondent in this model find them.
                    adShares = Math.Normalize(Math.Exp(Math.Multiply(mtxCode.Multiply(dicMeanUtilities[model.DependentVariable]), Scenario.Settings.Exponent)));
                    result.Set(lstIDs[i], 0, adShares);
                }
                if (Scenario.Settings.SaveIndividualResults)
                {
                    if(!dicIndividualResults.ContainsKey(lstIDs[i]))
                    {
                        dicIndividualResults[lstIDs[i]] = new Dictionary<int, double[]>();
                    }
                    // This is the same array the model entry stored above.
                    dicIndividualResults[lstIDs[i]][model.DependentVariable] = adShares;
                }
                for (int j = 0; j < adShareSum.Length; j++)
                {
                    // adShareSum collects weighted probabilities and adBase weighted squared
                    // probabilities; below they become the mean and the variance.
                    adShareSum[j] = adShareSum[j] + (adShares[j] * lstWeights[i]);
                    adBase[j] = adBase[j] + (adShares[j] * adShares[j] * lstWeights[i]);
                }
                // thisSum is the total weight, recorded per model for the weighting summary in
                // ReportResults.
                thisSum += lstWeights[i];
            }
            for (int i = 0; i < adShareSum.Length; i++)
            {
                // Example: shares 0.5 and 0.1 with weights 3 and 1 give a mean of (1.5+0.1)/4 =
                // 0.4 and a mean square of (0.75+0.01)/4 = 0.19. The variance is then 0.03, and
                // with 2 respondents the standard error is sqrt(0.015) ≈ 0.122.
                adShareSum[i] = adShareSum[i] / thisSum;
                adBase[i] = adBase[i] / thisSum;
                adBase[i] = adBase[i] - (adShareSum[i] * adShareSum[i]);
                // The divisor is the respondent count, not the total weight, and a zero variance
                // leaves the standard error at 0.
                if (adBase[i] != 0d) { adStdError[i] = System.Math.Sqrt(adBase[i] / lstIDs.Count); }
            }
            result.Shares = adShareSum;
            result.StandardErrors = adStdError;
            dicModels[model.DependentVariable] = result;
            dicSumRespWeights[model.DependentVariable] = thisSum;
        }

        /// <summary>
        /// Simulates a model that is conditional on another dependent variable. Each respondent's
        /// probabilities are multiplied by that respondent's probability, in the earlier model, of
        /// choosing any of the conditional categories, so the resulting shares are joint
        /// probabilities.
        /// </summary>
        private void SimulateIndividualModelWithDependencies(double[] adMenu, IIndividualUtilities utils, IModel model)
        {
            int iConditionalVariable = 0;
            int[] aiConditionalCategories = null;
            VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);
            // The conditional variable's model must already be in dicModels, because the indexer
            // throws otherwise; a null entry means that model failed, and this one fails with it.
            SimulationModel result = dicModels[iConditionalVariable];
            if (result == null)
            {
                dicModels[model.DependentVariable] = null;
                dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}', which was not simulated.", VariableInfo.GetVariableLabel(iConditionalVariable));
                return;
            }
            result = new SimulationModel();
            // Typed Draws although it holds only draw 0 per respondent, so NumDraws reads 1 and
            // netted variables average that single draw.
            result.UtilityType = UtilityType.Draws;
            double[,] mtxCode = BRASATEC.MBC.Build.Build.Code(adMenu, VariableInfo, model);
            double[] adShareSum = new double[mtxCode.GetLength(0)];
            double[] adBase = new double[mtxCode.GetLength(0)];
            double[] adStdError = new double[mtxCode.GetLength(0)];
            double thisSum = 0d;
            for (int i = 0; i < lstIDs.Count; i++)
            {
                string respID = lstIDs[i];
                double[] adUtility = null;
                if (utils.IsRespondentAvailable(respID))
                {
                    adUtility = utils.GetRespondent(respID).Utilities;
                }
                else
                {
                    adUtility = dicMeanUtilities[model.DependentVariable];
                }
                double[] adShares = Math.Normalize(Math.Exp(Math.Multiply(mtxCode.Multiply(adUtility), Scenario.Settings.Exponent)));
                // The model keeps this array, so the scaling below also changes the stored
                // probabilities that netted variables and later conditional models read.
                result.Set(respID, 0, adShares);
                // Sums the earlier model's probabilities at the conditional category indexes: with
                // probabilities 0.2, 0.5, 0.3 and categories {1, 2}, dConditional is 0.8. Draw 0
                // is read; for an aggregate earlier model, Get returns its sample Shares.
                double dConditional = dicModels[iConditionalVariable].Get(respID, 0).Where((d, idx) => aiConditionalCategories.Contains(idx)).Sum();
                for (int c = 0; c < adShares.Length; ++c)
                {
                    adShares[c] *= dConditional;
                }
                if (Scenario.Settings.SaveIndividualResults)
                {
                    if (!dicIndividualResults.ContainsKey(respID))
                    {
                        dicIndividualResults[respID] = new Dictionary<int, double[]>();
                    }
                    dicIndividualResults[respID][model.DependentVariable] = adShares;
                }
                // Sum up!
                for (int j = 0; j < adShareSum.Length; j++)
                {
                    adShareSum[j] = adShareSum[j] + (adShares[j] * lstWeights[i]);
                    adBase[j] = adBase[j] + (adShares[j] * adShares[j] * lstWeights[i]);
                }
                thisSum += lstWeights[i];
            }
            // Finalize!
            for (int i = 0; i < adShareSum.Length; i++)
            {
                adShareSum[i] = adShareSum[i] / thisSum;
                adBase[i] = adBase[i] / thisSum;
                adBase[i] = adBase[i] - (adShareSum[i] * adShareSum[i]);
                if (adBase[i] != 0d) { adStdError[i] = System.Math.Sqrt(adBase[i] / lstIDs.Count); }
            }
            result.Shares = adShareSum;
            result.StandardErrors = adStdError;
            dicModels[model.DependentVariable] = result;
            dicSumRespWeights[model.DependentVariable] = thisSum;
        }

        /// <summary>
        /// Applies the same dispatch as SimulateIndividualModel to draw utilities: direct
        /// simulation without a dependency, a menu check when conditional on a categorical
        /// independent, and per-draw scaling when conditional on another variable.
        /// </summary>
        private void SimulateDrawModel(double[] adMenu, IUtilityDraws utils, IModel model)
        {
            TraceTimer ttTimer = new TraceTimer("ChoiceProbabilitySimulator.SimulateDrawModel");
            if (VariableInfo.DoesDependencyExist(model.DependentVariable))
            {
                int iConditionalVariable = 0;
                int[] aiConditionalCategories = null;
                VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);

                if (VariableInfo.GetVariableType(iConditionalVariable) == VariableType.Independent)
                {
                    // The menu level is rounded and made 0-based before the category test, as in
                    // the individual path.
                    if (aiConditionalCategories.Contains((Convert.ToInt32(adMenu[iConditionalVariable]) - 1)))
                    {
                        //  compute overall probability
                        SimulateDrawModelNoDependencies(adMenu, utils, model);
                    }
                    else
                    {                       
                        string strDependents = string.Join(",", aiConditionalCategories.Select(c => VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c)));
                        dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}' [categories {1}]", VariableInfo.GetVariableLabel(iConditionalVariable), strDependents);
                        dicModels[model.DependentVariable] = null;
                    }
                }
                else
                {
                    SimulateDrawModelWithDependencies(adMenu, utils, model);
                }

            }
            else
            {
                SimulateDrawModelNoDependencies(adMenu, utils, model);
            }
            ttTimer.Finish(false);
        }

        /// <summary>
        /// For each respondent, probabilities are computed for every draw and stored by draw index.
        /// The respondent's result is the mean over draws, which then feeds the weighted mean and
        /// variance across respondents just as in the individual path.
        /// </summary>
        private void SimulateDrawModelNoDependencies(double[] adMenu, IUtilityDraws utils, IModel model)
        {
            SimulationModel result = new SimulationModel();
            result.UtilityType = UtilityType.Draws;
            double[,] mtxCode = BRASATEC.MBC.Build.Build.Code(adMenu, VariableInfo, model);
            double[] adShareSum = new double[mtxCode.GetLength(0)];
            double[] adBase = new double[mtxCode.GetLength(0)];
            double[] adStdError = new double[mtxCode.GetLength(0)];
            double thisSum = 0d;
            for (int i = 0; i < lstIDs.Count; i++)
            {
                double[] adProbAvg = new double[mtxCode.GetLength(0)];
                if (utils.IsRespondentAvailable(lstIDs[i]))
                {
                    // DrawCount comes from the provider and also divides the sum below, so it must
                    // be above zero.
                    for (int j = 0; j < utils.DrawCount; ++j)
                    {
                        UtilityCase aCase = utils.GetDraw(lstIDs[i], j);
                        double[] adShares = Math.Normalize(Math.Exp(Math.Multiply(mtxCode.Multiply(aCase.Utilities), Scenario.Settings.Exponent)));
                        result.Set(lstIDs[i], j, adShares);
                        for (int c = 0; c < adShares.Length; ++c) { adProbAvg[c] += adShares[c]; }
                    }
                    // Example: draws giving 0.2 and 0.4 for a category average to 0.3 for that
                    // respondent.
                    for (int c = 0; c < adProbAvg.Length; ++c) { adProbAvg[c] /= utils.DrawCount; }
                }
                else
                {
                    // A respondent without draws gets one probability array from the mean
                    // utilities, stored under every draw index, so conditional models that read
                    // draw j still find an entry.
                    adProbAvg = Math.Normalize(Math.Exp(Math.Multiply(mtxCode.Multiply(dicMeanUtilities[model.DependentVariable]), Scenario.Settings.Exponent)));
                    for (int j = 0; j < utils.DrawCount; ++j)
                    {
                        result.Set(lstIDs[i], j, adProbAvg);
                    }
                }
                if (Scenario.Settings.SaveIndividualResults)
                {
                    if (!dicIndividualResults.ContainsKey(lstIDs[i]))
                    {
                        dicIndividualResults[lstIDs[i]] = new Dictionary<int, double[]>();
                    }
                    // The saved individual result is the draw average, not any single draw.
                    dicIndividualResults[lstIDs[i]][model.DependentVariable] = adProbAvg;
                }
                for (int j = 0; j < adShareSum.Length; j++)
                {
                    adShareSum[j] = adShareSum[j] + (adProbAvg[j] * lstWeights[i]);
                    adBase[j] = adBase[j] + (adProbAvg[j] * adProbAvg[j] * lstWeights[i]);
                }
                thisSum += lstWeights[i];
            }
            for (int i = 0; i < adShareSum.Length; i++)
            {
                adShareSum[i] = adShareSum[i] / thisSum;
                adBase[i] = adBase[i] / thisSum;
                adBase[i] = adBase[i] - (adShareSum[i] * adShareSum[i]);
                if (adBase[i] != 0d)
                {
                    adStdError[i] = System.Math.Sqrt(adBase[i] / lstIDs.Count);
                }
            }
            result.Shares = adShareSum;
            result.StandardErrors = adStdError;
            dicModels[model.DependentVariable] = result;
            dicSumRespWeights[model.DependentVariable] = thisSum;
        }

        /// <summary>
        /// Works like the individual conditional path but per draw: draw j of this model is scaled
        /// by draw j's conditional probability from the earlier model, and the scaled draws are
        /// averaged for each respondent.
        /// </summary>
        private void SimulateDrawModelWithDependencies(double[] adMenu, IUtilityDraws utils, IModel model)
        {
            int iConditionalVariable = 0;
            int[] aiConditionalCategories = null;
            VariableInfo.GetDependency(model.DependentVariable, ref iConditionalVariable, ref aiConditionalCategories);
            // Needs the conditional model in dicModels as in the individual path; a null entry
            // means the earlier model failed and this one fails with it.
            SimulationModel result = dicModels[iConditionalVariable];
            if (result == null)
            {
                dicModels[model.DependentVariable] = null;
                dicFailureReason[model.DependentVariable] = string.Format("Dependency on '{0}', which was not simulated.", VariableInfo.GetVariableLabel(iConditionalVariable));
                return;
            }
            result = new SimulationModel();
            result.UtilityType = UtilityType.Draws;

            double[,] mtxCode = BRASATEC.MBC.Build.Build.Code(adMenu, VariableInfo, model);
            double[] adShareSum = new double[mtxCode.GetLength(0)];
            double[] adBase = new double[mtxCode.GetLength(0)];
            double[] adStdError = new double[mtxCode.GetLength(0)];
            double thisSum = 0d;
            for (int i = 0; i < lstIDs.Count; i++)
            {
                string respID = lstIDs[i];
                double[] adProbAvg = new double[mtxCode.GetLength(0)];
                for (int j = 0; j < utils.DrawCount; j++)
                {
                    double[] adUtility = null;
                    // Availability is checked inside the draw loop; a respondent without draws
                    // uses the mean utilities for every draw.
                    if (utils.IsRespondentAvailable(respID))
                    {
                        adUtility = utils.GetDraw(respID, j).Utilities;
                    }
                    else
                    {
                        adUtility = dicMeanUtilities[model.DependentVariable];
                    }
                    double[] adShares = Math.Normalize(Math.Exp(Math.Multiply(mtxCode.Multiply(adUtility), Scenario.Settings.Exponent)));
                    result.Set(respID, j, adShares);
                    // Needs the earlier model to hold draw j for this respondent. A draw model
                    // with at least DrawCount draws holds it, and an aggregate model returns its
                    // Shares for any j, but an individual model holds only draw 0.
                    double dConditional = dicModels[iConditionalVariable].Get(respID, j).Where((d, idx) => aiConditionalCategories.Contains(idx)).Sum();
                    for (int c = 0; c < adShares.Length; ++c)
                    {
                        adShares[c] *= dConditional;
                        // The probability is added to the average after the in-place multiply, so
                        // both the stored draw and the average hold joint probabilities.
                        adProbAvg[c] += adShares[c];
                    }
                }
                for (int j = 0; j < adProbAvg.Length; j++) { adProbAvg[j] /= utils.DrawCount; }
                if (Scenario.Settings.SaveIndividualResults)
                {
                    if (!dicIndividualResults.ContainsKey(respID))
                    {
                        dicIndividualResults[respID] = new Dictionary<int, double[]>();
                    }
                    dicIndividualResults[respID][model.DependentVariable] = adProbAvg;
                }
                // Sum up!
                for (int j = 0; j < adShareSum.Length; j++)
                {
                    adShareSum[j] = adShareSum[j] + (adProbAvg[j] * lstWeights[i]);
                    adBase[j] = adBase[j] + (adProbAvg[j] * adProbAvg[j] * lstWeights[i]);
                }
                thisSum += lstWeights[i];
            }
            // Finalize
            for (int i = 0; i < adShareSum.Length; i++)
            {
                adShareSum[i] = adShareSum[i] / thisSum;
                adBase[i] = adBase[i] / thisSum;
                adBase[i] = adBase[i] - (adShareSum[i] * adShareSum[i]);
                if (adBase[i] != 0d)
                {
                    adStdError[i] = System.Math.Sqrt(adBase[i] / lstIDs.Count);
                }
            }
            result.Shares = adShareSum;
            result.StandardErrors = adStdError;
            dicModels[model.DependentVariable] = result;
            dicSumRespWeights[model.DependentVariable] = thisSum;
        }

        /// <summary>
        /// Computes one probability array for the whole sample from the aggregate utilities. A
        /// dependency multiplies it by a single conditional probability, and a NaN conditional
        /// marks the model as not simulated.
        /// </summary>
        private void SimulateAggregateModel(double[] adMenu, IAggregateUtilities utils, IModel model)
        {
            SimulationModel result = new SimulationModel();
            result.UtilityType = UtilityType.Aggregate;
            double[] adShares = Math.Normalize(Math.Exp(Math.Multiply(BRASATEC.MBC.Build.Build.Code(adMenu, VariableInfo, model).Multiply(utils.Utilities), Scenario.Settings.Exponent)));
            if (VariableInfo.DoesDependencyExist(model.DependentVariable))
            {
                // GetConditionalProbability records the failure reason itself before it returns
                // NaN.
                double dConditional = GetConditionalProbability(adMenu, model.DependentVariable);
                if (double.IsNaN(dConditional))
                {
                    dicModels[model.DependentVariable] = null;
                    return;
                }
                // Example: shares 0.6 and 0.4 with a conditional probability of 0.5 become 0.3 and
                // 0.2.
                adShares = adShares.Select(d => d * dConditional).ToArray<double>();
            }
            result.Shares = adShares;
            dicModels[model.DependentVariable] = result;
            // NaN marks an aggregate (logit) run in the weighting summary. StandardErrors stays
            // unset, and the report leaves out the Std Err column for aggregate models.
            dicSumRespWeights[model.DependentVariable] = double.NaN;
        }

        /// <summary>
        /// Returns the probability, for the whole sample, that dv's condition holds. For a
        /// dependent conditional it is the summed sample shares of the conditional categories. For
        /// an independent conditional it is 1 when the menu selects one of the categories.
        /// Otherwise it is NaN with a reason in dicFailureReason, and a continuous conditional
        /// throws.
        /// </summary>
        private double GetConditionalProbability(double[] adMenu, int dv)
        {
            int iConditionalVariable = VariableInfo.GetDependencyVariable(dv);
            int[] aiConditionalCategories = VariableInfo.GetDependencyCategories(dv);
            VariableType vt = VariableInfo.GetVariableType(iConditionalVariable);
            switch (vt)
            {
                case VariableType.Dependent:
                    // Indexing throws if the conditional variable has no entry; a null entry means
                    // that model failed.
                    SimulationModel result = dicModels[iConditionalVariable];
                    if (result != null)
                    {
                        return result.Shares.Where((d, i) => aiConditionalCategories.Contains(i)).Sum();
                    }
                    else
                    {
                        dicFailureReason[dv] = string.Format("Dependency on '{0}', which was not simulated.", VariableInfo.GetVariableLabel(iConditionalVariable));
                    }
                    break;
                case VariableType.Independent:
                    // The menu value must equal a 1-based level exactly, with no rounding:
                    // category 1 matches only level 2.0.
                    if (aiConditionalCategories.Where(c => (c + 1d) == adMenu[iConditionalVariable]).Count() > 0)
                    {
                        return 1d;
                    }
                    else
                    {
                        string dependents = string.Join(",", aiConditionalCategories.Select(c=> VariableInfo.GetVariableCategoryLabel(iConditionalVariable, c)));
                        dicFailureReason[dv] = string.Format("Dependency on '{0}' [categories {1}]", VariableInfo.GetVariableLabel(iConditionalVariable), dependents);
                    }
                    break;
                case VariableType.IndependentContinuous:
                    throw new Exception("Cannot be conditional on a continuous variable.");
            }
            // Reached after a failed dependent or independent check, with the reason already
            // recorded.
            return double.NaN;
        }

        /// <summary>
        /// Writes the scenario tab in a fixed order: settings, independent variable values,
        /// warnings, per-model shares and netted variables, followed by an optional
        /// individual-results tab. Apart from advancing the progress meter and checking for
        /// cancellation, it only reads the state filled by Simulate and the model methods.
        /// </summary>
        private void ReportResults(double[] adMenu, IEnumerable<int> colDVs, IEnumerable<string> colWarnings, IDemographicData demoinfo, IReportGrid reportgrid, IProgressMeter progress, IApplicationSettings appsettings, bool bHBRuns)
        {
            // Start Output
            reportgrid.AddTab(Scenario.Label);

            // Simulation Settings
            reportgrid.Write("Simulation Settings:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed();

            // The 'Utility Runs:' label goes on the first row only; later rows start with an empty
            // cell so the run names line up in one column.
            bool bFirstRun = true;
            foreach (int dv in colDVs)
            {
                if (bFirstRun) { reportgrid.Write("Utility Runs:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None); bFirstRun = false; } else { reportgrid.Write(); }
                reportgrid.Write(Scenario.Settings.GetUtilitySet(dv), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();
            }

            reportgrid.Write("HB Runs Use:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            if (bHBRuns)
            {
                if (Scenario.Settings.UsePointEstimates)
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
            reportgrid.LineFeed();

            reportgrid.Write("Respondent Filters:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            if (bHBRuns)
            {
                IRespondentFilterInfo rfSettings = Scenario.Settings.RespondentFilterInfo;
                // A filter summary is shown only when a filter is enabled and demographic data
                // exists; the count shown is the size of the respondent list the simulation used.
                if (rfSettings != null && rfSettings.Enabled && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(rfSettings.GetFilterSummary(false, demoinfo), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed();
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
            reportgrid.LineFeed();

            reportgrid.Write("Respondent Weighted by:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            // The weighting variable is a 1-based demographic column with 0 for none, which is why
            // 1 is subtracted when its label is looked up.
            int iWeightCol = Scenario.Settings.RespondentWeightInfo.GetRespondentWeightingVariable();
            if (bHBRuns)
            {
                if (iWeightCol != 0 && demoinfo.IsDemographicDataAvailable)
                {
                    reportgrid.Write(demoinfo.GetDemographicLabel(iWeightCol - 1), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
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
            reportgrid.LineFeed();


            if (iWeightCol != 0 && demoinfo.IsDemographicDataAvailable)
            {
                // Distinct treats NaN values as equal, so a single distinct value means either
                // that every HB run had the same total weight or that every run was aggregate (all
                // NaN); bHBRuns tells the two cases apart.
                if (dicSumRespWeights.Values.Distinct().Count() == 1)
                {
                    if (bHBRuns)
                    {
                        reportgrid.Write("Weighted Respondents:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(dicSumRespWeights.Values.First(), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed();
                    }
                    else
                    {
                        reportgrid.Write("Warning: Respondent weights not applied within logit simulations.  Weights can be applied during Logit estimation.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed();
                    }
                }
                else
                {
                    // NaN plus exactly one other total means HB and aggregate runs are mixed but
                    // the HB runs agree; any other combination means the HB totals differ.
                    if (dicSumRespWeights.Values.Contains(double.NaN) && dicSumRespWeights.Values.Where(v=>!double.IsNaN(v)).Distinct().Count()==1)
                    {
                        reportgrid.Write("Warning: Mixture of HB runs and Logit runs included.  Weighting only applied to HB runs.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed();
                    }
                    else
                    {
                        reportgrid.Write("Warning: There are HB runs where the weighted number of respondents differ.  Please check the filters used in the models.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed();
                    }
                }
            }

            reportgrid.Write("Exponent:", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
            reportgrid.Write(Scenario.Settings.Exponent, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
            reportgrid.LineFeed(2);

            reportgrid.Write("Independent Variable Specification:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed();
            // Only not-available entries and number entries on non-dependent variables are listed;
            // other entries are skipped.
            for (int i = 0; i < adMenu.Length; ++i)
            {
                if (Scenario.Option.Variables[i].IsFormula)
                {
                    throw new NotSupportedException("Formula variables are not supported.");
                }
                else if (Scenario.Option.Variables[i].IsNotAvailable)
                {
                    reportgrid.Write(VariableInfo.GetVariableLabel(i), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write("N/A", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed();
                }
                else if (Scenario.Option.Variables[i].IsNumber && VariableInfo.GetVariableType(i) != VariableType.Dependent)
                {
                    reportgrid.Write(VariableInfo.GetVariableLabel(i), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(Scenario.Option.Variables[i].Value, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed();
                }
            }
            reportgrid.LineFeed();

            reportgrid.Write("Simulation Results:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed(2);

            // simulation warnings
            foreach (string str in colWarnings)
            {
                reportgrid.Write(str, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed();
            }

            // write results summary
            if (Scenario.Settings.NettedVariableReport != NettedVariableReporting.NetsOnly || dicNettedVarShares.Count==0)
            {
                // Dependent results are skipped only when the report is nets-only and at least one
                // netted value exists, so a nets-only report with nothing netted still shows the
                // models.
                foreach (int dv in colDVs)
                {
                    // A missing or null model prints its recorded reason, or the unknown-reason
                    // text when none was recorded, as with a provider of unrecognized type.
                    if (!dicModels.ContainsKey(dv) || dicModels[dv] == null)
                    {
                        reportgrid.Write(VariableInfo.GetVariableLabel(dv), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                        reportgrid.LineFeed();

                        if (dicFailureReason.ContainsKey(dv))
                        {
                            reportgrid.Write("The report is not available because: " + dicFailureReason[dv], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(2);
                        }
                        else
                        {
                            reportgrid.Write(string.Format("The report is not available for an unknown reason."), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(2);
                        }
                    }
                    else
                    {
                        SimulationModel model = dicModels[dv];
                        reportgrid.Write(VariableInfo.GetVariableLabel(dv), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                        reportgrid.Write("Share", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                        // Aggregate models have no standard errors, so this column is left out for
                        // them.
                        if (model.UtilityType != UtilityType.Aggregate)
                        {
                            reportgrid.Write("Std Err", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                        }
                        reportgrid.LineFeed(2);

                        // Rows follow the variable's category count, which is expected to match
                        // the length of the model's Shares taken from the code matrix.
                        int iCategoryCount = VariableInfo.GetVariableCategoryCount(dv);
                        for (int i = 0; i < iCategoryCount; i++)
                        {
                            reportgrid.Write(VariableInfo.GetVariableCategoryLabel(dv, i), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(model.Shares[i], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            if (model.UtilityType != UtilityType.Aggregate)
                            {
                                reportgrid.Write(model.StandardErrors[i], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                            reportgrid.LineFeed();
                        }
                        reportgrid.LineFeed();
                    }
                }
            }

            if (dicNettedVarShares.Count > 0)
            {
                reportgrid.Write("Netted Variables:", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                reportgrid.Write();
                reportgrid.Write("Share", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.Write("Std Err", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                reportgrid.LineFeed();

                foreach(string strName in dicNettedVarShares.Keys)
                {
                    reportgrid.Write(strName, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(dicNettedVarShares[strName], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    // Otherwise N/A is written; this is the case for the NaN stored for netted
                    // variables that used an aggregate model.
                    if (dicNettedVarStdErrs[strName].IsValid())
                    {
                        reportgrid.Write(dicNettedVarStdErrs[strName], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    }
                    else
                    {
                        reportgrid.Write("N/A", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    }
                    reportgrid.LineFeed();
                }
                reportgrid.LineFeed();
            }

            if (Scenario.Settings.SaveIndividualResults && dicIndividualResults.Count > 0)
            {
                // Individual results go on a second tab named after the scenario. The header has
                // one column per category of each simulated dependent variable, in the same order
                // as the rows.
                reportgrid.AddTab(string.Format("{0} Individual Results", Scenario.Label));

                reportgrid.Write("Respondent", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                foreach (int dv in colDVs)
                {
                    for (int cat = 0; cat < VariableInfo.GetVariableCategoryCount(dv); ++cat)
                    {
                        reportgrid.Write(VariableInfo.GetVariableCategoryLabel(dv, cat), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    }
                }
                reportgrid.LineFeed();
                progress.EnableVisualProgress(true);
                // One progress step per respondent. Cancelling stops after the current
                // respondent's row, and Simulate's catch then ends the run quietly.
                progress.SetParameters(0, dicIndividualResults.Count, 1);
                progress.SetPosition(0, "");
                foreach (string key in dicIndividualResults.Keys)
                {
                    progress.IncrementPosition(string.Format("Scenario {0}: Generating individual results for respondent {1}...", Scenario.Label, key));
                    reportgrid.Write(key, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    foreach (int dv in colDVs)
                    {
                        // Dependent variables with no saved array for this respondent, such as
                        // failed models, write no cells.
                        if (dicIndividualResults[key].ContainsKey(dv))
                        {
                            for (int cat = 0; cat < VariableInfo.GetVariableCategoryCount(dv); ++cat)
                            {
                                reportgrid.Write(dicIndividualResults[key][dv][cat], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            }
                        }
                    }
                    reportgrid.LineFeed();
                    if (progress.CheckForCancel()) { throw new OperationCanceledException(); } // stop at next repondent
                }
            }
        }
    }
}
