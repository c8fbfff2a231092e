/*
 * Fits a latent class logit model to choice tasks for every group count from the minimum to the
 * maximum setting. For each count it runs several randomly started replications and keeps the one
 * with the highest log-likelihood. Each iteration first improves every group's utilities in
 * Evaluate, weighting respondents by their current posterior group probabilities. It then
 * recomputes those posteriors and the group shares in ComputeProbabilities and the mixture
 * log-likelihood in ComputeLogLikelihood. ProbabilityManager and SolutionManager keep the
 * posteriors and best solutions keyed by group count, so the same instance later answers
 * ILClassResults calls. Initialize must run first, because it sets the weight sum, task count and
 * null log-likelihood that the other methods divide by or compare against.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BRASATEC.Data;

namespace BRASATEC.Analysis.MaxDiff
{
    /// <summary>
    /// Instances are created only through the static Estimate, which hands the same object back as
    /// the ILClassResults view, so its fields double as the store of results.
    /// </summary>
    public class LClass : ILClassResults
    {
        /// <summary>
        /// Holds each respondent's posterior group probabilities keyed by respondent index and
        /// group count, in two sets. The working set is overwritten by every ComputeProbabilities
        /// call. The best set is copied from it when a replication becomes the best for that group
        /// count.
        /// </summary>
        class ProbabilityManager
        {
            public void SetProbabilities(int idx, int groups, double[] cadProbabilities)
            {
                // Clones the array because ComputeProbabilities reuses one scratch array for every
                // respondent in a pass; storing the reference would leave all respondents sharing
                // the last respondent's values.
                dicProbabilities[new int[] { idx, groups }] = (double[])cadProbabilities.Clone();
            }

            public void SaveBestProbabilities(int groups)
            {
                // Copies every working entry for one group count into the best set. It must run
                // after the winning replication's last ComputeProbabilities call and before the
                // next replication overwrites the working set.
                List<int[]> lstKeys = dicProbabilities.Keys.ToList();
                foreach (int idx in lstKeys.Where(k => k[1] == groups).Select(k => k[0]))
                    dicBestProbabilities[new int[] { idx, groups }] = (double[])dicProbabilities[new int[] { idx, groups }].Clone();
            }

            public double[] GetProbabilities(int idx, int groups)
            {
                return dicProbabilities[new int[] { idx, groups }];
            }

            public double[] GetBestProbabilities(int idx, int groups)
            {
                return dicBestProbabilities[new int[] { idx, groups }];
            }

            public double GetAvgMaxProbability(int groups)
            {
                double dSum = 0;
                double dCount = 0;
                List<int[]> lstKeys = dicBestProbabilities.Keys.ToList();
                foreach (int idx in lstKeys.Where(k => k[1] == groups).Select(k => k[0]))
                {
                    dSum += dicBestProbabilities[new int[] { idx, groups }].Max();
                    dCount++;
                }
                // Both sums stay 0 when no best entries exist for this group count, and 0 / 0 then
                // yields NaN.
                return dSum / dCount;
            }

            /// <summary>
            /// Keys are two ints: the respondent index, then the number of groups.
            /// </summary>
            private MultikeyDictionary<int, double[]> dicProbabilities = new MultikeyDictionary<int, double[]>(2);
            private MultikeyDictionary<int, double[]> dicBestProbabilities = new MultikeyDictionary<int, double[]>(2);
        }

        /// <summary>
        /// Keeps the best replication's utilities, standard errors and group shares for each group
        /// count. GetSolution hands back the stored arrays themselves, so writing into what it
        /// returns changes the stored solution.
        /// </summary>
        class SolutionManager
        {
            public void SetSolution(int groups, double[][] aadUtilities, double[][] aadStdErrors, double[] adMembership)
            {
                // Stored as copies because the estimation loop keeps writing into the working
                // arrays during later replications.
                dicUtilities[groups] = aadUtilities.Copy();
                dicStdErrors[groups] = aadStdErrors.Copy();
                dicMembership[groups] = (double[])adMembership.Clone();
            }

            public void GetSolution(int groups, ref double[][] aadUtilities, ref double[][] aadStdErrors, ref double[] adMembership)
            {
                aadUtilities = dicUtilities[groups];
                aadStdErrors = dicStdErrors[groups];
                adMembership = dicMembership[groups];
            }

            private Dictionary<int, double[][]> dicUtilities = new Dictionary<int, double[][]>();
            private Dictionary<int, double[][]> dicStdErrors = new Dictionary<int, double[][]>();
            private Dictionary<int, double[]> dicMembership = new Dictionary<int, double[]>();
        }

        /// <summary>
        /// One row of the iteration history: the log-likelihood after the iteration, its change
        /// from the previous value and a copy of the group shares at that point.
        /// </summary>
        class IterationInfo
        {
            public int Iteration;
            public double LogLikelihood;
            public double Gain;
            public double[] Membership;
        }

        /// <summary>
        /// Snapshot of the best replication for one group count, including the full iteration
        /// history for the Data Summary table and whether the ridge adjustment was triggered.
        /// </summary>
        class BestReplicationInfo
        {
            public int Replication;
            public double LogLikelihood;
            public bool IllConditioned;
            public List<IterationInfo> Iterations = new List<IterationInfo>();
        }

        /// <summary>
        /// Fit statistics for one replication, listed in the all-replications table; Replication is
        /// stored 1-based here.
        /// </summary>
        class ReplicationInfo
        {
            public int NumGroups;
            public int Replication;
            public double LogLikelihood;
            public double PctCert;
            public double AIC;
            public double CAIC;
            public double BIC;
            public double ABIC;
            public double ChiSq;
            public double RelChiSq;
        }

        /// <summary>
        /// Scratch arrays kept as fields so the likelihood loops reuse them; each method
        /// reallocates them at the sizes it needs before use.
        /// </summary>
        struct ComputeLogLikelihoodHelpers
        {
            public double[] adYHat;
            public double[] adLike;
        }

        struct ComputeProbabilitiesHelpers
        {
            public double[] adYHat;
            public double[] adPVec;
            public double[] adNewGroupMembership;
            public double[] adRespProbabilities;
        }

        struct EvaluateHelpers
        {
            public double[] adGradient;
            public double[] adXBar;
            public double[] adYHat;
            public double[] adRespProbabilities;
        }

        /// <summary>
        /// Floor of 1e-10, applied to probabilities before taking logs and used as the smallest
        /// determinant accepted before inverting the information matrix.
        /// </summary>
        const double ARBITRARY10 = 0.0000000001;
        /// <summary>
        /// Ridge amount added to each diagonal entry of the information matrix on every retry once
        /// the matrix is flagged ill-conditioned.
        /// </summary>
        const double ARBITRARY5 = 1E-5;

        private IMaxDiffDataProvider DataProvider;
        private ILClassSettings Settings;
        /// <summary>
        /// Respondent weight range, used only to decide and report whether respondents are
        /// weighted.
        /// </summary>
        private double dMinRespWeight;
        private double dMaxRespWeight;
        /// <summary>
        /// Sum of respondent weights; divisor for the group shares and the scaling of the mixture
        /// log-likelihood.
        /// </summary>
        private double dSumRespWeights;
        /// <summary>
        /// Unweighted count of tasks over all respondents; the sample size in the information
        /// criteria and the reference for Evaluate's weight normalization.
        /// </summary>
        private double dTotalTasks;
        /// <summary>
        /// Sum over every task of -ln(number of rows in its X), the log-likelihood when all rows
        /// are equally likely; e.g. a task with 4 rows adds -ln 4 ≈ -1.386.
        /// </summary>
        private double dNullLogLikelihood;
        /// <summary>
        /// Information matrix built by Evaluate for one group and then replaced by its inverse; its
        /// diagonal supplies the squared standard errors.
        /// </summary>
        private double[][] mtrxCovariances;
        /// <summary>
        /// Standard errors of the current replication, one row per group, reallocated for each
        /// group count.
        /// </summary>
        private double[][] mtrxStandardErrors;
        private ComputeProbabilitiesHelpers oComputeProbabilitiesHelpers;
        private EvaluateHelpers oEvaluateHelpers;
        private ComputeLogLikelihoodHelpers oComputeLogLikelihoodHelpers;
        /// <summary>
        /// Seeded once per Estimate call; its draws set the random starting utilities of every
        /// replication.
        /// </summary>
        private MTRandomGenerator rand = new MTRandomGenerator();
        private SolutionManager solutionmgr = new SolutionManager();
        private ProbabilityManager probabilitymgr = new ProbabilityManager();

        /// <summary>
        /// Private so that the static Estimate is the only way to create and run an instance.
        /// </summary>
        private LClass() { }

        /// <summary>
        /// Assigns the new instance to results before estimation runs, so the caller holds the
        /// results view even when estimation is canceled or throws; its data fill in as estimation
        /// proceeds.
        /// </summary>
        public static LClassResult Estimate(IMaxDiffDataProvider provider, ILClassSettings settings, ILClassProgress progress, IReportGrid reportgrid, ref ILClassResults results)
        {
            LClass o = new LClass();
            results = o;
            return o.Estimate(provider, settings, progress, reportgrid);
        }

        /// <summary>
        /// Runs the whole estimation and report in three nested loops: group counts, then
        /// replications, then iterations. Returns Success, or Canceled when the progress object
        /// reports a cancel. Any other exception is rethrown after the finally block closes the
        /// report and hides the progress display.
        /// </summary>
        private LClassResult Estimate(IMaxDiffDataProvider provider, ILClassSettings settings, ILClassProgress progress, IReportGrid reportgrid)
        {
            LClassResult result = LClassResult.Success;
            try
            {
                DataProvider = provider;
                Settings = settings;

                int randomseed = Settings.RandomSeed;
                // A zero seed means take one from the clock; Ticks % 10000 + 1 lies in 1 to 10000,
                // so the seed passed on is never zero.
                if (randomseed == 0)
                    randomseed = Convert.ToInt32(DateTime.Now.Ticks % 10000) + 1;
                rand.Seed(randomseed);

                // Progress denominator that charges every replication of every group count
                // MaxIterations steps; e.g. 100 iterations, 3 replications and 2 to 4 groups give
                // 100 × 3 × 3 = 900.
                int maxsteps = Settings.MaxIterations * Settings.NumReplications * (Settings.MaxGroups - Settings.MinGroups + 1);
                int step = 0;
                bool bCanceled = false;
                DateTime datetime = DateTime.Now;

                // Must precede the loops, since it sets the weight range, weight sum, task count
                // and null log-likelihood used below.
                Initialize();
                // True unless every weight is exactly 1.
                bool bRespsAreWeighted = dMinRespWeight != 1 || dMaxRespWeight != 1;

                // Show the progress indicator
                progress.ShowProgress();

                // Write the title
                reportgrid.BeginWriting(false, "");

                double[][] aadCurrentSolutions = null; // the matrix of utilities, one row for each group (cluster)
                double dLast = 0; // Last (previous) respondent likelihood as computed in Evaluate
                double dCurrent = 0; // Current (new) respondent likelihood as computed in Evaluate
                double dLogLikelihood = dNullLogLikelihood;
                double dLL = 0; // current log-likelihood

                // Newton direction filled by Evaluate when it updates the gradient; later calls
                // without the update leave it unchanged, so the line search keeps stepping along
                // the same direction.
                double[] adGradient = new double[DataProvider.VariableCount];
                // Every replication of every group count in run order, for the all-replications
                // table.
                List<ReplicationInfo> lstAllReplications = new List<ReplicationInfo>();
                // Keyed by group count; an entry is replaced whenever a later replication beats
                // it, and the Summary tab reads every key from MinGroups to MaxGroups.
                Dictionary<int, BestReplicationInfo> dicBestReplications = new Dictionary<int, BestReplicationInfo>();
                List<IterationInfo> lstIterations = new List<IterationInfo>();

                string strProgress = string.Empty;

                // Estimate the model for each number of groups
                for (int numgroups = Settings.MinGroups; numgroups <= Settings.MaxGroups && !bCanceled; numgroups++)
                {
                    reportgrid.AddTab(string.Format("{0} Groups", numgroups));
                    double[] adGroupMembership = new double[numgroups];
                    // Fresh arrays per group count matter. At the end of each group count these
                    // variables are pointed at the arrays held by SolutionManager, and
                    // reallocating here keeps the next count from writing into those stored
                    // solutions.
                    aadCurrentSolutions = ArrayExtensions.AllocateMatrix<double>(numgroups, DataProvider.VariableCount);

                    mtrxStandardErrors = ArrayExtensions.AllocateMatrix<double>(numgroups, DataProvider.VariableCount);
                    // Zeroed so the standard error table shows 0 wherever no standard error was
                    // computed.
                    ArrayExtensions.Initialize<double>(mtrxStandardErrors, 0);

                    // Free parameters are one utility per variable per group plus the group
                    // shares, one of which is fixed because shares sum to 1; e.g. 3 groups and 10
                    // variables give 30 + 2 = 32.
                    int iNumParameters = numgroups * DataProvider.VariableCount + numgroups - 1;

                    // Estimate the model as many times as requested
                    for (int replicate = 0; replicate < Settings.NumReplications && !bCanceled; replicate++)
                    {
                        // Cleared rather than reallocated, because the best replication copies the
                        // entries out with AddRange, so reuse does not disturb the saved history.
                        lstIterations.Clear();
                        bool bIllConditioned = false; // There is a problem with the data

                        // Initialize the utilities with random numbers between +/- 0.1,
                        // and initialize the group membership variable as equally distributed
                        ArrayExtensions.Initialize<double>(adGroupMembership, 1.0 / numgroups);

                        // Initialize the solution (utility matrix) to random values centered on zero
                        for (int i = 0; i < numgroups; i++) // groups
                            for (int j = 0; j < DataProvider.VariableCount; j++) // items
                                aadCurrentSolutions[i][j] = rand.NextDouble(0.2) - 0.1;

                        // Compute probabilities of respondents being in each group
                        ComputeProbabilities(numgroups, aadCurrentSolutions, ref adGroupMembership);

                        // Iterate until convergence, max iterations, or the user cancels
                        int iter;
                        // Both reset for each replication, so the first Gain is measured against
                        // the null model. dLL also keeps the null value when the first iteration
                        // stops as ill-conditioned before any likelihood is computed.
                        dLogLikelihood = dNullLogLikelihood;
                        dLL = dNullLogLikelihood;
                        // Each iteration improves every group's utilities one at a time with the
                        // posteriors held fixed, then refreshes the posteriors and shares, an
                        // expectation-maximization cycle.
                        for (iter = 0; iter < Settings.MaxIterations && !bCanceled; iter++)
                        {
                            // Estimate a solution for each group
                            double gain = 0;
                            for (int g = 0; g < numgroups; g++)
                            {
                                // Estimate the utilities for the current group
                                double[] adCurrentSolution = (double[])aadCurrentSolutions[g].Clone();
                                // Constraints are applied to the copy before the first evaluation,
                                // so the gradient is taken at a point that satisfies them; both
                                // arguments are the same array, so the adjustments land in it.
                                Constrain(adCurrentSolution, ref adCurrentSolution);

                                // Builds the gradient, the information matrix and the Newton
                                // direction at the starting point, and the matrix it leaves in
                                // mtrxCovariances feeds the standard errors below. A set
                                // ill-conditioned flag ends this iteration and, through the check
                                // after the group loop, the whole replication.
                                dCurrent = Evaluate(numgroups, g, true, adCurrentSolution, ref adGradient, ref bIllConditioned);
                                if (bIllConditioned)
                                    break;
                                // Baseline that each line-search step must beat.
                                dLast = dCurrent;

                                // Line search of up to 5 steps of 0.4 times the same direction, so
                                // the largest total move is 2.0 times it. Each improving step is
                                // copied into the solution, and the first step that does not
                                // improve stops the search and is not kept. E.g. gains of +3.2,
                                // +0.8 and -0.1 keep only the first two steps.
                                for (int c = 0; c < 5; c++)
                                {
                                    for (int d = 0; d < DataProvider.VariableCount; d++)
                                        adCurrentSolution[d] += adGradient[d] * 0.4;
                                    Constrain(adCurrentSolution, ref adCurrentSolution);
                                    dCurrent = Evaluate(numgroups, g, false, adCurrentSolution, ref adGradient, ref bIllConditioned);

                                    // Evaluate sums weighted log-probabilities, which are
                                    // non-positive when weights and Y entries are non-negative, so
                                    // a positive value stops the search without keeping the step.
                                    if (dCurrent > 0)
                                        break;

                                    gain = dCurrent - dLast;
                                    // Written as !(gain > 0) so that a NaN gain also stops the
                                    // search.
                                    if (!(gain > 0))
                                        break;
                                    dLast = dCurrent;

                                    for (int d = 0; d < DataProvider.VariableCount; d++)
                                        aadCurrentSolutions[g][d] = adCurrentSolution[d];
                                }

                                // Report standard errors from final iteration
                                if (Settings.ReportStandardErrors)
                                    for (int d = 0; d < DataProvider.VariableCount; d++)
                                        mtrxStandardErrors[g][d] = Math.Sqrt(mtrxCovariances[d][d]);
                            }
                            // Leaves the iteration loop too; the replication is still compared
                            // with the best one and recorded with its last log-likelihood.
                            if (bIllConditioned)
                                break;

                            // Report update progress and check for cancel
                            if (progress.CheckForCancel())
                            {
                                // Canceling writes a note into the current tab and unwinds to the
                                // OperationCanceledException handler, which turns it into a
                                // Canceled result; the Summary tab is then never written.
                                reportgrid.Write("*Canceled by user", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                                reportgrid.LineFeed(1);

                                throw new OperationCanceledException();
                            }

                            // With one group every posterior is 1, so the posterior step is
                            // skipped and the last accepted value from Evaluate serves as the
                            // log-likelihood. With more groups the posteriors and shares are
                            // refreshed first, and the mixture log-likelihood then uses them.
                            if (numgroups > 1)
                            {
                                // Recompute individual probabilities and membership
                                ComputeProbabilities(numgroups, aadCurrentSolutions, ref adGroupMembership);
                                // Mixture log-likelihood of all respondents under the updated
                                // utilities and shares.
                                dLL = ComputeLogLikelihood(numgroups, aadCurrentSolutions, adGroupMembership);
                            }
                            else
                                dLL = dLast;

                            // Gain over the previous iteration; in the first iteration it is the
                            // gain over the null log-likelihood.
                            double delta = dLL - dLogLikelihood;

                            // Report update progress
                            if (Settings.NumReplications == 1)
                                strProgress = string.Format("{0} Groups, Iteration {1}, Log-likelihood = {2:F5}, Gain = {3:F5}", numgroups, iter + 1, dLL, delta);
                            else
                                strProgress = string.Format("{0} Groups ({1}/{2}): Iteration {3}, Log-likelihood = {4:F5}, Gain = {5:F5}", numgroups, replicate + 1, Settings.NumReplications, iter + 1, dLL, delta);

                            // Fraction done. step advances once per iteration that does not
                            // converge, and after the replication it is topped up by MaxIterations
                            // minus iter. E.g. with 100 iterations and convergence found at iter
                            // 20, 20 increments plus 80 give exactly 100 per replication.
                            progress.AddMessage(strProgress, (double)step / (double)maxsteps);

                            // Save the iteration information
                            lstIterations.Add(new IterationInfo { Iteration = iter, LogLikelihood = dLL, Gain = delta, Membership = (double[])adGroupMembership.Clone() });

                            // Stop if the Log-likelihood is sufficiently close to the last Log-likelihood
                            if (delta < Settings.ConvergenceLimit)
                                break;
                            else
                                step++;

                            // The convergence test above breaks on any delta below
                            // ConvergenceLimit, negative ones included, so this update and step++
                            // run only on iterations that continue.
                            dLogLikelihood = dLL;
                        }

                        // Keep the best replication for the given number of groups
                        if (replicate == 0 || dLL > dicBestReplications[numgroups].LogLikelihood)
                        {
                            // The first replication always becomes the best; a later one replaces
                            // it only with a strictly higher final log-likelihood, so ties keep
                            // the earlier replication.
                            dicBestReplications[numgroups] = new BestReplicationInfo
                            {
                                Replication = replicate,
                                LogLikelihood = dLL,
                                IllConditioned = bIllConditioned
                            };
                            // The new object's list starts empty; entries are copied out of
                            // lstIterations because that list is cleared for the next replication.
                            dicBestReplications[numgroups].Iterations.Clear();
                            dicBestReplications[numgroups].Iterations.AddRange(lstIterations);
                            // Stores copies of the working arrays, which the next replication
                            // overwrites.
                            solutionmgr.SetSolution(numgroups, aadCurrentSolutions, mtrxStandardErrors, adGroupMembership);
                            // Must follow the replication's last ComputeProbabilities call, whose
                            // posteriors match this solution; with one group that is the call made
                            // before the first iteration.
                            probabilitymgr.SaveBestProbabilities(numgroups);
                        }

                        // Save the last iteration
                        ReplicationInfo rep = new ReplicationInfo();
                        rep.NumGroups = numgroups;
                        rep.Replication = replicate + 1;
                        rep.LogLikelihood = dLL;
                        // Percent Certainty is the share of the distance from the null
                        // log-likelihood to 0 that the model covers; e.g. null -1000 and fit -600
                        // give -100 × 400 / -1000 = 40.
                        rep.PctCert = -100.0 * (dLL - dNullLogLikelihood) / dNullLogLikelihood;
                        // AIC is -2LL + 2k with k = iNumParameters. The next criteria replace 2k
                        // with penalties based on the task count n: CAIC uses k(ln n + 1), BIC
                        // uses k ln n and ABIC uses k ln((n + 2) / 24).
                        rep.AIC = -2.0 * dLL + 2.0 * iNumParameters;
                        rep.CAIC = -2.0 * dLL + iNumParameters * (Math.Log(dTotalTasks) + 1.0);
                        rep.BIC = -2.0 * dLL + iNumParameters * Math.Log(dTotalTasks);
                        rep.ABIC = -2.0 * dLL + iNumParameters * Math.Log((dTotalTasks + 2.0) / 24.0);
                        // Likelihood-ratio chi-square against the null model, e.g. 2 × (-600 +
                        // 1000) = 800; RelChiSq divides it by the parameter count.
                        rep.ChiSq = 2.0 * (dLL - dNullLogLikelihood);
                        rep.RelChiSq = rep.ChiSq / iNumParameters;
                        lstAllReplications.Add(rep);

                        // Adjust the current number of steps (the runs that didn't converge)
                        if (!bCanceled)
                            step += Settings.MaxIterations - iter;
                    }

                    // Report the results from the best replication for the given number of groups
                    strProgress = "Solution for One Group";
                    if (numgroups > 1)
                        strProgress = string.Format("Solution for {0} Groups", numgroups);

                    // Replication is stored 0-based in the best-replication record, so 1 is added
                    // for display.
                    if (Settings.NumReplications > 1)
                        strProgress += string.Format(" (Best Replication: {0})", dicBestReplications[numgroups].Replication + 1);
                    reportgrid.Write(strProgress, StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed(1);

                    // Replaces the working variables with the stored best solution. From here they
                    // alias SolutionManager's arrays, which is why the next group count allocates
                    // new ones before writing.
                    solutionmgr.GetSolution(numgroups, ref aadCurrentSolutions, ref mtrxStandardErrors, ref adGroupMembership);

                    // Report group sizes
                    reportgrid.Write("Segment Sizes", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    for (int i = 0; i < numgroups; i++)
                    {
                        // Shares are fractions shown as percentages with one decimal, e.g. 0.3125
                        // becomes 31.3%.
                        string strValue = string.Format("{0:F1}%", 100.0 * adGroupMembership[i]);
                        reportgrid.Write(strValue, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    }
                    reportgrid.LineFeed(2);

                    // Report results
                    if (DataProvider.AnchorMethod == AnchorMethod.None)
                    {
                        // Without an anchor, each group's raw utilities are rescaled twice by
                        // ScoreRescaler; the second scale also uses the number of items per set.
                        double[][] aadRescaled = new double[numgroups][];
                        for (int g = 0; g < numgroups; g++)
                            aadRescaled[g] = ScoreRescaler.ToZeroCenteredIntervalScores(aadCurrentSolutions[g], true).ToArray();
                        DisplayResultsInGrid(reportgrid, "Zero-Centered Interval Scores", aadRescaled);

                        for (int g = 0; g < numgroups; g++)
                            aadRescaled[g] = ScoreRescaler.ToProbabilityScaledScores(aadCurrentSolutions[g], DataProvider.ItemsPerSet, true).ToArray();
                        DisplayResultsInGrid(reportgrid, "Rescaled Scores (0 to 100 scaling)", aadRescaled);
                    }
                    else
                    {
                        // With an anchor, AnchoredScoreRescaler is used for both rescaled tables
                        // instead.
                        double[][] aadRescaled = new double[numgroups][];
                        for (int g = 0; g < numgroups; g++)
                            aadRescaled[g] = AnchoredScoreRescaler.ToAnchoredIntervalScores(aadCurrentSolutions[g], true).ToArray();
                        DisplayResultsInGrid(reportgrid, "Zero-Anchored Interval Scores", aadRescaled);

                        for (int g = 0; g < numgroups; g++)
                            aadRescaled[g] = AnchoredScoreRescaler.ToProbabilityScaledScores(aadCurrentSolutions[g], DataProvider.ItemsPerSet, true).ToArray();
                        DisplayResultsInGrid(reportgrid, "Probability Scaled Scores", aadRescaled);
                    }

                    // Display the raw scores
                    DisplayResultsInGrid(reportgrid, "Raw Scores", aadCurrentSolutions);

                    // Standard errors refer to the raw utilities, not to either rescaled table.
                    if (Settings.ReportStandardErrors)
                        DisplayResultsInGrid(reportgrid, "Standard Errors (Raw Scores)", mtrxStandardErrors);

                    // Report data summary
                    reportgrid.Write("Data Summary", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    // Write column headings for summary grid
                    reportgrid.Write("Iteration", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write("Log-likelihood", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write("Gain", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    for (int i = 0; i < numgroups; i++)
                        reportgrid.Write(string.Format("Segment {0} Size", i + 1), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    // Write the null log-likelihood (iteration = 0)
                    reportgrid.Write(0, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    // Row 0 of the history is the null log-likelihood before any iteration; the
                    // loop below numbers real iterations from 1.
                    reportgrid.Write(dNullLogLikelihood, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    // Write the summary of the iterations for the best replication
                    for (int j = 0; j < dicBestReplications[numgroups].Iterations.Count; j++)
                    {
                        reportgrid.Write(j + 1, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(dicBestReplications[numgroups].Iterations[j].LogLikelihood, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(dicBestReplications[numgroups].Iterations[j].Gain, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        for (int i = 0; i < numgroups; i++)
                        {
                            // Same percentages as Segment Sizes, written without the % sign.
                            string strValue = string.Format("{0:F1}", 100.0 * dicBestReplications[numgroups].Iterations[j].Membership[i]);
                            reportgrid.Write(strValue, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        }
                        reportgrid.LineFeed(1);
                    }

                    // The ill-conditioned warning takes precedence. The non-convergence warning
                    // appears when the history holds as many entries as the iteration limit, that
                    // is, when every allowed iteration ran.
                    if (dicBestReplications[numgroups].IllConditioned)
                    {
                        reportgrid.Write("**Warning: The data are ill-conditioned.  A ridge adjustment was made.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }
                    else if (dicBestReplications[numgroups].Iterations.Count == Settings.MaxIterations)
                    {
                        reportgrid.Write("**Warning: The data did not converge.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }

                    // Report additional fit statistics
                    reportgrid.LineFeed(1);
                    // Statistics are recomputed from the best replication's log-likelihood with
                    // the same formulas used for each stored replication.
                    dLL = dicBestReplications[numgroups].LogLikelihood;
                    double chisq = 2.0 * (dLL - dNullLogLikelihood);
                    double relchisq = 2.0 * (dLL - dNullLogLikelihood) / iNumParameters;
                    double aic = -2.0 * dLL + 2.0 * iNumParameters;
                    double caic = -2.0 * dLL + iNumParameters * (Math.Log(dTotalTasks) + 1.0);
                    double bic = -2.0 * dLL + iNumParameters * Math.Log(dTotalTasks);
                    double abic = -2.0 * dLL + iNumParameters * Math.Log((dTotalTasks + 2.0) / 24.0);
                    double pctCert = -100.0 * (dLL - dNullLogLikelihood) / dNullLogLikelihood;

                    reportgrid.Write("Percent Certainty", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(pctCert, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Akaike Info Criterion", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(aic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Consistent Akaike Info Criterion", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(caic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Bayesian Information Criterion", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(bic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Adjusted Bayesian Info Criterion", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(abic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(chisq, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Relative Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(relchisq, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(2);

                    // Reported only for mixtures; with one group every posterior is exactly 1.
                    if (numgroups > 1)
                    {
                        reportgrid.Write(string.Format("The average maximum membership probability is {0:F5}.", probabilitymgr.GetAvgMaxProbability(numgroups)), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }

                    // Any weight other than 1 or any constraint adds the caution line.
                    if (bRespsAreWeighted || (Settings.Constraints != null && Settings.Constraints.Length > 0))
                    {
                        reportgrid.Write("Due to weights or constraints, significance tests and standard errors may not be accurate.", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }
                }

                if (!bCanceled)
                {
                    // Write settings and run information
                    reportgrid.AddTab("Summary");
                    // Date and time are those captured when estimation started.
                    reportgrid.Write(string.Format("Latent Class Estimation ({0} {1})", datetime.ToShortDateString(), datetime.ToShortTimeString()), StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                    reportgrid.LineFeed(2);

                    reportgrid.Write("Minimum number of groups", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(Settings.MinGroups, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Maximum number of groups", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(Settings.MaxGroups, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Number of replications", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(Settings.NumReplications, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Maximum number of iterations", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(Settings.MaxIterations, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    reportgrid.Write("Convergence limit for log-likelihood", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(Settings.ConvergenceLimit, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(1);

                    if (Settings.Constraints != null && Settings.Constraints.Length > 0)
                    {
                        reportgrid.Write("Using constraints", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }

                    if (bRespsAreWeighted)
                    {
                        reportgrid.Write("Respondents are weighted", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);

                        reportgrid.Write("Minimum respondent weight", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(dMinRespWeight, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);

                        reportgrid.Write("Maximum respondent weight", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write(dMaxRespWeight, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }

                    if (Settings.ReportStandardErrors)
                    {
                        reportgrid.Write("Standard errors reported", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }

                    if (Settings.TabulateSolutions)
                    {
                        reportgrid.Write("All pairs of solutions will be tabulated", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);
                    }

                    reportgrid.Write("Random number seed", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(Settings.RandomSeed, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(2);

                    // Display the null log likelihood
                    reportgrid.Write("Null log-likelihood", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.Write(dNullLogLikelihood, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                    reportgrid.LineFeed(2);

                    // Write summary of best replications
                    if (Settings.NumReplications > 1)
                    {
                        // The best and all-replication tables appear only with several
                        // replications, since with one they would repeat the per-group results.
                        reportgrid.Write("Summary of best replications", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                        reportgrid.LineFeed(1);

                        // Write column headings
                        reportgrid.Write("Groups", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Replication", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Log-likelihood", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Pct Cert", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("AIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("CAIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("BIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("ABIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Relative Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);

                        // Recomputes each group count's statistics from its best log-likelihood,
                        // because only the log-likelihood is kept in the best-replication record.
                        for (int numgroups = Settings.MinGroups; numgroups <= Settings.MaxGroups; numgroups++)
                        {
                            dLL = dicBestReplications[numgroups].LogLikelihood;
                            int iNumParameters = numgroups * DataProvider.VariableCount + numgroups - 1;

                            double chisq = 2.0 * (dLL - dNullLogLikelihood);
                            double relchisq = 2.0 * (dLL - dNullLogLikelihood) / iNumParameters;
                            double aic = -2.0 * dLL + 2.0 * iNumParameters;
                            double caic = -2.0 * dLL + iNumParameters * (Math.Log(dTotalTasks) + 1.0);
                            double bic = -2.0 * dLL + iNumParameters * Math.Log(dTotalTasks);
                            double abic = -2.0 * dLL + iNumParameters * Math.Log((dTotalTasks + 2.0) / 24.0);
                            double pctCert = -100.0 * (dLL - dNullLogLikelihood) / dNullLogLikelihood;

                            reportgrid.Write(numgroups, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(dicBestReplications[numgroups].Replication + 1, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(dLL, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(pctCert, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(aic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(caic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(bic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(abic, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(chisq, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(relchisq, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                        reportgrid.LineFeed(1);

                        // Write summary of all replications
                        reportgrid.Write("Summary of all replications", StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                        reportgrid.LineFeed(1);

                        // Write column headings
                        reportgrid.Write("Groups", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Replication", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Log-likelihood", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Pct Cert", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("AIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("CAIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("BIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("ABIC", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.Write("Relative Chi-Square", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(1);

                        // Rows follow run order: group counts ascending, with replications within
                        // each.
                        for (int r = 0, count = lstAllReplications.Count; r < count; r++)
                        {
                            reportgrid.Write(lstAllReplications[r].NumGroups, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].Replication, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].LogLikelihood, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].PctCert, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].AIC, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].CAIC, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].BIC, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].ABIC, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].ChiSq, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(lstAllReplications[r].RelChiSq, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }
                        reportgrid.LineFeed(1);
                    }

                    // Both read the best posteriors saved for every group count, so they run only
                    // after all group counts have finished.
                    TabulateGroupsInGrid(reportgrid, Settings.MinGroups, Settings.MaxGroups);
                    AddGroupMembershipTab(reportgrid, Settings.MinGroups, Settings.MaxGroups);
                }
            }
            catch (OperationCanceledException)
            {
                // The finally block still closes the grid, so a canceled run keeps whatever was
                // written before the cancel.
                result = LClassResult.Canceled;
            }
            catch (Exception)
            {
                // Rethrows unchanged, keeping the stack trace; the finally block still closes the
                // grid and hides progress.
                throw;
            }
            finally
            {
                // Finish writing to the grid and hide the progress meter
                reportgrid.FinishedWriting();
                progress.HideProgress();
            }
            return result;
        }

        /// <summary>
        /// Scans every respondent once to gather the weight range and sum, the unweighted task
        /// count and the null log-likelihood, and allocates the square information matrix. Throws
        /// when there are no tasks or the weights sum to zero, since later code divides by both.
        /// </summary>
        private void Initialize()
        {
            mtrxCovariances = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount);
            // Starts at the int extremes so the first respondent's weight sets both bounds.
            dMinRespWeight = int.MaxValue;
            dMaxRespWeight = int.MinValue;
            dSumRespWeights = 0;
            dTotalTasks = 0;
            dNullLogLikelihood = 0;

            BuildRespondent respondent = null;
            for (int i = 0; i < DataProvider.RespondentCount; i++)
            {
                respondent = DataProvider.GetRespondent(i);
                dMaxRespWeight = Math.Max(respondent.Weight, dMaxRespWeight);
                dMinRespWeight = Math.Min(respondent.Weight, dMinRespWeight);
                dSumRespWeights += respondent.Weight;
                dTotalTasks += respondent.Tasks.Length;

                // Unweighted: every task adds -ln of its row count whatever the respondent's
                // weight.
                for (int j = 0; j < respondent.Tasks.Length; j++)
                    dNullLogLikelihood -= Math.Log(ArrayExtensions.RowCount<double>(respondent.Tasks[j].X));
            }

            if (dTotalTasks == 0)
                throw new Exception("There are no tasks.");
            if (dSumRespWeights == 0)
                throw new Exception("Respondent weights sum to zero.");
        }

        /// <summary>
        /// Expectation step. For each respondent, the likelihood of all their choices under each
        /// group's utilities is multiplied by that group's current share and normalized over groups
        /// into a posterior. The posteriors are stored per respondent, and the new shares are the
        /// weight-averaged posteriors, written back into adGroupMembership.
        /// </summary>
        private void ComputeProbabilities(int iNumGroups, double[][] aadCurrentSolutions, ref double[] adGroupMembership)
        {
            oComputeProbabilitiesHelpers.adPVec = new double[iNumGroups];
            oComputeProbabilitiesHelpers.adNewGroupMembership = new double[iNumGroups];
            oComputeProbabilitiesHelpers.adRespProbabilities = new double[iNumGroups];
            ArrayExtensions.Initialize<double>(oComputeProbabilitiesHelpers.adNewGroupMembership, 0);
            double dSum = 0;

            BuildRespondent respondent = null;
            for (int i = 0; i < DataProvider.RespondentCount; i++)
            {
                respondent = DataProvider.GetRespondent(i);
                // Reset to 1 for each respondent because likelihoods are built as products across
                // tasks.
                ArrayExtensions.Initialize<double>(oComputeProbabilitiesHelpers.adRespProbabilities, 1);
                for (int j = 0; j < respondent.Tasks.Length; j++)
                {
                    // One score and probability per row of this task's X; each row times the
                    // group's utilities gives the linear score.
                    int iTasks = ArrayExtensions.RowCount<double>(respondent.Tasks[j].X);
                    oComputeProbabilitiesHelpers.adYHat = new double[iTasks];

                    for (int g = 0; g < iNumGroups; g++)
                    {
                        ArrayExtensions.Initialize<double>(oComputeProbabilitiesHelpers.adYHat, 0);
                        for (int t = 0; t < iTasks; t++) // tasks
                        {
                            for (int a = 0; a < DataProvider.VariableCount; a++) // alternatives
                                oComputeProbabilitiesHelpers.adYHat[t] += respondent.Tasks[j].X[t][a] * aadCurrentSolutions[g][a]; // x * beta
                            // Bounded so the exponentials neither overflow nor vanish.
                            oComputeProbabilitiesHelpers.adYHat[t] = BoundedExp(oComputeProbabilitiesHelpers.adYHat[t]);
                        }
                        // Dividing each exponentiated score by this sum gives the logit
                        // probability of its row.
                        dSum = oComputeProbabilitiesHelpers.adYHat.Sum();
                        // Y entries act as exponents, so a row with Y of 0 contributes a factor of
                        // 1 and a row with Y of 1 contributes its probability.
                        for (int t = 0; t < iTasks; t++) // tasks
                            oComputeProbabilitiesHelpers.adRespProbabilities[g] *= Math.Pow(oComputeProbabilitiesHelpers.adYHat[t] / dSum, respondent.Tasks[j].Y[t]);
                    }
                }

                // double.Epsilon keeps the sum positive when every product underflows to 0; every
                // group then gets Epsilon and the posterior comes out equal, 1/groups each.
                for (int j = 0; j < iNumGroups; j++)
                    oComputeProbabilitiesHelpers.adPVec[j] = oComputeProbabilitiesHelpers.adRespProbabilities[j] * adGroupMembership[j] + double.Epsilon;

                // Normalizing makes the respondent's posteriors sum to 1 across groups.
                dSum = oComputeProbabilitiesHelpers.adPVec.Sum();
                for (int j = 0; j < iNumGroups; j++)
                    oComputeProbabilitiesHelpers.adPVec[j] /= dSum;

                // We need to know the probabilities for each respondent belonging in each group
                probabilitymgr.SetProbabilities(i, iNumGroups, oComputeProbabilitiesHelpers.adPVec); 

                // We need to know the expected number of respondents in each group
                for (int j = 0; j < iNumGroups; j++)
                    oComputeProbabilitiesHelpers.adNewGroupMembership[j] += oComputeProbabilitiesHelpers.adPVec[j] * respondent.Weight;
            }

            // We need to know the percentage of respondents in each group
            for (int j = 0; j < iNumGroups; j++)
                adGroupMembership[j] = oComputeProbabilitiesHelpers.adNewGroupMembership[j] / dSumRespWeights;
        }

        /// <summary>
        /// Maximization step for one group: the log-likelihood of all choices under adSolution,
        /// with each respondent weighted by weight × posterior for iGroup. With bUpdateGradient it
        /// also builds the gradient and information matrix, inverts the matrix into mtrxCovariances
        /// (with a ridge if needed) and returns the Newton direction in adGradCov. Without it, only
        /// the log-likelihood is computed and adGradCov is left as it was.
        /// </summary>
        private double Evaluate(int iNumGroups, int iGroup, bool bUpdateGradient, double[] adSolution, ref double[] adGradCov, ref bool bIllConditioned)
        {
            oEvaluateHelpers.adGradient = new double[DataProvider.VariableCount];
            oEvaluateHelpers.adXBar = new double[DataProvider.VariableCount];
            oEvaluateHelpers.adRespProbabilities = new double[iNumGroups];

            // Only the updating call zeroes the accumulators; oEvaluateHelpers.adGradient is the
            // scratch gradient, separate from the caller's adGradCov.
            if (bUpdateGradient)
            {
                ArrayExtensions.Initialize<double>(mtrxCovariances, 0);
                ArrayExtensions.Initialize<double>(adGradCov, 0);
                ArrayExtensions.Initialize<double>(oEvaluateHelpers.adGradient, 0);
            }

            double dLL = 0;
            // This local shadows the field: it sums respondent weight once per task, while
            // this.dTotalTasks counts tasks.
            double dTotalTasks = 0;

            BuildRespondent respondent = null;
            for (int i = 0; i < DataProvider.RespondentCount; i++)
            {
                respondent = DataProvider.GetRespondent(i);
                oEvaluateHelpers.adRespProbabilities = probabilitymgr.GetProbabilities(i, iNumGroups);
                // Posterior from the latest ComputeProbabilities call; it scales every task of
                // this respondent, so the group's fit follows the respondents likely to belong to
                // it.
                double dRespProb = oEvaluateHelpers.adRespProbabilities[iGroup];
                for (int j = 0; j < respondent.Tasks.Length; j++)
                {
                    dTotalTasks += respondent.Weight;

                    int iTasks = ArrayExtensions.RowCount<double>(respondent.Tasks[j].X);
                    oEvaluateHelpers.adYHat = new double[iTasks];
                    ArrayExtensions.Initialize<double>(oEvaluateHelpers.adYHat, 0);
                    double dSum = 0;
                    for (int t = 0; t < iTasks; t++)
                    {
                        for (int a = 0; a < DataProvider.VariableCount; a++) // alternatives
                            oEvaluateHelpers.adYHat[t] += respondent.Tasks[j].X[t][a] * adSolution[a]; // x * beta
                        oEvaluateHelpers.adYHat[t] = BoundedExp(oEvaluateHelpers.adYHat[t]);
                        dSum += oEvaluateHelpers.adYHat[t];
                    }

                    // Turns the exponentiated scores into logit probabilities that sum to 1 over
                    // the task's rows.
                    for (int t = 0; t < iTasks; t++)
                        oEvaluateHelpers.adYHat[t] /= dSum;

                    // Same multiplier for the log-likelihood, gradient and information
                    // contributions of this task.
                    double factor = dRespProb * respondent.Weight;

                    // The Math.Max floor keeps Log finite, since a probability of 0 would give
                    // negative infinity.
                    for (int a = 0; a < iTasks; a++) // alternatives
                        dLL += factor * respondent.Tasks[j].Y[a] * Math.Log(Math.Max(oEvaluateHelpers.adYHat[a], ARBITRARY10));

                    if (bUpdateGradient)
                    {
                        // xbar is the probability-weighted mean row of X for this task, the
                        // expected attribute vector under the current utilities.
                        ArrayExtensions.Initialize<double>(oEvaluateHelpers.adXBar, 0);
                        for (int a = 0; a < iTasks; a++) // alternatives
                        {
                            double val = Math.Max(oEvaluateHelpers.adYHat[a], ARBITRARY10);
                            for (int t = 0; t < DataProvider.VariableCount; t++)
                                oEvaluateHelpers.adXBar[t] += respondent.Tasks[j].X[a][t] * val;
                        }

                        // Logit gradient contribution: each row's deviation from xbar, scaled by
                        // its Y entry and the factor.
                        for (int a = 0; a < iTasks; a++) // alternatives
                            for (int t = 0; t < DataProvider.VariableCount; t++)
                                oEvaluateHelpers.adGradient[t] += factor * (respondent.Tasks[j].X[a][t] - oEvaluateHelpers.adXBar[t]) * respondent.Tasks[j].Y[a];

                        // Information matrix built from probability-weighted outer products of
                        // deviations from xbar; only the upper triangle (l ≥ k) is accumulated and
                        // mirrored afterwards.
                        for (int a = 0; a < iTasks; a++) // alternative
                        {
                            double val = oEvaluateHelpers.adYHat[a] * factor;
                            for (int k = 0; k < DataProvider.VariableCount; k++) // alternatives 
                            {
                                double dTemp = respondent.Tasks[j].X[a][k] - oEvaluateHelpers.adXBar[k];
                                for (int l = k; l < DataProvider.VariableCount; l++) // alternatives
                                    mtrxCovariances[k][l] += val * dTemp * (respondent.Tasks[j].X[a][l] - oEvaluateHelpers.adXBar[l]);
                            }
                        }
                    }
                }
            }

            // Normalize log-likelihood and weight based on number of alternatives available (not all tasks have same # of alternatives)
            double dWeight = dTotalTasks / this.dTotalTasks;
            // dWeight is the average weight per task; e.g. 50 tasks from respondents of weight 2
            // give 100 / 50 = 2 and halve the log-likelihood, while all weights of 1 change
            // nothing. Posteriors are not part of dWeight.
            dLL /= dWeight;

            if (bUpdateGradient)
            {
                // Fill in remainder of covariance matrix
                for (int i = 0; i < DataProvider.VariableCount; i++)
                    for (int j = i; j < DataProvider.VariableCount; j++)
                        if (i != j)
                            mtrxCovariances[j][i] = mtrxCovariances[i][j];

                // Gradient and information receive the same weight normalization as the
                // log-likelihood.
                for (int i = 0; i < DataProvider.VariableCount; i++) // alternatives
                {
                    oEvaluateHelpers.adGradient[i] /= dWeight;
                    for (int j = 0; j < DataProvider.VariableCount; j++) // alternatives
                        mtrxCovariances[i][j] /= dWeight;
                }

                // Ridge loop. A determinant below 1e-10 flags the matrix ill-conditioned and
                // retries, and each flagged pass adds 1e-5 to the diagonal, so after k retries the
                // diagonal has grown by k × 1e-5. A flag already set on entry makes the very first
                // pass add the ridge.
                int maxiter = 10000;
                int iter;
                for (iter = 0; iter < maxiter; iter++)
                {
                    if (bIllConditioned)
                        for (int i = 0; i < DataProvider.VariableCount; i++)
                            mtrxCovariances[i][i] += ARBITRARY5;
                    if (MatrixMath.Determinant(mtrxCovariances) < ARBITRARY10)
                    {
                        bIllConditioned = true;
                        continue;
                    }

                    // From here mtrxCovariances holds the inverse, which the caller reads for
                    // standard errors.
                    mtrxCovariances = MatrixMath.Inverse(mtrxCovariances);
                    break;
                }

                // Newton direction = inverse information × gradient, written into the caller's
                // array.
                for (int i = 0; i < DataProvider.VariableCount; i++)
                {
                    adGradCov[i] = 0;
                    for (int j = 0; j < DataProvider.VariableCount; j++)
                        adGradCov[i] += mtrxCovariances[i][j] * oEvaluateHelpers.adGradient[j];
                }
            }
            return dLL;
        }

        /// <summary>
        /// Mixture log-likelihood. Each respondent's likelihood is the share-weighted sum over
        /// groups of the product of their choice probabilities, and the weighted logs are scaled by
        /// RespondentCount / sum of weights. E.g. 100 respondents with weights summing to 200 halve
        /// the total, while all weights of 1 leave it unchanged.
        /// </summary>
        private double ComputeLogLikelihood(int numgroups, double[][] aadCurrentSolutions, double[] adGroupMembership)
        {
            oComputeLogLikelihoodHelpers.adLike = new double[numgroups];
            double dLL = 0;
            double dSum = 0;

            BuildRespondent respondent = null;
            for (int i = 0; i < DataProvider.RespondentCount; i++)
            {
                respondent = DataProvider.GetRespondent(i);
                // Reset to 1 per respondent because each group's likelihood is a product over
                // tasks.
                ArrayExtensions.Initialize<double>(oComputeLogLikelihoodHelpers.adLike, 1);
                for (int j = 0; j < respondent.Tasks.Length; j++)
                {
                    int iTasks = ArrayExtensions.RowCount<double>(respondent.Tasks[j].X);
                    oComputeLogLikelihoodHelpers.adYHat = new double[iTasks];

                    for (int g = 0; g < numgroups; g++)
                    {
                        ArrayExtensions.Initialize<double>(oComputeLogLikelihoodHelpers.adYHat, 0);
                        dSum = 0;
                        for (int t = 0; t < iTasks; t++) // tasks
                        {
                            for (int a = 0; a < DataProvider.VariableCount; a++) // alternatives
                                oComputeLogLikelihoodHelpers.adYHat[t] += respondent.Tasks[j].X[t][a] * aadCurrentSolutions[g][a]; // x * beta
                            oComputeLogLikelihoodHelpers.adYHat[t] = BoundedExp(oComputeLogLikelihoodHelpers.adYHat[t]);
                            dSum += oComputeLogLikelihoodHelpers.adYHat[t];
                        }

                        for (int t = 0; t < iTasks; t++)
                            oComputeLogLikelihoodHelpers.adLike[g] *= Math.Pow(oComputeLogLikelihoodHelpers.adYHat[t] / dSum, respondent.Tasks[j].Y[t]);
                    }
                }

                // Mixes the group likelihoods by the current shares before taking the log.
                dSum = 0;
                for (int j = 0; j < numgroups; j++)
                    dSum += oComputeLogLikelihoodHelpers.adLike[j] * adGroupMembership[j];
                // Weighted by the respondent's weight; the scaling below undoes the overall size
                // of the weights.
                dLL += respondent.Weight * Math.Log(dSum);
            }

            // Normalize log-likelihood
            dLL *= DataProvider.RespondentCount / dSumRespWeights;

            return dLL;
        }

        /// <summary>
        /// Writes a titled table with one row per column of aadResults, labeled from ItemLabels
        /// plus "Anchor" when anchoring, and one value per group in each row.
        /// </summary>
        private void DisplayResultsInGrid(IReportGrid reportgrid, string strTitle, double[][] aadResults)
        {
            // Prepare to output the results
            reportgrid.Write(strTitle, StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.None);
            reportgrid.LineFeed(1);

            // Prepare to write out the alternative labels
            List<string> lstAltLabels = DataProvider.ItemLabels.ToList();
            // The extra label lets an anchored result carry its additional column under its own
            // name.
            if (DataProvider.AnchorMethod != AnchorMethod.None)
                lstAltLabels.Add("Anchor");

            // Cycle through the variables (i.e. alternatives)
            int iGroups = ArrayExtensions.RowCount<double>(aadResults);
            for (int var = 0; var < ArrayExtensions.ColumnCount<double>(aadResults); var++)
            {
                reportgrid.Write(lstAltLabels[var], StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);

                // Cycle through the groups
                for (int group = 0; group < iGroups; group++)
                    reportgrid.Write(aadResults[group][var], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);

                reportgrid.LineFeed(1);
            }

            // Write the anchor if not anchoring
            if (ArrayExtensions.ColumnCount<double>(aadResults) == lstAltLabels.Count - 1)
            {
                // Reached when the results have exactly one column fewer than the labels; the last
                // label then gets a row of zeros in every group.
                reportgrid.Write(lstAltLabels.Last(), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                for (int group = 0; group < iGroups; group++)
                    reportgrid.Write(0.0, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                reportgrid.LineFeed(1);
            }
            reportgrid.LineFeed(1);
        }

        /// <summary>
        /// Cross-tabulates, weighted by respondent weight, each respondent's most likely group
        /// under two solutions. Consecutive group counts are always compared, and every pair is
        /// compared when TabulateSolutions is set. E.g. with 2 to 4 groups the default gives 2 vs 3
        /// and 3 vs 4, and the setting adds 2 vs 4.
        /// </summary>
        private void TabulateGroupsInGrid(IReportGrid reportgrid, int iMinGroups, int iMaxGroups)
        {
            // Tabulate solutions against each other
            double[][] aadTabulated = null;

            BuildRespondent respondent = null;
            // groupslo stops below iMaxGroups because the largest count has nothing larger to
            // compare with.
            for (int groupslo = iMinGroups; groupslo < iMaxGroups; groupslo++) // number of groups we're analyzing
                for (int groupshi = groupslo + 1; groupshi <= iMaxGroups; groupshi++) // number of groups we're comparing to
                    if (Settings.TabulateSolutions || groupshi == groupslo + 1)
                    {
                        // Count the number of cases that falls into each group
                        aadTabulated = ArrayExtensions.AllocateMatrix<double>(groupslo + 1, groupshi + 1);
                        // The extra row and column hold totals: row groupslo collects column
                        // totals and column groupshi collects row totals.
                        ArrayExtensions.Initialize<double>(aadTabulated, 0);
                        double dTotalWeight = 0;
                        for (int i = 0; i < DataProvider.RespondentCount; i++)
                        {
                            respondent = DataProvider.GetRespondent(i);
                            double dWeight = respondent.Weight;
                            // Entries are 0-based group indexes stored at position count minus
                            // iMinGroups.
                            int[] aiGroupMembership = GetGroupMembership(i, iMinGroups, iMaxGroups);
                            int iCoordinateLo = aiGroupMembership[groupslo - iMinGroups];
                            int iCoordinateHi = aiGroupMembership[groupshi - iMinGroups];
                            // E.g. weight 1.5 in group index 1 of 2 and index 2 of 3 adds 1.5 to
                            // cell [1][2], to [1][3] as a row total and to [2][2] as a column
                            // total.
                            aadTabulated[iCoordinateLo][iCoordinateHi] += dWeight;
                            aadTabulated[iCoordinateLo][groupshi] += dWeight;
                            aadTabulated[groupslo][iCoordinateHi] += dWeight;
                            dTotalWeight += dWeight;
                        }

                        // Report the results
                        string strProgress = string.Format("Tabulation of {0} group vs. {1} group solutions", groupslo, groupshi);
                        reportgrid.Write(strProgress, StringAlignment.Near, FontStyle.Bold, ReportGridCellStyles.BottomBorder);
                        reportgrid.LineFeed(1);

                        // Write out headings
                        reportgrid.Write();
                        for (int i = 1; i <= groupshi; i++) // group number
                            reportgrid.Write(i, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                        reportgrid.Write("Total", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.BottomBorder);
                        reportgrid.LineFeed(1);

                        for (int i = 0; i < groupslo; i++)
                        {
                            reportgrid.Write(i + 1, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            for (int j = 0; j < groupshi; j++)
                                reportgrid.Write(Convert.ToInt32(aadTabulated[i][j]), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.Write(Convert.ToInt32(aadTabulated[i][groupshi]), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                            reportgrid.LineFeed(1);
                        }

                        reportgrid.Write("Total", StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        for (int j = 0; j < groupshi; j++)
                            reportgrid.Write(Convert.ToInt32(aadTabulated[groupslo][j]), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        // The grand total comes from dTotalWeight; the matrix's corner cell is
                        // never filled.
                        reportgrid.Write(Convert.ToInt32(dTotalWeight), StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                        reportgrid.LineFeed(2);
                    }
        }

        /// <summary>
        /// Adds a tab with one row per respondent: the ID, the 1-based most likely group under each
        /// group count, then the saved best posteriors for every group of every count. Header cells
        /// follow the same order, so 2 to 3 groups give 2 membership columns and 2 + 3 = 5
        /// probability columns.
        /// </summary>
        private void AddGroupMembershipTab(IReportGrid reportgrid, int iMinGroups, int iMaxGroups)
        {
            reportgrid.AddTab("Segment Membership");
            // Write the headings
            reportgrid.Write("Respondent", StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
            for (int g = iMinGroups; g <= iMaxGroups; g++)
                reportgrid.Write(string.Format("{0} Group Membership", g), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
            int iVarCount = 0;
            for (int g = iMinGroups; g <= iMaxGroups; g++)
                for (int h = 1; h <= g; h++)
                {
                    reportgrid.Write(string.Format("Prob_Membership Group {0}/{1}", h, g), StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                    iVarCount++;
                }
            reportgrid.LineFeed(1);

            double[] adProbabilities = null;
            BuildRespondent respondent = null;
            for (int i = 0; i < DataProvider.RespondentCount; i++)
            {
                respondent = DataProvider.GetRespondent(i);

                int[] aiGroupMembership = GetGroupMembership(i, iMinGroups, iMaxGroups);

                reportgrid.Write(respondent.ID, StringAlignment.Near, FontStyle.Regular, ReportGridCellStyles.None);
                for (int g = iMinGroups; g <= iMaxGroups; g++)
                    reportgrid.Write(aiGroupMembership[g - iMinGroups] + 1, StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);

                for (int g = iMinGroups; g <= iMaxGroups; g++)
                {
                    // Best-set posteriors, which belong to the same replication as the solution
                    // reported for that group count.
                    adProbabilities = probabilitymgr.GetBestProbabilities(i, g);
                    for (int h = 0; h < g; h++)
                        reportgrid.Write(adProbabilities[h], StringAlignment.Far, FontStyle.Regular, ReportGridCellStyles.None);
                }
                reportgrid.LineFeed(1);
            }
        }

        /// <summary>
        /// Clamps the exponent to [-10, 10], so results stay between about 4.54e-5 and 22026 and
        /// softmax sums stay positive and finite.
        /// </summary>
        private double BoundedExp(double dVal)
        {
            return Math.Exp(Math.Min(Math.Max(dVal, -10), 10));
		}

        /// <summary>
        /// Returns, for each group count from iMinGroups to iMaxGroups, the 0-based index of the
        /// group with the highest best posterior. The strict &gt; keeps ties on the lower index,
        /// e.g. [0.4, 0.4, 0.2] gives 0.
        /// </summary>
        private int[] GetGroupMembership(int idx, int iMinGroups, int iMaxGroups)
        {
            int[] aiGroupMembership = new int[iMaxGroups - iMinGroups + 1];

            double[] adProbabilities = null;
            for (int g = iMinGroups; g <= iMaxGroups; g++)
            {
                adProbabilities = probabilitymgr.GetBestProbabilities(idx, g);

                int iMaxIdx = 0;
                double dMax = adProbabilities[0];
                for (int h = 0; h < g; h++)
                    if (adProbabilities[h] > dMax)
                    {
                        iMaxIdx = h;
                        dMax = adProbabilities[h];
                    }
                aiGroupMembership[g - iMinGroups] = iMaxIdx;
            }

            return aiGroupMembership;
        }

        /// <summary>
        /// Copies adUtilities into adConstrainedUtilities, then sweeps the constraint pairs,
        /// adjusting adUtilities in place, until a sweep changes nothing. It throws if 10000 sweeps
        /// pass without that. Both calls in this class pass the same array as both arguments, so
        /// the adjustments reach the output.
        /// </summary>
        private void Constrain(double[] adUtilities, ref double[] adConstrainedUtilities)
        {
            adUtilities.CopyTo(adConstrainedUtilities, 0);
            if (Settings.Constraints == null || Settings.Constraints.Length == 0)
                return;

            double eps = 0.0001;
            int count = 0;
            for (count = 0; count < 10000; count++)
            {
                bool changed = false;

                for (int j = 0; j < Settings.Constraints.Length; j++)
                {
                    // Each constraint is [left, right]. A right of int.MaxValue requires left to
                    // be non-negative, int.MinValue requires it to be non-positive, and any other
                    // right requires left ≥ right.
                    int left = Settings.Constraints[j][0];
                    int right = Settings.Constraints[j][1];

                    if (right == int.MaxValue)
                    {
                        if (adUtilities[left] < 0)
                        {
                            // Set to +0.0001 rather than 0, so the value moves strictly into
                            // range; the negative case below mirrors this.
                            adUtilities[left] = eps;
                            changed = true;
                        }
                    }
                    else if (right == int.MinValue)
                    {
                        if (adUtilities[left] > 0)
                        {
                            adUtilities[left] = -1 * eps;
                            changed = true;
                        }
                    }
                    else if (adUtilities[left] < adUtilities[right])
                    {
                        changed = true;
                        // Both values move to their mean ± eps, e.g. 0.2 and 0.5 become 0.3501 and
                        // 0.3499. Fixing one pair can break another, hence the repeated sweeps.
                        double avg = (adUtilities[left] + adUtilities[right]) / 2;
                        adUtilities[left] = avg + eps;
                        adUtilities[right] = avg - eps;
                    }
                }

                if (!changed)
                    break;
            }

            // count reaches 10000 only when every sweep made at least one change.
            if (count == 10000)
            {
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
            }
        }

        #region ILClassResults Members

        int ILClassResults.VariableCount
        {
            get { return DataProvider.VariableCount; }
        }

        int ILClassResults.MinGroups
        {
            get { return Settings.MinGroups; }
        }

        int ILClassResults.MaxGroups
        {
            get { return Settings.MaxGroups; }
        }

        /// <summary>
        /// Returns the stored arrays themselves, not copies.
        /// </summary>
        void ILClassResults.GetSolution(int numgroups, ref double[][] aadUtilities, ref double[][] aadStdErrors, ref double[] adMembership)
        {
            solutionmgr.GetSolution(numgroups, ref aadUtilities, ref aadStdErrors, ref adMembership);
        }

        int ILClassResults.RespondentCount
        {
            get { return DataProvider.RespondentCount; }
        }

        /// <summary>
        /// Blends the group utilities into one vector per respondent, weighting each group by the
        /// respondent's saved best posterior; e.g. posteriors 0.75 and 0.25 with utilities 2 and -2
        /// for an item give 1.0.
        /// </summary>
        void ILClassResults.GetRespondent(int idx, int numgroups, ref string strID, ref double dWeight, ref double[] adUtilities)
        {
            BuildRespondent respondent = DataProvider.GetRespondent(idx);
            strID = respondent.ID.Copy();  // Use copies so the materializing of respondent parameters attribute can be garbage collected
            dWeight = respondent.Weight;

            double[] adProbability = probabilitymgr.GetBestProbabilities(idx, numgroups);
            double[][] aadUtilities = null;
            double[][] aadStdErrors = null;
            double[] adMembership = null;
            solutionmgr.GetSolution(numgroups, ref aadUtilities, ref aadStdErrors, ref adMembership);

            // A fresh zeroed array accumulates the weighted sums.
            adUtilities = new double[DataProvider.VariableCount];
            for (int item = 0; item < DataProvider.VariableCount; item++)
                for (int group = 0; group < numgroups; group++)
                    adUtilities[item] += aadUtilities[group][item] * adProbability[group];
        }
        #endregion
    }
}
