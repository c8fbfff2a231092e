/*
 * Fits a multinomial logit model by damped Newton iterations over the respondents and tasks
 * supplied by an ILogitDataProvider. Logit.Estimate creates a LogitImpl, runs its Estimate and, on
 * success, fetches the utilities and report through GetPostEstimationData. Inside Estimate,
 * Initialize sums weights, responses and the null log-likelihood. Each iteration then calls
 * ComputeGradient for a Newton step, Constrain to enforce the constraint pairs, and
 * ComputeLogLikelihood to accept or shrink the step. The matrix that the last gradient call leaves
 * in aadCovariances is read by GetStdErrors and GetPostEstimationData, so those run after the
 * loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BRASATEC.MBC.Build;

namespace BRASATEC.MBC.Logit
{
    public static class Logit
	{

        /// <summary>
        /// Returns false only when the user cancels; other exceptions from LogitImpl.Estimate
        /// propagate. The D-efficiency and warning text are computed but go into discarded locals.
        /// </summary>
        public static bool Estimate(ILogitDataProvider provider, ILogitProgress progress, ref double[] adUtilities, ref string strReport)
        {
            var logitImpl = new LogitImpl();
            if (!logitImpl.Estimate(provider, progress))
            {
                return false;
            }

            var dummy1 = 0.0;
            var dummy2 = string.Empty;
            logitImpl.GetPostEstimationData(ref adUtilities, ref dummy1, ref strReport, ref dummy2);
            return true;
        }
    }



    /// <summary>
    /// Holds the state of one estimation run; GetPostEstimationData reads arrays that Initialize
    /// allocates, so Estimate must run first.
    /// </summary>
    internal class LogitImpl
    {
        private StringBuilder strbReport = new StringBuilder();
        private StringBuilder strbWarnings = new StringBuilder();
        /// <summary>
        /// Maps each design column to the index of the first column of its attribute group;
        /// Constrain fills it on first use.
        /// </summary>
        private List<int> lstFirstColumnInGroup = new List<int>();
        private double[] adFinalUtilities;        // The final solution for utilities.
        /// <summary>
        /// During each ComputeGradient call this first accumulates the information matrix and is
        /// then replaced by its inverse.
        /// </summary>
        private double[,] aadCovariances;          // The covariance structure of the utilities.
        /// <summary>
        /// Each task adds exactly 1, whatever the respondent weight, so this is the task count.
        /// </summary>
        private double dSumTaskWeights;            // The sum of task weights (used for RLH).
        private double dSumRespWeights;            // This is the sum of respondent weights if respondent weights are in use, and the
        //  number of respondents if they are not in use.   
        private double dAvgRespWeight;             // dSumRespWeights / numRespondents.  I.e., the average respondent weight.
        private double dSumResponses;              // The sum of task.Y arrays.  Used for AIC.
        private double dNullLogLikelihood;         // The sum of log(1/numAlternatives).  Used for Chi-Square and Percent Certainty.
        private ILogitDataProvider IData { get; set; }
        #region Estimation



        /// <summary>
        /// Estimate the utilities.  The return value is false if the user canceled the estimation.
        /// </summary>
        public bool Estimate(ILogitDataProvider data, ILogitProgress progress)
        {
            // Only a cancellation sets this to false; the finally block passes it to progress with
            // the report built so far.
            bool bSucceeded = true;

            try
            {
                progress.ShowProgress();
                progress.AddMessage("Initializing...", 0);

                strbReport.Append(data.BuildReport);
                IData = data;

                Initialize();

                var adBetas = new double[IData.NumVariables];
                Constrain(ref adBetas);
                var adNextBeta = new double[IData.NumVariables];                   // The next beta.
                double[] adGradient = new double[IData.NumVariables];  // Gradient.
                // Constrain leaves all-zero utilities unchanged, and at zero utilities a task with
                // a single Y of 1 scores -ln(alternatives), so the null log-likelihood is the
                // starting value for both comparisons.
                double dLastLogLik = dNullLogLikelihood;   // The log-likelihood of the last iteration.
                double dBestLogLik = dNullLogLikelihood;   // The log-likelihood of the current iteration.
                // Damping only ever falls during a run; an accepted step keeps the current value
                // for later iterations.
                double dStepDamping = IData.StepValue;          // Step value applied to the gradient for the next iteration.
                DateTime dtmStart = DateTime.Now;

                int iter = 0;
                for (iter = 0; iter < IData.MaxIterations; iter++)
                {
                    bool bIllConditioned = false;
                    // ComputeGradient returns the Newton step, the inverse information matrix
                    // times the score, and refreshes aadCovariances as a side effect.
                    adGradient = ComputeGradient(adBetas, ref bIllConditioned);
                    for (int i = 0; i < IData.NumVariables; i++)
                    {
                        adNextBeta[i] = adBetas[i] + dStepDamping * adGradient[i];
                    }
                    Constrain(ref adNextBeta);
                    double dThisLogLik = ComputeLogLikelihood(adNextBeta);

                    // Ties count as improvement, so an unchanged solution is accepted and left to
                    // the convergence test.
                    if (dThisLogLik >= dBestLogLik)
                    {
                        dBestLogLik = dThisLogLik;
                        adNextBeta.CopyTo(adBetas, 0);
                    }
                    else
                    {
                        // A worse fit retries the same iteration number with damping lowered by
                        // 0.1, since iter-- cancels the loop's increment; once damping is no
                        // longer above 0.1 the search stops and keeps the current betas.
                        if (dStepDamping > 0.1)
                        {
                            dStepDamping -= 0.1;
                            iter--;
                            continue;
                        }
                        else
                            break;
                    }

                    // Root likelihood, the geometric mean of the per-task likelihoods; e.g. a
                    // log-likelihood of -693.15 over 1000 tasks gives exp(-0.69315) = 0.5.
                    double dRLH = Math.Exp(dBestLogLik / dSumTaskWeights);

                    if (double.IsPositiveInfinity(dRLH) || double.IsNegativeInfinity(dRLH))
                        dRLH = double.MaxValue;

                    progress.AddMessage(string.Format("Iteration {0}  Log-likelihood = {1}", iter + 1, dBestLogLik), (double)iter / (double)IData.MaxIterations);

                    strbReport.AppendLine("Iteration {0,4}  Log-likelihood = {1:F5}  Chi Sq = {2:F5}  RLH = {3:F5}", iter + 1, dBestLogLik, 2.0 * (dBestLogLik - dNullLogLikelihood), dRLH);

                    // Convergence is judged on the gain over the previous accepted iteration, not
                    // on the log-likelihood itself.
                    if (dBestLogLik - dLastLogLik < IData.ConvergenceLimit)
                    {
                        TimeSpan t = DateTime.Now - dtmStart;
                        if (t.TotalHours > 1)
                            strbReport.AppendLine("*Converged after {0} hours, {1} minutes.", t.Hours, t.Minutes);
                        else if (t.TotalMinutes > 1)
                            strbReport.AppendLine("*Converged after {0} minutes, {1} seconds.", t.Minutes, t.Seconds);
                        else
                            strbReport.AppendLine("*Converged after {0:F2} seconds.", t.TotalSeconds);

                        break;
                    }
                    else
                    {
                        dLastLogLik = dBestLogLik;
                    }

                    // An RLH above 0.99999 means nearly every choice is predicted; a ridge
                    // adjustment also ends the loop, after its warning is written.
                    if (dRLH > 0.99999)
                    {
                        break;
                    }
                    else if (bIllConditioned)
                    {
                        strbReport.AppendLine("**Warning: The data are ill-conditioned.  A ridge adjustment was made.");
                        strbWarnings.AppendLine("The data are ill-conditioned.  A ridge adjustment was made.");
                        break;
                    }

                    // Cancellation is checked once per accepted iteration and reported by
                    // throwing, which the catch below turns into a false return.
                    if (progress.CheckForCancel())
                    {
                        strbReport.AppendLine("*Canceled by user");
                        throw new OperationCanceledException();
                    }
                }

                progress.AddMessage(string.Format("Converged in {0} iterations", iter), 1.0);

                // Only a loop that runs out leaves iter equal to MaxIterations; every break,
                // including a rejected step at minimum damping, leaves it lower.
                if (iter == IData.MaxIterations)
                {
                    strbReport.Append("**Warning: The data did not converge.");
                    TimeSpan t = DateTime.Now - dtmStart;
                    if (t.TotalHours > 1)
                        strbReport.AppendLine("  Total elapsed time was {0} hours, {1} minutes.", t.Hours, t.Minutes);
                    else if (t.TotalMinutes > 1)
                        strbReport.AppendLine("  Total elapsed time was {0} minutes, {1} seconds.", t.Minutes, t.Seconds);
                    else
                        strbReport.AppendLine("  Total elapsed time was {0:F2} seconds.", t.TotalSeconds);

                    strbWarnings.AppendLine("The data did not converge.");
                }

                strbReport.AppendLine();
                strbReport.AppendLine("Log-likelihood for this model =     {0,12:F5}", dBestLogLik);
                strbReport.AppendLine("Log-likelihood for null model =     {0,12:F5}", dNullLogLikelihood);
                strbReport.AppendLine("                                    ------------");
                strbReport.AppendLine("                   Difference =     {0,12:F5}", dBestLogLik - dNullLogLikelihood);


                // Compute various measures of fit.
                double dChiSquare = 2.0 * (dBestLogLik - dNullLogLikelihood);
                double dRelChiSquare = dChiSquare / IData.NumVariables;
                // Consistent AIC: each parameter is penalised by ln(total responses) + 1.
                double dAIC = -2.0 * dBestLogLik + IData.NumVariables * (Math.Log(dSumResponses) + 1);
                // Worked example: null -1000 and model -600 give Chi-Square 800, Percent Certainty
                // -100 * 400 / -1000 = 40, and with 10 variables a Relative Chi-Square of 80.
                double dPercentCertainty = -100.0 * (dBestLogLik - dNullLogLikelihood) / dNullLogLikelihood;

                strbReport.AppendLine();
                strbReport.AppendLine("Percent Certainty                 = {0,12:F5}", dPercentCertainty);
                strbReport.AppendLine("Consistent Akaike Info Criterion  = {0,12:F5}", dAIC);
                strbReport.AppendLine("Chi-Square                        = {0,12:F5}", dChiSquare);
                strbReport.AppendLine("Relative Chi-Square               = {0,12:F5}", dRelChiSquare);

                adBetas.CopyTo(adFinalUtilities, 0);

                // These come from the inverse matrix left by the last ComputeGradient call,
                // evaluated at the betas that iteration started from.
                double[] adStdErrors = GetStdErrors();

                string[] aVariableLabels = IData.VariableLabels.ToArray();

                strbReport.AppendLine();
                strbReport.AppendLine();
                strbReport.AppendLine("         Effect        Std Err       t Ratio      Variable");
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    // Errors of 100 or more print asterisks in place of the error and t ratio; a
                    // NaN error also fails this test and prints asterisks.
                    if (adStdErrors[i] < 100)
                        strbReport.AppendLine("{0,3}  {1,12:F5}  {2,12:F5}  {3,12:F5}    {4}", i + 1, adFinalUtilities[i], adStdErrors[i], adFinalUtilities[i] / adStdErrors[i], aVariableLabels[i]);
                    else
                        strbReport.AppendLine("{0,3}  {1,12:F5}       *******       *******    {2}", i + 1, adFinalUtilities[i], aVariableLabels[i]);
                }
            }
            catch (OperationCanceledException)
            {
                bSucceeded = false;
            }
            catch
            {
                // Other exceptions propagate unchanged; the finally block still hands the partial
                // report to progress first.
                throw;
            }
            finally
            {
                progress.SetFinalReport(bSucceeded, strbReport.ToString());
            }
            return bSucceeded;
        }
        /// <summary>
        /// Hands out adFinalUtilities itself rather than a copy, so the caller shares this object's
        /// array.
        /// </summary>
        public void GetPostEstimationData(ref double[] adUtilities, ref double dDEfficiency, ref string strReport, ref string strWarnings)
        {
            // Compute the d-efficiency.
            adUtilities = adFinalUtilities;
            double d = Determinant(aadCovariances);
            if (d > 0)
            {
                // D-efficiency is det(covariance)^(-1/p); e.g. two variables with determinant 0.25
                // give 0.25^(-0.5) = 2. A non-positive determinant yields -1.
                dDEfficiency = Math.Pow(d, -1.0 / IData.NumVariables);
            }
            else
                dDEfficiency = -1.0;

            strReport = strbReport.ToString();
            strWarnings = strbWarnings.ToString();
        }
        #endregion

        #region Initialization

        /// <summary>
        /// Compute the values for weights, utilities, etc. to be used during estimation.
        /// </summary>
        private void Initialize()
        {
            // Compute sum of weights
            if (IData.UseRespondentWeights)
                dSumRespWeights = 0;
            else
                dSumRespWeights = IData.NumRespondents;
            dSumTaskWeights = 0;
            dSumResponses = 0;
            dNullLogLikelihood = 0;

            // One pass over respondents gathers every sum; with weights off, dSumRespWeights keeps
            // the respondent count set above.
            for (int i = 0; i < IData.NumRespondents; i++)
            {
                BuildRespondent resp = IData.GetRespondent(i);

                if (IData.UseRespondentWeights)
                    dSumRespWeights += resp.Weight;

                double dTaskTotalCount = 0;

                foreach (var task in resp.Tasks)
                {
                    dSumTaskWeights++;
                    dTaskTotalCount += task.Y.Sum();
                    // Null model: every alternative equally likely, so a three-alternative task
                    // adds -ln 3 = -1.0986.
                    dNullLogLikelihood += -Math.Log(task.Y.Length);
                }

                dSumResponses += dTaskTotalCount;

            }

            // Also reached with weights off and no respondents, since the count is then zero; the
            // average below would otherwise divide by zero.
            if (dSumRespWeights == 0)
                throw new Exception("The respondent weights sum to zero.  Please adjust the weighting.");

            // Example: weights 2 and 4 give an average of 3; dividing sums by it keeps them on the
            // scale of an unweighted run.
            dAvgRespWeight = dSumRespWeights / IData.NumRespondents;

            adFinalUtilities = new double[IData.NumVariables];
            aadCovariances = new double[IData.NumVariables, IData.NumVariables];
        }
        #endregion

        #region Math Methods
        /// <summary>
        /// Builds the score vector and information matrix of the log-likelihood at adUtilities,
        /// then returns the Newton step, the score multiplied by the inverse information matrix.
        /// </summary>
        private double[] ComputeGradient(double[] adUtilities, ref bool bIllConditioned)
        {
            var adGradient = new double[IData.NumVariables];
            var avgAdj = new double[IData.NumVariables];
            aadCovariances.InitializeZero();

            for (int i = 0; i < IData.NumRespondents; i++)
            {
                BuildRespondent resp = IData.GetRespondent(i);

                for (int t = 0; t < resp.Tasks.Length; t++)				// across tasks
                {
                    int numAlternatives = resp.Tasks[t].Y.Length;

                    // Softmax choice probabilities; the lambda reads dYHat before it is
                    // reassigned, so each element is divided by the sum of the exponentials.
                    double[] dYHat = Multiply(resp.Tasks[t].X, adUtilities).Select(x => Math.Exp(x)).ToArray();
                    dYHat = dYHat.Select(x => x / dYHat.Sum()).ToArray();

                    // avgAdj becomes the probability-weighted mean design row of the task.
                    avgAdj.InitializeZero();
                    for (int j = 0; j < numAlternatives; j++)			// across oalternatives
                    {
                        for (int k = 0; k < IData.NumVariables; k++)		// across effects
                        {
                            avgAdj[k] += resp.Tasks[t].X[j, k] * dYHat[j];
                        }
                    }

                    // Adjust design code by weighted average of respondent.
                    for (int j = 0; j < numAlternatives; j++)
                    {
                        for (int k = 0; k < IData.NumVariables; k++)
                        {
                            // Centers the task's design in place. Subtracting one vector from
                            // every row shifts all alternatives' utilities equally, so the
                            // probabilities and ComputeLogLikelihood are unchanged, and centering
                            // again later gives the same rows.
                            resp.Tasks[t].X[j, k] -= avgAdj[k];
                        }
                    }

                    // The chosen alternative is the first with a non-zero Y; its centered row,
                    // x_chosen minus the mean row, is the task's score contribution.
                    int chosenIndex = Array.FindIndex(resp.Tasks[t].Y, y => !y.Equals(0.0));

                    for (int k = 0; k < IData.NumVariables; k++)
                    {
                        adGradient[k] += resp.Weight * resp.Tasks[t].X[chosenIndex, k];
                    }

                    for (int j = 0; j < numAlternatives; j++)		// across alternatives
                    {
                        var dAdjValue = dYHat[j];

                        for (int k = 0; k < IData.NumVariables; k++)
                        {
                            for (int m = 0; m < IData.NumVariables; m++)
                            {
                                // Weighted sum of p_j times the outer product of the centered
                                // rows, which is the task's information matrix.
                                aadCovariances[k, m] += resp.Weight * resp.Tasks[t].X[j, k] * resp.Tasks[t].X[j, m] * dAdjValue;
                            }
                        }
                    }
                }
            }

            // Dividing by the average respondent weight matches ComputeLogLikelihood, which scales
            // the objective the same way.
            if (dAvgRespWeight != 1.0)
            {
                // Only do the loops if they must be done.
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    adGradient[i] /= dAvgRespWeight;
                    for (int j = 0; j < IData.NumVariables; j++)
                        aadCovariances[i, j] /= dAvgRespWeight;
                }
            }

            // We need to make sure the determinant of the matrix is not equal to zero.
            for (int i = 0; i < 10000; i++)
            {
                // Adds 0.00001 to the diagonal until the determinant reaches 10e-11 (1e-10), for
                // at most 10000 rounds; any addition flags the run as ill-conditioned, which ends
                // the iteration loop after this step.
                if (!(Determinant(aadCovariances) < 10e-11))
                    break;
                // Add a ridge at 0.00001
                bIllConditioned = true;
                for (int j = 0; j < IData.NumVariables; j++)
                    aadCovariances[j, j] += 0.00001;
            }

            aadCovariances = Inverse(aadCovariances);

            // aadCovariances now holds the inverse, which GetStdErrors and GetPostEstimationData
            // read after estimation.
            return Multiply(aadCovariances, adGradient);
        }
        private double ComputeLogLikelihood(double[] adUtilities)
        {
            double dLikelihood = 0;

            for (int i = 0; i < IData.NumRespondents; i++)
            {
                BuildRespondent resp = IData.GetRespondent(i);


                for (int j = 0; j < resp.Tasks.Length; j++)
                {
                    dLikelihood += ComputeTaskLogLikelihood(resp.Tasks[j].X, resp.Tasks[j].Y, adUtilities) * resp.Weight;
                }
            }

            // Same average-weight scaling as the gradient; with weights 2 and 4 the tasks count as
            // 2/3 and 4/3.
            dLikelihood /= dAvgRespWeight;

            return dLikelihood;
        }
        private double ComputeTaskLogLikelihood(double[,] aadX, double[] adY, double[] adBetas)
        {
            int numAlternatives = aadX.GetLength(0);

            var adXb = Multiply(aadX, adBetas);
            // Subtracting the largest X·beta keeps every exponential at or below 1; when Y sums to
            // 1 the shift cancels in num / den.
            double dMaxXb = adXb.Max();
            for (int i = 0; i < numAlternatives; i++)
                adXb[i] -= dMaxXb;

            double den = 0.0;
            double num = 1.0;
            for (int i = 0; i < numAlternatives; i++)
            {
                num *= Math.Pow(Math.Exp(adXb[i]), adY[i]);
                den += Math.Exp(adXb[i]);
            }

            // Example: X·beta of 2, 1, 0 with the first chosen shifts to 0, -1, -2, so den = 1 +
            // 0.3679 + 0.1353 = 1.5032 and the result is ln(1 / 1.5032) = -0.4076.
            return Math.Log(num / den);
        }
        private double[] GetStdErrors()
        {
            double[] adStdErrors = new double[IData.NumVariables];
            for (int i = 0; i < IData.NumVariables; i++)
                adStdErrors[i] = Math.Sqrt(aadCovariances[i, i]);
            return adStdErrors;
        }
        /// <summary>
        /// Nudges utilities until a whole pass over IData.Constraints finds no violation. Each
        /// constraint is a pair [col1, col2]; sentinel values of col2 and negative values of either
        /// element select the rule, and dPM leaves a small gap so an adjusted pair ends strictly
        /// ordered.
        /// </summary>
        private void Constrain(ref double[] adUtilities)
        {
            if (IData.Constraints == null)
                return;

            // Built once on first use; later calls reuse the mapping.
            if (lstFirstColumnInGroup.Count == 0)
                ComputeFirstColumnInGroup();

            double dPM = 0.0001;

            int iter = 0;
            for (iter = 0; iter < 10000; iter++)
            {
                bool bAnyViolated = false;

                for (int i = 0; i < IData.Constraints.GetLength(0); i++)
                {
                    int col1 = IData.Constraints[i][0];
                    int col2 = IData.Constraints[i][1];

                    // Negative col1 means col2's utility must not be positive: it is halved less
                    // dPM, and half plus dPM is subtracted from the Math.Abs(col1) columns
                    // starting at the first column of col2's group.
                    if (col1 < 0)
                    {
                        if (adUtilities[col2] > 0)
                        {
                            bAnyViolated = true;

                            double avg = (adUtilities[col2] / 2.0) + dPM;
                            adUtilities[col2] = (adUtilities[col2] / 2.0) - dPM;
                            int c2 = lstFirstColumnInGroup[col2];
                            for (int j = c2; j < c2 + Math.Abs(col1); j++)
                                adUtilities[j] -= avg;
                        }
                    }
                    else if (col2 == int.MaxValue)
                    {
                        // the utility is greater than 0
                        if (adUtilities[col1] < 0)
                        {
                            bAnyViolated = true;
                            adUtilities[col1] = 0;
                        }
                    }
                    else if (col2 == int.MinValue)
                    {
                        // the utility is less than 0
                        if (adUtilities[col1] > 0)
                        {
                            // int.MinValue is tested before the general col2 < 0 case, since it is
                            // also negative and would otherwise be read as a group size.
                            bAnyViolated = true;
                            adUtilities[col1] = 0;
                        }
                    }
                    else if (col2 < 0)
                    {
                        // the first level is greater than the sum of a group of other levels
                        if (adUtilities[col1] < 0)
                        {
                            bAnyViolated = true;

                            // Mirror of the col1 < 0 rule: a negative col1 utility becomes half
                            // plus dPM, and half minus dPM is subtracted from Math.Abs(col2)
                            // columns starting at col1's group start.
                            double avg = (adUtilities[col1] / 2.0) - dPM;
                            adUtilities[col1] = adUtilities[col1] / 2.0 + dPM;
                            int c1 = lstFirstColumnInGroup[col1];
                            for (int j = c1; j < c1 + Math.Abs(col2); j++)
                                adUtilities[j] -= avg;
                        }
                    }
                    else if (adUtilities[col1] < adUtilities[col2])
                    {
                        // the levels are out of order.
                        bAnyViolated = true;

                        // The pair is pulled to its mean with a 2 * dPM gap so that col1 ends
                        // above col2; e.g. 0.2 and 0.5 become 0.3501 and 0.3499.
                        double avg = (adUtilities[col1] + adUtilities[col2]) / 2.0;
                        adUtilities[col1] = avg + dPM;
                        adUtilities[col2] = avg - dPM;
                    }
                }
                if (bAnyViolated == false)
                    break;
            }

            // A fix for one constraint can break another, so passes repeat; 10000 passes without a
            // clean one is treated as infeasible.
            if (iter == 10000)
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
        }
        private void ComputeFirstColumnInGroup()
        {
            // VariableGroups contains the number of levels in each attribute, so it is used in two ways here:  as
            // the sum of the number of levels up to the attribute (hence the adding), and as the repeat count for
            // adding values to the design code list.

            int t = 0;
            // Example: VariableGroups 3, 2 give 0, 0, 0, 3, 3.
            foreach (int i in IData.VariableGroups)
            {
                for (int j = 0; j < i; j++)
                    lstFirstColumnInGroup.Add(t);
                t += i;
            }
        }

        private double Determinant(double[,] mtrxIn)
        {
            // Works on a clone because the elimination overwrites the matrix.
            double[,] mtrx = (double[,])mtrxIn.Clone();
            if (mtrx.GetLength(0) != mtrx.GetLength(1))
                throw new Exception("Could not invert the matrix because the matrix is not square.");

            int n = mtrx.GetLength(0);

            double det = 1;
            double temp = 0;
            double fratio = 0;
            int i;
            int j;
            int k;

            for (i = 0; i < n - 1; i++)								// each submatrix
            {
                // A zero pivot is swapped with a lower row that is non-zero in this column, each
                // swap flipping the sign; if none exists, the determinant is 0.
                if (mtrx[i, i] == 0)								// avoid a zero in the diagonal
                {
                    for (j = i + 1; j < n; j++)					// find a row that doesn't have a zero in the same column
                    {
                        if (mtrx[j, i] != 0)					// swap with first row
                        {
                            for (k = 0; k < n; k++)
                            {
                                temp = mtrx[i, k];
                                mtrx[i, k] = mtrx[j, k];
                                mtrx[j, k] = temp;
                            }
                            det *= -1.0;						// reverse determinant whenever rows are swapped
                        }
                    }
                }
                if (mtrx[i, i] == 0)							// if the pivot is still 0, the determinant is 0
                    return 0;

                // For next submatrix,
                for (j = i + 1; j < n; j++)
                {
                    // Row reduction leaves the determinant unchanged, so after elimination it is
                    // the signed product of the diagonal.
                    if (mtrx[j, i] != 0)						// if the value isn't zero, compute the factor to zero out the column.
                    {
                        fratio = mtrx[j, i] / mtrx[i, i];
                        for (k = i; k < n; k++)
                        {
                            mtrx[j, k] -= fratio * mtrx[i, k];
                        }
                    }
                }
            }

            // finish up with multiplying elements in diagonal together to get the determinant.
            for (i = 0; i < n; i++)
            {
                // Example: [[0, 2], [3, 4]] swaps to [[3, 4], [0, 2]], so det = -1 * 3 * 2 = -6.
                det *= mtrx[i, i];
            }

            return det;
        }

        /// <summary>
        /// A support/private function that Inverts a matrix.  Can be used for 2x2 and higher (mtrx must be square).
        /// </summary>
        private double[,] Inverse(double[,] mtrxIn)
        {
            // Gauss-Jordan elimination without row swaps: each row is scaled so its pivot is 1 and
            // that column is cleared from every other row, with the same operations applied to an
            // identity matrix that ends as the inverse.
            double[,] mtrx = (double[,])mtrxIn.Clone();

            if (mtrx.GetLength(0) != mtrx.GetLength(1))
                throw new Exception("Could not invert the matrix because the matrix is not square.");

            int n = mtrx.GetLength(0);
            int i = 0;
            int j = 0;
            int k = 0;
            double[,] mtrxI = new double[n, n];

            for (i = 0; i < n; i++)
            {
                // First construct the Identity Matrix
                mtrxI[i, i] = 1;
            }

            double dFactor = 0;
            double dRatio = 0;

            for (j = 0; j < n; j++)
            {
                // Now solve for the Inverse
                dFactor = mtrx[j, j];
                if (dFactor == 0)
                    throw new Exception("Could not invert the matrix because a value of zero was found in the diagonal.  There may not be variation in one or more independent variables.");
                for (k = 0; k < n; k++)
                {
                    mtrx[j, k] = mtrx[j, k] / dFactor;
                    mtrxI[j, k] = mtrxI[j, k] / dFactor;
                }

                for (i = 0; i < n; i++)
                {
                    if (i != j)
                    {
                        dRatio = mtrx[i, j];
                        for (k = 0; k < n; k++)
                        {
                            mtrx[i, k] -= dRatio * mtrx[j, k];
                            mtrxI[i, k] -= dRatio * mtrxI[j, k];
                        }
                    }
                }
            }
            return mtrxI;
        }
        /// <summary> 
        /// Multiplies two matrices.  An exception will be thrown if the dimensions
        /// are not compatible.
        /// </summary>
        private double[,] Multiply(double[,] mtrxA, double[,] mtrxB)
        {
            // A's column count must equal B's row count; the result has A's rows and B's columns.
            if (mtrxA.GetLength(1) != mtrxB.GetLength(0))
                throw new Exception("The dimensions of the matrices are not compatible");

            int nOut = mtrxA.GetLength(0);
            int iOut = mtrxB.GetLength(1);
            int k = mtrxA.GetLength(1);
            double sum = 0.0;

            double[,] mtrxOut = new double[nOut, iOut];

            for (int n = 0; n < nOut; n++)
            {
                for (int i = 0; i < iOut; i++)
                {
                    sum = 0.0;
                    for (int j = 0; j < k; j++)
                    {
                        sum += mtrxA[n, j] * mtrxB[j, i];
                    }
                    mtrxOut[n, i] += sum;
                }
            }
            return mtrxOut;
        }
        /// <summary>
        /// Matrix-vector product, used for X·beta per task and for applying the inverse information
        /// matrix to the score.
        /// </summary>
        private double[] Multiply(double[,] mtrxA, double[] mtrxB)
        {
            if (mtrxA.GetLength(1) != mtrxB.Length)
                throw new Exception("The dimensions of the matrices are not compatible");

            int nOut = mtrxA.GetLength(0);
            int k = mtrxA.GetLength(1);
            double[] mtrxOut = new double[nOut];

            double sum = 0.0;
            for (int n = 0; n < nOut; n++)
            {
                sum = 0.0;
                for (int j = 0; j < k; j++)
                {
                    sum += mtrxA[n, j] * mtrxB[j];
                }
                mtrxOut[n] += sum;
            }
            return mtrxOut;
        }
        #endregion
    }
}
