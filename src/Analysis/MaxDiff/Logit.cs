/*
 * Fits a multinomial logit model to MaxDiff task data and writes the results to a report grid. The
 * static Estimate creates an instance, and its private Estimate first runs Initialize to get the
 * null log-likelihood and the mean weight. It then repeats Newton-style steps: ComputeGradient
 * returns the inverse information matrix times the weighted score vector, Constrain enforces order
 * and sign rules, and ComputeLogLikelihood decides whether the step is kept. The inverse matrix
 * that the last gradient pass leaves in aadCovariances supplies the standard errors, and
 * GetPostEstimationData uses it for the D-efficiency. The data provider and settings live on the
 * instance, so Initialize must run before any gradient or likelihood call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

namespace BRASATEC.Analysis.MaxDiff {
    public class Logit {
        IMaxDiffDataProvider DataProvider;
        ILogitSettings Settings;

        /// <summary>
        /// Utilities copied out once the loop ends; Initialize allocates it with one entry per
        /// variable.
        /// </summary>
        double[] adFinalUtilities;
        double[] adStdErrors;
        double dBestLogLikelihood;
        /// <summary>
        /// Working matrix: ComputeGradient fills it with the information matrix and then replaces
        /// it with its inverse, so outside that method it holds the covariance estimate from the
        /// latest gradient evaluation.
        /// </summary>
        double[][] aadCovariances;
        /// <summary>
        /// Count of tasks across all respondents, used to turn the total log-likelihood into the
        /// per-task RLH.
        /// </summary>
        int iTotalTasks;
        /// <summary>
        /// Sum of all response codes Y over every task; it serves as the sample size in the
        /// consistent AIC.
        /// </summary>
        double dSumResponses;
        double dNullLogLikelihood;
        StringBuilder strbWarnings = new StringBuilder();
        /// <summary>
        /// Mean respondent weight. Dividing weighted sums by it keeps totals on the unweighted
        /// scale: weights 2 and 4 give 3, so the two respondents count 2/3 and 4/3.
        /// </summary>
        double dAvgRespWeight = 1.0;

        /// <summary>
        /// One row of the iteration table written to the report, recorded only for accepted steps.
        /// </summary>
        private class IterationInfo {
            public int Iteration { get; set; }
            public double ChiSquare { get; set; }
            public double RLH { get; set; }
        }

        /// <summary>
        /// Instances are created only through the static Estimate.
        /// </summary>
        private Logit() { }

        /// <summary>
        /// Runs one estimation on a fresh instance and, unless it was canceled, fills the ref
        /// outputs, with adSummaryStats set to { D-efficiency, log-likelihood }. On cancel the ref
        /// arguments keep the values passed in, and any other exception reaches the caller.
        /// </summary>
        public static LogitResult Estimate(IMaxDiffDataProvider provider, ILogitSettings settings,
            ILogitProgress progress, IReportGrid reportgrid,
                ref double[] adUtilities, ref double[] adStdErrors, ref double[] adSummaryStats, ref string strWarnings) {
            Logit logit = new Logit();
            LogitResult result = logit.Estimate(provider, settings, progress, reportgrid);
            if (result != LogitResult.Canceled) {
                double dDEfficiency = 0.0;
                double dLogLikelihood = 0.0;
                logit.GetPostEstimationData(ref adUtilities, ref adStdErrors, ref dDEfficiency, ref dLogLikelihood, ref strWarnings);
                adSummaryStats = new double[] { dDEfficiency, dLogLikelihood };
            }
            return result;
        }

        /// <summary>
        /// Runs the fitting loop, then writes score tables, fit statistics and optionally the
        /// covariance matrix to reportgrid. Returns Success, IllConditioned or DidNotConverge, or
        /// Canceled when progress asks to stop; reportgrid and progress are closed in every case.
        /// </summary>
        private LogitResult Estimate(IMaxDiffDataProvider provider, ILogitSettings settings,
            ILogitProgress progress, IReportGrid reportgrid) {
            LogitResult result = LogitResult.Success;
            try {
                progress.ShowProgress();
                progress.AddMessage("Initializing...", 0.0);
                this.DataProvider = provider;
                this.Settings = settings;
                this.Initialize();

                // Start from all-zero utilities, moved into the feasible region by Constrain
                // before the first gradient.
                double[] adNewUtilities = new double[DataProvider.VariableCount];
                this.Constrain(ref adNewUtilities);
                double[] adTemp = new double[DataProvider.VariableCount];
                double[] adGradient = new double[DataProvider.VariableCount];
                List<IterationInfo> aryIterations = new List<IterationInfo>();
                // The null model is the baseline, so the first step is kept only if it does at
                // least as well as equal choice probabilities.
                double dPreviousLogLikelihood = dNullLogLikelihood;
                dBestLogLikelihood = dNullLogLikelihood;
                // Step multiplier. It shrinks on failed steps and is never restored, so later
                // iterations keep the smaller step.
                double dStepValue = Settings.StepValue;

                DateTime dtStart = DateTime.Now;
                int i = 0;
                for (i = 0; i < Settings.MaxIterations; i++) {
                    // Evaluate gradient
                    bool bIllConditioned = false;
                    // Returns the Newton direction (inverse information times gradient), not the
                    // raw gradient, and also refreshes aadCovariances at these utilities.
                    adGradient = ComputeGradient(adNewUtilities, ref bIllConditioned);
                    // Compute new place to evaluate
                    for (int j = 0; j < DataProvider.VariableCount; j++) {
                        adTemp[j] = adNewUtilities[j] + dStepValue * adGradient[j];
                    }
                    // Constraints are re-applied after every step so the trial point stays
                    // feasible.
                    Constrain(ref adTemp);

                    double dNewLogLikelihood = ComputeLogLikelihood(adTemp);
                    // Ties count as improvements, so a step that leaves the likelihood unchanged
                    // is still kept.
                    if (dNewLogLikelihood >= dBestLogLikelihood) {
                        dBestLogLikelihood = dNewLogLikelihood;
                        adTemp.CopyTo(adNewUtilities, 0);
                    } else if (dStepValue > 0.1) {
                        // Reduce step size
                        dStepValue -= 0.1;
                        // Step back to re-iterate
                        i--;
                        // The i-- offsets the loop increment, so a retry with a smaller step does
                        // not use up one of MaxIterations.
                        continue;
                    } else {
                        // The step is already down to 0.1 or less and still brings no gain, so the
                        // loop ends.
                        break;
                    }

                    // Root likelihood, the geometric mean probability of the observed choices per
                    // task: a log-likelihood of -69.3 over 100 tasks gives exp(-0.693) ≈ 0.5.
                    double dRLH = Math.Exp(dBestLogLikelihood / iTotalTasks);
                    // An infinite value is capped so the report shows a finite number.
                    if (double.IsPositiveInfinity(dRLH) || double.IsNegativeInfinity(dRLH))
                        dRLH = double.MaxValue;

                    // The progress fraction is the zero-based iteration index over MaxIterations.
                    progress.AddMessage(String.Format("Iteration {0}  Log-likelihood = {1}", i + 1, dBestLogLikelihood), 
                        i * 1.0 / Settings.MaxIterations);
                    // Store relevant info in our list
                    aryIterations.Add(new IterationInfo() {
                        Iteration = i + 1,
                        ChiSquare = 2 * (dBestLogLikelihood - dNullLogLikelihood),
                        RLH = dRLH
                    });

                    // Test convergence limits
                    if (dBestLogLikelihood - dPreviousLogLikelihood < Settings.ConvergenceLimit) {
                        // Stops when the accepted step raised the log-likelihood by less than
                        // ConvergenceLimit.
                        break;
                    }
                    dPreviousLogLikelihood = dBestLogLikelihood;
                    // An RLH this close to 1 means the observed choices are predicted almost with
                    // certainty, and the loop stops.
                    if (dRLH > 0.99999) {
                        break;
                    }
                    // Checked after the step is applied and recorded, so a ridge-adjusted step is
                    // still kept before stopping.
                    if (bIllConditioned) {
                        strbWarnings.AppendLine("The data are ill-conditioned.  A ridge adjustment was made.");
                        result = LogitResult.IllConditioned;
                        break;
                    }

                    if (progress.CheckForCancel()) {
                        // Cancellation is signalled by exception, so the catch below sets Canceled
                        // and the finally block still closes the report and the progress display.
                        throw new OperationCanceledException();
                    }
                }

                // How long did the estimation take?
                TimeSpan ts = DateTime.Now - dtStart;
                // i is the zero-based index of the iteration that stopped the loop, or
                // MaxIterations if the loop ran out. It is compared with MaxIterations below to
                // choose the closing message.
                progress.AddMessage(String.Format("Converged in {0} iterations", i), 1.0);

                // Output stuff...
                adNewUtilities.CopyTo(adFinalUtilities, 0);
                // Square roots of the diagonal of the inverse information matrix from the last
                // ComputeGradient call, which was evaluated at the utilities held at the start of
                // the last iteration.
                adStdErrors = GetStdErrors();
                List<String> strarrNames = DataProvider.ItemLabels.ToList();
                reportgrid.BeginWriting(true, "");
                // Without an anchor the scores are shown zero-centered and rescaled 0 to 100; with
                // one they are shown as anchored interval scores with standard errors.
                if (this.DataProvider.AnchorMethod == AnchorMethod.None) {
                    reportgrid.Write("Zero-Centered Interval Scores", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed();
                    reportgrid.Write("Label", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Item Number", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Score", StringAlignment.Center, FontStyle.Bold);
                    reportgrid.LineFeed();
                    double[] adUtilityScores = ScoreRescaler.ToZeroCenteredIntervalScores(this.adFinalUtilities, true).ToArray();
                    for (int j = 0; j < adUtilityScores.Length; j++) {
                        reportgrid.Write(strarrNames[j], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                        reportgrid.Write(j + 1, StringAlignment.Far);
                        reportgrid.Write(adUtilityScores[j], StringAlignment.Far);
                        reportgrid.LineFeed();
                    }
                    reportgrid.LineFeed(2);
                    reportgrid.Write("Rescaled Scores (0 to 100 scaling)", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed();
                    reportgrid.Write("Label", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Item Number", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Score", StringAlignment.Center, FontStyle.Bold);
                    reportgrid.LineFeed();
                    double[] adPctScores = ScoreRescaler.ToProbabilityScaledScores(adFinalUtilities, DataProvider.ItemsPerSet, true).ToArray();
                    for (int j = 0; j < adPctScores.Length; j++) {
                        reportgrid.Write(strarrNames[j], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                        reportgrid.Write(j + 1, StringAlignment.Far);
                        reportgrid.Write(adPctScores[j], StringAlignment.Far);
                        reportgrid.LineFeed();
                    }
                } else {
                    reportgrid.Write("Zero-Anchored Interval Scores", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed();
                    reportgrid.Write("Label", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Item Number", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Score", StringAlignment.Center, FontStyle.Bold);
                    reportgrid.Write("Std Error", StringAlignment.Center, FontStyle.Bold);
                    reportgrid.LineFeed();
                    double dAdjustment = 1.0;
                    // dAdjustment comes back from the rescaler and is applied to the standard
                    // errors so they share the rescaled scores' units.
                    double[] adUtilityScores = AnchoredScoreRescaler.ToAnchoredIntervalScores(adFinalUtilities, ref dAdjustment, true).ToArray();
                    // Names the row that follows the item labels, for rescaled output longer than
                    // the label list.
                    strarrNames.Add("Anchor");
                    for (int j = 0; j < adUtilityScores.Length; j++) {
                        reportgrid.Write(strarrNames[j], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                        reportgrid.Write(j + 1, StringAlignment.Far);
                        reportgrid.Write(adUtilityScores[j], StringAlignment.Far);
                        // Rows past the estimated variables have no standard error and show N/A.
                        if (j < adStdErrors.Length) {
                            // Values of 100 or more are masked with asterisks instead of printed.
                            if (adStdErrors[j] < 100) {
                                reportgrid.Write(adStdErrors[j] * dAdjustment, StringAlignment.Far);
                            } else {
                                reportgrid.Write("*******", StringAlignment.Far);
                            }
                        } else {
                            reportgrid.Write("N/A", StringAlignment.Far);
                        }
                        reportgrid.LineFeed();
                    }
                    reportgrid.LineFeed(2);
                    reportgrid.Write("Probability Scaled Scores", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed();
                    reportgrid.Write("Label", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Item Number", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                    reportgrid.Write("Score", StringAlignment.Center, FontStyle.Bold);
                    reportgrid.LineFeed();
                    double[] adPctScores = AnchoredScoreRescaler.ToProbabilityScaledScores(adFinalUtilities, DataProvider.ItemsPerSet, true).ToArray();
                    strarrNames.Add("Anchor");
                    for (int j = 0; j < adPctScores.Length; j++) {
                        reportgrid.Write(strarrNames[j], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                        reportgrid.Write(j + 1, StringAlignment.Far);
                        reportgrid.Write(adPctScores[j], StringAlignment.Far);
                        reportgrid.LineFeed();
                    }
                }
                reportgrid.LineFeed(2);
                reportgrid.Write("Raw Scores", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed();
                reportgrid.Write("Label", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                reportgrid.Write("Item Number", StringAlignment.Center, FontStyle.Bold, ReportGridCellStyles.RightBorder);
                reportgrid.Write("Score", StringAlignment.Center, FontStyle.Bold);
                reportgrid.Write("Std Error", StringAlignment.Center, FontStyle.Bold);
                reportgrid.LineFeed();
                // Raw utilities straight from the fit, one row per estimated variable.
                for (int j = 0; j < DataProvider.VariableCount; j++) {
                    reportgrid.Write(strarrNames[j], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                    reportgrid.Write(j + 1, StringAlignment.Far);
                    reportgrid.Write(adFinalUtilities[j], StringAlignment.Far);
                    if (adStdErrors[j] < 100.0)
                        reportgrid.Write(adStdErrors[j], StringAlignment.Far);
                    else
                        reportgrid.Write("*******", StringAlignment.Far);
                    reportgrid.LineFeed();
                }
                // Closing row for the item after the estimated variables, printed with utility 0
                // and no standard error.
                if (DataProvider.AnchorMethod == AnchorMethod.None) {
                    reportgrid.Write(strarrNames[DataProvider.VariableCount], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                    reportgrid.Write(DataProvider.VariableCount + 1, StringAlignment.Far);
                    reportgrid.Write(0.0, StringAlignment.Far);
                    reportgrid.Write("N/A", StringAlignment.Far);
                } else {
                    reportgrid.Write("Anchor", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                    reportgrid.Write();
                    reportgrid.Write(0.0, StringAlignment.Far);
                    reportgrid.Write("N/A", StringAlignment.Far);
                }
                reportgrid.LineFeed(3);
                reportgrid.Write("Data Summary", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed();
                reportgrid.Write("Number of Respondents", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.Write(provider.RespondentCount, StringAlignment.Far);
                reportgrid.LineFeed(2);
                reportgrid.Write("Iteration", StringAlignment.Near);
                reportgrid.Write("Chi-Square", StringAlignment.Near);
                reportgrid.Write("RLH", StringAlignment.Near);
                reportgrid.LineFeed();
                for (int j = 0; j < aryIterations.Count; j++) {
                    reportgrid.Write(aryIterations[j].Iteration, StringAlignment.Far);
                    reportgrid.Write(aryIterations[j].ChiSquare, StringAlignment.Far);
                    reportgrid.Write(aryIterations[j].RLH, StringAlignment.Far);
                    reportgrid.LineFeed();
                }
                string strComment = String.Empty;
                // The ill-conditioned warning takes priority. Otherwise stopping before
                // MaxIterations counts as converged, and running out changes the result to
                // DidNotConverge.
                if (result == LogitResult.IllConditioned) {
                    strComment = "*Warning: The data are ill-conditioned.  A ridge adjustment was made.";
                } else if (i < Settings.MaxIterations) {
                    // Elapsed time is shown in the largest unit that exceeds one: 75 seconds has
                    // TotalMinutes 1.25 and reads as 1 minutes, 15 seconds.
                    if (ts.TotalHours > 1.0) {
                        strComment = String.Format("*Converged after {0} hours, {1} minutes.", ts.Hours, ts.Minutes);
                    } else if (ts.TotalMinutes > 1.0) {
                        strComment = String.Format("*Converged after {0} minutes, {1} seconds.", ts.Minutes, ts.Seconds);
                    } else {
                        strComment = String.Format("*Converged after {0:F2} seconds.", ts.TotalSeconds);
                    }
                } else {
                    result = LogitResult.DidNotConverge;
                    if (ts.TotalDays > 1.0) {
                        strComment = String.Format("*Warning: The data did not converge.  Total elapsed time was {0} days, {1} hours.", ts.Days, ts.Hours);
                    } else if (ts.TotalHours > 1.0) {
                        strComment = String.Format("*Warning: The data did not converge.  Total elapsed time was {0} hours, {1} minutes.", ts.Hours, ts.Minutes);
                    } else if (ts.TotalMinutes > 1.0) {
                        strComment = String.Format("*Warning: The data did not converge.  Total elapsed time was {0} minutes, {1} seconds.", ts.Minutes, ts.Seconds);
                    } else {
                        strComment = String.Format("*Warning: The data did not converge.  Total elapsed time was {0:F2} seconds.", ts.TotalSeconds);
                    }
                    this.strbWarnings.AppendLine("The data did not converge.");
                }
                reportgrid.Write(strComment, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed(2);
                reportgrid.Write("Log-likelihood for this model", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.Write(dBestLogLikelihood, StringAlignment.Far);
                reportgrid.LineFeed();
                reportgrid.Write("Log-likelihood for null model", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.RightBorder);
                reportgrid.Write(dNullLogLikelihood, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                reportgrid.LineFeed();
                reportgrid.Write("Difference", StringAlignment.Near);
                reportgrid.Write(dBestLogLikelihood - dNullLogLikelihood, StringAlignment.Far);
                reportgrid.LineFeed(2);
                // Likelihood-ratio statistic against the null model: log-likelihoods -600 and
                // -1000 give 800.
                double dChiSquared = 2 * (dBestLogLikelihood - dNullLogLikelihood);
                // Chi-square per estimated variable.
                double dRelativeChiSquared = dChiSquared / DataProvider.VariableCount;
                // Consistent AIC: -2LL plus k(ln N + 1), with k variables and N the summed
                // responses.
                double dAIC = -2 * dBestLogLikelihood + DataProvider.VariableCount * (Math.Log(dSumResponses) + 1);
                // Share of the null log-likelihood recovered, 100(1 - LL/LL0): -600 against -1000
                // gives 40.
                double dPctCertainty = -100 * (dBestLogLikelihood - dNullLogLikelihood) / dNullLogLikelihood; 
                reportgrid.Write("Percent Certainty", StringAlignment.Near);
                reportgrid.Write(dPctCertainty, StringAlignment.Far);
                reportgrid.LineFeed();
                reportgrid.Write("Consistent Akaike Info Criterion", StringAlignment.Near);
                reportgrid.Write(dAIC, StringAlignment.Far);
                reportgrid.LineFeed();
                reportgrid.Write("Chi-Square", StringAlignment.Near);
                reportgrid.Write(dChiSquared, StringAlignment.Far);
                reportgrid.LineFeed();
                reportgrid.Write("Relative Chi-Square", StringAlignment.Near);
                reportgrid.Write(dRelativeChiSquared, StringAlignment.Far);
                reportgrid.LineFeed(3);
                // aadCovariances here is the inverted matrix from the last gradient pass.
                if (Settings.DisplayCovarianceMatrix) {
                    reportgrid.Write("Covariances Matrix", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed();
                    for (int r = 0; r < aadCovariances.RowCount(); r++) {
                        for (int c = 0; c < aadCovariances.ColumnCount(); c++) {
                            reportgrid.Write(aadCovariances[r][c], StringAlignment.Far);
                        }
                        reportgrid.LineFeed();
                    }
                }
            } catch (OperationCanceledException) {
                // The static Estimate sees Canceled and skips the post-estimation outputs.
                result = LogitResult.Canceled;
            } catch {
                // Any other exception is rethrown, and the finally block still runs.
                throw;
            } finally {
                reportgrid.FinishedWriting();
                progress.HideProgress();
            }
            return result;
        }
        #region > Private Methods

        /// <summary>
        /// Hands back the estimation results; adUtilities and adStdErrors receive references to
        /// this instance's own arrays.
        /// </summary>
        private void GetPostEstimationData(ref double[] adUtilities, ref double[] adStdErrors, 
            ref double dDEfficiency, ref double dLogLikelihood, ref String strWarnings) {
            adUtilities = adFinalUtilities;
            adStdErrors = this.adStdErrors;
            // D-efficiency is det(C)^(-1/k) for the k-variable covariance C: k = 2 and det 0.25
            // give 2. A non-positive determinant, or a result NumberExtensions.IsValid rejects, is
            // reported as -1.
            double dDeterminant = MatrixMath.Determinant(aadCovariances);
            if (dDeterminant > 0.0) {
                dDEfficiency = Math.Pow(dDeterminant, -1.0 / DataProvider.VariableCount);
            } else {
                dDEfficiency = -1.0;
            }
            if (!NumberExtensions.IsValid(dDEfficiency))
                dDEfficiency = -1.0;
            dLogLikelihood = dBestLogLikelihood;
            strWarnings = this.strbWarnings.ToString();
        }

        /// <summary>
        /// Precomputes the totals every later step uses and allocates the result arrays. It must
        /// run before ComputeGradient, which writes into aadCovariances.
        /// </summary>
        private void Initialize() {
            double dSumOfWeights = 0.0;
            this.dSumResponses = 0.0;
            this.dNullLogLikelihood = 0.0;
            // Calculate the initial likelihood
            for (int i = 0; i < DataProvider.RespondentCount; i++) {
                BuildRespondent br = DataProvider.GetRespondent(i);
                dSumOfWeights += br.Weight;
                double dSumResp = 0.0;
                foreach (BuildRespondent.Task task in br.Tasks) {
                    iTotalTasks++;
                    dSumResp += task.Y.Sum();
                    // The null model gives every alternative the same probability, so each task
                    // adds -ln(alternatives): 4 alternatives add -ln 4 ≈ -1.386.
                    dNullLogLikelihood -= Math.Log(task.Y.Length);
                }
                dSumResponses += dSumResp;
            }
            // A zero total would make the average weight zero, and every later division by it
            // would divide by zero.
            if (dSumOfWeights == 0.0)
                throw new Exception("The respondent weights sum to zero.  Please adjust the weighting.");
            dAvgRespWeight = dSumOfWeights / DataProvider.RespondentCount;
            // Initialize arrays
            this.adFinalUtilities = new double[DataProvider.VariableCount];
            this.aadCovariances = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount);
        }

        /// <summary>
        /// At the given utilities, sums the weighted score vector and information matrix of the
        /// logit likelihood over all tasks, inverts the matrix into aadCovariances and returns
        /// inverse times score as the step. Sets bIllConditioned when a ridge was needed.
        /// </summary>
        private double[] ComputeGradient(double[] adUtilities, ref bool bIllConditioned) {
            double[] adGradient = new double[DataProvider.VariableCount];
            // Zero the covariance matrix
            ArrayExtensions.InitializeZero(this.aadCovariances);
            for (int i = 0; i < DataProvider.RespondentCount; i++) {
                BuildRespondent br = DataProvider.GetRespondent(i);

                for (int task = 0; task < br.Tasks.Length; task++) {
                    // Rows of adX are centered in place in the loops below.
                    double[][] adX = br.Tasks[task].X.Copy();
                    double[] adY = (double[])br.Tasks[task].Y.Clone();
                    int iAlts = adY.Length;

                    // Choice probabilities by softmax, exp of each alternative's X·b over their
                    // total: X·b of 0 and ln 3 gives 0.25 and 0.75.
                    double[] adYHat = MatrixMath.Multiply(adX, adUtilities).Select(x => Math.Exp(x)).ToArray();
                    // The lambda reads adYHat before the reassignment completes, so every element
                    // is divided by the same original total.
                    adYHat = adYHat.Select(x => x / adYHat.Sum()).ToArray();

                    // Probability-weighted mean row of X; subtracting it from every row centers
                    // the alternatives.
                    double[] adXBar = MatrixMath.Multiply(adYHat, adX);
                    for (int j = 0; j < iAlts; j++) {
                        double[] adXRow = adX[j];
                        for (int v = 0; v < DataProvider.VariableCount; v++) {
                            adXRow[v] -= adXBar[v];
                        }
                    }
                    // Score contribution: each centered row weighted by its response and the
                    // respondent weight.
                    for (int j = 0; j < iAlts; j++) {
                        double dValue = adY[j] * br.Weight;
                        double[] adXRow = adX[j];
                        for (int v = 0; v < DataProvider.VariableCount; v++) {
                            adGradient[v] += adXRow[v] * dValue;
                        }
                    }
                    // Build covariance
                    for (int j = 0; j < iAlts; j++) {
                        // Information contribution: probability-weighted outer products of the
                        // centered rows, weighted by the respondent.
                        double dValue = adYHat[j] * br.Weight;
                        double[] adXRow = adX[j];
                        for (int v = 0; v < DataProvider.VariableCount; v++) {
                            double dValueXRow = adXRow[v] * dValue;
                            double[] adCovRow = aadCovariances[v];
                            for (int c = 0; c < DataProvider.VariableCount; c++) {
                                adCovRow[c] += dValueXRow * adXRow[c];
                            }
                        }
                    }
                }
            }
            // Rescales to the average-weight basis ComputeLogLikelihood uses, so the step matches
            // the likelihood it is tested against.
            if (dAvgRespWeight != 1.0) {
                // Update for the average respondent weight
                for (int v = 0; v < DataProvider.VariableCount; v++) {
                    adGradient[v] /= dAvgRespWeight;
                    for (int c = 0; c < DataProvider.VariableCount; c++) {
                        aadCovariances[v][c] /= dAvgRespWeight;
                    }
                }
            }
            // FINAL STEP:  Invert Relevant Part of Information Matrix
            for (int rep = 0; rep < 10000; rep++) {
                // Ridge: while the determinant is below 1e-10, add 1e-5 to every diagonal element,
                // for at most 10000 rounds (0.1 in total).
                double dDeterminant = MatrixMath.Determinant(this.aadCovariances);
                if (!(dDeterminant < 0.0000000001))
                    break;
                bIllConditioned = true;
                for (int v = 0; v < DataProvider.VariableCount; v++) {
                    aadCovariances[v][v] += 0.00001;
                }
            }
            // The field now holds the inverse, which GetStdErrors and GetPostEstimationData read
            // as the covariance matrix.
            aadCovariances = MatrixMath.Inverse(this.aadCovariances);
            return MatrixMath.Multiply(this.aadCovariances, adGradient);
        }

        /// <summary>
        /// Weighted log-likelihood over all respondents' tasks, divided by the mean weight to match
        /// the unweighted scale of the null log-likelihood from Initialize.
        /// </summary>
        private double ComputeLogLikelihood(double[] adUtilities) {
            double value = 0.0;

            for (int i = 0; i < DataProvider.RespondentCount; i++) {
                BuildRespondent br = DataProvider.GetRespondent(i);
                for (int j = 0; j < br.Tasks.Length; j++) {
                    value += ComputeTaskLogLikelihood(br.Tasks[j].X, br.Tasks[j].Y, adUtilities) * br.Weight;
                }
            }

            return value / dAvgRespWeight;
        }

        /// <summary>
        /// Log-likelihood of one task as Σ y_j·xb_j − ln Σ exp(xb_j), computed as the log of a
        /// product of powers over a sum of exponentials.
        /// </summary>
        private double ComputeTaskLogLikelihood(double[][] aadX, double[] adY, double[] adBetas) {
            int iRows = aadX.RowCount();
            int iCols = aadX.ColumnCount();

            double[] adXB = MatrixMath.Multiply(aadX, adBetas);
            // Shifting every value down by the maximum keeps each Exp at most 1.
            double dMax = adXB.Max();
            for (int j = 0; j < iRows; j++) {
                adXB[j] -= dMax;
            }

            double dSumExpXB = 0.0;
            double dProd2 = 1.0;
            for (int j = 0; j < iRows; j++) {
                // Take xb = [2, 0] and y = [1, 0]: after the shift [0, -2], the product is 1, the
                // sum is 1 + e^-2 ≈ 1.135 and the result ≈ -0.127.
                dProd2 *= Math.Pow(Math.Exp(adXB[j]), adY[j]);
                dSumExpXB += Math.Exp(adXB[j]);
            }

            return Math.Log(dProd2 / dSumExpXB);
        }

        /// <summary>
        /// Standard errors as square roots of the diagonal of aadCovariances; meaningful only after
        /// ComputeGradient has stored the inverse.
        /// </summary>
        private double[] GetStdErrors() {
            double[] adSE = new double[DataProvider.VariableCount];
            for (int i = 0; i < DataProvider.VariableCount; i++) {
                adSE[i] = Math.Sqrt(aadCovariances[i][i]);
            }
            return adSE;
        }

        /// <summary>
        /// Adjusts utilities in place to meet Settings.Constraints, each row being [item, other].
        /// int.MaxValue means the item must not be negative, int.MinValue means it must not be
        /// positive, and any other index means the item must be at least as large as that one.
        /// </summary>
        private void Constrain(ref double[] adUtilities) {
            if (Settings.Constraints == null)
                return;
            double dTinyDiff = 0.0001;
            int iIterations = 0;

            for (iIterations = 0; iIterations < 10000; iIterations++) {
                bool bChanged = false;

                for (int i = 0; i < Settings.Constraints.RowCount(); i++) {
                    int idxItem1 = Settings.Constraints[i][0];
                    int idxItem2 = Settings.Constraints[i][1];

                    // A negative value is replaced by 0.0001, just above zero.
                    if (idxItem2 == int.MaxValue) { // Positive Constraint
                        if (adUtilities[idxItem1] < 0) {
                            adUtilities[idxItem1] = dTinyDiff;
                            bChanged = true;
                        }
                        continue;
                    } else if (idxItem2 == int.MinValue) { // Negative Constraint
                        if (adUtilities[idxItem1] > 0) {
                            adUtilities[idxItem1] = -1 * dTinyDiff;
                            bChanged = true;
                        }
                        continue;
                    }

                    // A violated pair is split around its mean by ±0.0001: 1 and 3 become 2.0001
                    // and 1.9999.
                    if (adUtilities[idxItem1] < adUtilities[idxItem2]) {
                        bChanged = true;
                        double dAvg = (adUtilities[idxItem1] + adUtilities[idxItem2]) / 2.0;
                        adUtilities[idxItem1] = dAvg + dTinyDiff;
                        adUtilities[idxItem2] = dAvg - dTinyDiff;
                    }
                }
                // Fixing one pair can break another, so passes repeat until one makes no change.
                if (!bChanged) break;
            }

            // Reached only when all 10000 passes changed something.
            if (iIterations == 10000) {
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
            }
        }

        #endregion > Private Methods

        #region > Private Fields

        /// <summary>
        /// Logistic curve that returns exactly 1 or 0 beyond ±200 without calling Exp, and
        /// Exp(x)/(1+Exp(x)) otherwise.
        /// </summary>
        static Func<double, double> LogisticFunction = x => {
            if (x > 200.0) return 1.0;
            else if (x < -200.0) return 0.0;
            else return Math.Exp(x) / (1 + Math.Exp(x));
        };

        #endregion > Private Fields
    }
}
