/*
 * Fits per-respondent utility vectors for choice data by Markov chain Monte Carlo and keeps
 * thinned draws for later retrieval. Estimate seeds the generator, sizes arrays, builds the prior,
 * starts every respondent at the constrained zero vector, then repeats one sweep per iteration: a
 * Metropolis step per respondent (ComputeBetas), a draw of the shared covariance (ComputeLambda),
 * then a draw of the shared mean with or without covariates. Respondent vectors live in ICurBetas
 * and saved draws in IDraws, while Lambda, its inverse, Theta and the beta sums are fields that
 * each step reads from the one before. Optional temporary files record Theta per sampled
 * iteration, the prior covariance and a text log, and the IHBUtilities members read results once
 * Estimate has run.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;
using BRASATEC.Analysis.HB;
using BRASATEC.Analysis;
using BRASATEC.Data;

namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// Holds all sampler state in fields, so one instance runs one estimation at a time; each
    /// Estimate call rebuilds the arrays from its provider, and the IHBUtilities members read
    /// whatever the last call left.
    /// </summary>
    internal class MBCHBEngineImpl : IHBUtilities
    {
        /// <summary>
        /// Single generator shared by the proposal steps, the multivariate normal draws and the
        /// acceptance test, so the whole run depends on the one seed set in Estimate.
        /// </summary>
        private MTRandomGenerator rand = new MTRandomGenerator();
        private IHBDataProvider IData;
        private ICurrentBetas ICurBetas;
        private ICumulativeDraws IDraws;
        private MultivariateNormals oMVNormals;
        /// <summary>
        /// Sum over all tasks of minus the log of the task's row count, the log likelihood of
        /// choosing uniformly at random; e.g. 10 tasks of 3 rows give about -10.99. Set once in
        /// InitializeBetas.
        /// </summary>
        private double dTotalNullLogLikelihood;
        /// <summary>
        /// Total task count over all respondents, the divisor that turns the total log likelihood
        /// into a per-task geometric mean (RLH).
        /// </summary>
        private int iTotalTasks;
        private int iNumCovariates;
        private int iVariablesByCovariates;
        private double dTotalLogLikelihood;
        /// <summary>
        /// Index of the next saved-draw slot in IDraws; it runs from 0 up to NumDrawsToSave - 1 and
        /// is only advanced after ComputeBetas has written the current slot.
        /// </summary>
        private int iCurrentDraw;
        /// <summary>
        /// Scale on Lambda for the proposal covariance; starts at 0.1 and is multiplied by 1.1 or
        /// 0.9 after each iteration to steer the acceptance rate toward TargetAcceptance.
        /// </summary>
        private double dJumpSize;
        /// <summary>
        /// Share of respondents whose proposal was accepted in the latest ComputeBetas sweep, from
        /// 0 to 1.
        /// </summary>
        private double dAcceptance;
        /// <summary>
        /// Prior scale matrix for the covariance draw, built once per run and added to the residual
        /// cross-products in every ComputeLambda call.
        /// </summary>
        private double[,] m_mtrxPriorCovariance;
        /// <summary>
        /// Inverse of a diagonal prior covariance of 100 on every Theta element, so each diagonal
        /// entry is 0.01; it is added to the Theta precision in both Theta steps.
        /// </summary>
        private double[,] m_aadPriorThetaVariancesInverse;
        /// <summary>
        /// Per-respondent prior mean for betas, Z times Theta, recomputed for each respondent in
        /// ComputeBetas and read by ComputeLogPriorBeta, so it is only valid for the respondent
        /// currently being processed.
        /// </summary>
        private double[] m_adZTheta;
        /// <summary>
        /// Sum over respondents of z times z transposed; a respondent without demographics adds 1
        /// to the [0,0] entry, so without covariates it equals the respondent count.
        /// </summary>
        private double[,] m_aadZpZ;
        /// <summary>
        /// Sum of the current unconstrained betas over respondents from the latest sweep;
        /// ComputeTheta uses it as the data term for the mean.
        /// </summary>
        private double[] adSumBetas;
        /// <summary>
        /// Mean of the constrained betas over respondents for the latest sweep; graphed during the
        /// run and returned by GetMeanConstrainedBeta.
        /// </summary>
        private double[] m_adMeanConstrainedBetas;
        /// <summary>
        /// Mean coefficients, one row per covariate (one row when covariates are off), each row
        /// NumVariables wide.
        /// </summary>
        private double[,] m_aadTheta;
        /// <summary>
        /// Current covariance of betas around Z times Theta; starts as the identity and is replaced
        /// by the inverse of m_aadLambdaInverse on every ComputeLambda call.
        /// </summary>
        private double[,] m_aadLambda;
        /// <summary>
        /// All zero until the first ComputeLambda, which runs after the first ComputeBetas, so in
        /// the first sweep the prior term is 0 for both current and proposed betas.
        /// </summary>
        private double[,] m_aadLambdaInverse;
        /// <summary>
        /// Maps each variable column to the first column of its group, e.g. groups [3,2] give
        /// [0,0,0,3,3]; filled by ComputeFirstColumnInGroup when Constrain finds it empty.
        /// </summary>
        private List<int> lstFirstColumnInGroup = new List<int>();
        /// <summary>
        /// Writers for the ALP and log files; left null when the option is off, and reset to null
        /// in Estimate's finally block so the null checks in the next call start fresh.
        /// </summary>
        private StreamWriter filAlp;
        private StreamWriter filLog;
        private ReportingHelpers m_oReportingHelpers;
        private ComputeBetasHelpers m_fncComputeBetasHelpers;
        private ComputeLogLikelihoodHelpers m_fncComputeLogLikelihoodHelpers;
        private ComputeLogPriorBetaHelpers m_fncComputeLogPriorBetaHelpers;
        private ComputeThetaHelpers m_fncComputeThetaHelpers;
        private ComputeLambdaHelpers m_fncComputeLambdaHelpers;

        public MBCHBEngineImpl()
        {
        }

        /// <summary>
        /// Runs a whole estimation and reports through progress when it is not null. The three file
        /// paths come back empty when their options are off; otherwise they name temporary files
        /// that are closed here but not deleted. strResults gets the last statistics text on
        /// success and an error message on failure, and is left as passed in on cancel. Returns
        /// Canceled when progress asks to stop and Failure on any exception.
        /// </summary>
        public EstimationResult Estimate(IHBDataProvider provider, IHBProgress progress, ref string strResults, ref string strAlpFile, ref string strPrcFile, ref string strLogFile)
        {
            // Cleared first so a caller never sees paths from an earlier call when an option is
            // off or an exception strikes before a file is created.
            strAlpFile = string.Empty;
            strPrcFile = string.Empty;
            strLogFile = string.Empty;
            IData = provider;
            EstimationResult ret = EstimationResult.Success;
            try
            {
                if (progress != null)
                    progress.SetStatusMessage("Preparing for estimation...", 0.0);
                // A seed of 0 means pick one from the clock: ticks mod 10000 plus 1 gives 1 to
                // 10000, and the log records the value used.
                int iSeed = provider.RandomSeed;
                if (iSeed == 0)
                {
                    iSeed = Convert.ToInt32((DateTime.Now.Ticks % 10000) + 1);
                }
                rand.Seed(iSeed);
                // Without covariates every respondent has the single covariate value 1, so one
                // Theta row acts as a plain mean. These two sizes must be set before
                // InitializeMembers and InitializeTheta, which size arrays from them.
                iNumCovariates = IData.UseCovariates ? IData.Covariates.Length : 1;
                iVariablesByCovariates = IData.NumVariables * iNumCovariates;
                // Order matters: InitializeBetas needs m_aadLambda from InitializeMembers and
                // m_aadZpZ from InitializeTheta.
                InitializeMembers();
                InitializePriorCovarianceMatrix();
                InitializeTheta();
                InitializeBetas();
                // Reset each run so a second Estimate on this instance does not inherit the last
                // run's tuned value.
                dJumpSize = 0.1;
                // Burn-in plus enough thinned iterations to save NumDrawsToSave draws, e.g. 10000
                // burn-in with 1000 draws every 10th iteration gives 20000.
                int iTotalDraws = provider.BurnInIterations + IData.NumDrawsToSave * IData.SkipDraws;
                if (progress != null)
                {
                    progress.Start();
                    progress.SetGraphXScale(provider.BurnInIterations, iTotalDraws);
                    progress.SetGraphLegendText("Parameter Estimates", "Iterations", IData.Constraints != null && IData.Constraints.Length > 0 ? "Mean Constrained Beta" : "Mean Beta");
                    progress.SetVariableLabels(provider.VariableLabels.ToArray());
                }
                StringBuilder strHeader = new StringBuilder();
                StringBuilder returnResults = new StringBuilder();
                strHeader.AppendLine("Preliminary iterations               {0,8}", IData.BurnInIterations);
                strHeader.AppendLine("Draws used per respondent            {0,8}", IData.NumDrawsToSave);
                strHeader.AppendLine("Skip factor for draws used           {0,8}", IData.SkipDraws);
                strHeader.AppendLine("Total iterations                     {0,8}", iTotalDraws);
                strHeader.AppendLine("Number of respondents                {0,8}", IData.NumRespondents);
                strHeader.AppendLine("Parameters per respondent            {0,8}", IData.NumVariables);
                if (IData.Constraints != null && IData.Constraints.Length > 0)
                {
                    strHeader.AppendLine("Constraints in use                   {0,8}", IData.Constraints.Length);
                }
                else
                    strHeader.AppendLine("No constraints in use");
                if (IData.UseCovariates)
                {
                    strHeader.AppendLine("Number of covariates                 {0,8}", iNumCovariates);
                }
                // The ALP file gets one line per sampled iteration with every Theta element,
                // separated by the invariant culture's list separator, a comma.
                if (IData.ALP)
                {
                    strAlpFile = Path.GetTempFileName();
                    filAlp = new StreamWriter(strAlpFile, false, Encoding.UTF8);
                    // With covariates the header takes two lines: each covariate name repeated
                    // over its variables, then the variable labels once per covariate, matching
                    // the covariate-major order in which Theta rows are written.
                    if (iNumCovariates > 1)
                    {
                        string ListSeperator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
                        filAlp.Write("Iteration");
                        for (int i = 0; i < iNumCovariates; i++)
                        {
                            for (int j = 0; j < IData.NumVariables; j++)
                            {
                                filAlp.Write("{0}{1}", ListSeperator, IData.Covariates[i]);
                            }
                        }
                        filAlp.WriteLine();
                        for (int i = 0; i < iNumCovariates; i++)
                        {
                            foreach (string s in IData.VariableLabels)
                            {
                                filAlp.Write("{0}{1}", ListSeperator, s);
                            }
                        }
                        filAlp.WriteLine();
                    }
                    else
                    {
                        string ListSeperator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
                        filAlp.Write("Iteration");
                        foreach (string s in IData.VariableLabels)
                        {
                            filAlp.Write("{0}{1}", ListSeperator, s);
                        }
                        filAlp.WriteLine();
                    }
                }
                // Written once before sampling since the prior covariance never changes; values
                // use invariant formatting so the decimal point does not depend on the machine's
                // culture.
                if (IData.PRC)
                {
                    strPrcFile = Path.GetTempFileName();
                    using (StreamWriter filPrc = new StreamWriter(strPrcFile, false, Encoding.UTF8))
                    {
                        string ListSeperator = CultureInfo.InvariantCulture.TextInfo.ListSeparator;
                        for (int i = 0; i < m_mtrxPriorCovariance.GetLength(0); i++)
                        {
                            filPrc.Write(m_mtrxPriorCovariance[i, 0].ToString(CultureInfo.InvariantCulture));
                            for (int j = 1; j < m_mtrxPriorCovariance.GetLength(1); j++)
                            {
                                filPrc.Write("{0}{1}",  ListSeperator, m_mtrxPriorCovariance[i, j].ToString(CultureInfo.InvariantCulture));
                            }
                            filPrc.WriteLine();
                        }
                    }
                }
                if (IData.LOG)
                {
                    strLogFile = Path.GetTempFileName();
                    filLog = new StreamWriter(strLogFile, false, Encoding.UTF8);
                }

                // The log starts with the run settings and seed, then gets a row every
                // SkipPrinting iterations.
                if (filLog != null)
                {
                    filLog.WriteLine("MBC/HB Estimation ({0} {1})", DateTime.Now.ToLongDateString(), DateTime.Now.ToLongTimeString());
                    filLog.WriteLine("=====================================================");
                    filLog.WriteLine(strHeader.ToString());
                    filLog.WriteLine("Random seed                          {0,8}", iSeed);
                    filLog.WriteLine();
                    filLog.WriteLine();
                    filLog.WriteLine(" Iteration  Jump Size Acceptance Pct. Cert.        RLH    Avg Var  Param RMS");
                }

                double[] adGraphBeta = new double[IData.NumVariables];
                iCurrentDraw = 0;
                bool bSaveThisDraw = false;
                bool bFirstPoint = true;
                bool bFirstGraph = true;
                DateTime dstart = DateTime.Now;
                int iDraws;
                // Each pass is one full sweep: respondent betas first, then Lambda from those
                // betas and the previous Theta, then Theta from the new Lambda and betas.
                // ComputeBetas must come first because the later steps read adSumBetas and
                // ICurBetas as it leaves them.
                for (iDraws = 1; iDraws <= iTotalDraws; iDraws++)
                {
                    // Once past burn-in this stays true. With bSample it selects the post-burn-in
                    // iterations that are multiples of SkipDraws; there are exactly NumDrawsToSave
                    // of them, e.g. burn-in 5, skip 3, 2 draws: iterations 6 and 9.
                    bSaveThisDraw |= iDraws > provider.BurnInIterations;
                    // SkipDraws must be nonzero, or the integer modulo throws
                    // DivideByZeroException; the same holds for SkipGraph and SkipPrinting below.
                    bool bSample = (iDraws % IData.SkipDraws == 0) ? true : false;
                    ComputeBetas(bSaveThisDraw && bSample);
                    ComputeLambda();
                    if (IData.UseCovariates)
                    {
                        ComputeThetaWithCovariates();
                    }
                    else
                    {
                        ComputeTheta();
                    }
                    // Advanced after ComputeBetas has written slot iCurrentDraw, so saves fill
                    // slots 0 through NumDrawsToSave - 1.
                    if (bSaveThisDraw && bSample)
                    {
                        iCurrentDraw++;
                    }

                    // Average variance is the mean of Lambda's diagonal, the typical spread of
                    // respondent betas around Z times Theta.
                    m_oReportingHelpers.dAvgVariance = 0.0;
                    for (int i = 0; i < IData.NumVariables; i++)
                    {
                        m_oReportingHelpers.dAvgVariance += m_aadLambda[i, i];
                    }
                    m_oReportingHelpers.dAvgVariance /= IData.NumVariables;
                    // Percent certainty is the share of the random-choice log likelihood
                    // recovered: e.g. null -10.99 and current -5.49 give 0.5. It is 0 when the fit
                    // equals random choice and nears 1 for a perfect fit.
                    m_oReportingHelpers.dPercentCertainty = (dTotalNullLogLikelihood - dTotalLogLikelihood) / dTotalNullLogLikelihood;
                    // RLH is the per-task geometric mean likelihood; with 10 tasks and a total log
                    // likelihood of -10.99 it is exp(-1.099), about 0.333, the chance level for
                    // three rows.
                    m_oReportingHelpers.dTotalRLH = Math.Exp(dTotalLogLikelihood / iTotalTasks);
                    // The first iteration seeds the running averages; after that each is an
                    // exponential moving average keeping 99 percent of the old value, e.g. old
                    // 0.40 and new 0.50 give 0.401.
                    if (bFirstPoint)
                    {
                        bFirstPoint = false;
                        m_oReportingHelpers.dAvgPercentCertainty = m_oReportingHelpers.dPercentCertainty;
                        m_oReportingHelpers.dAvgTotalRLH = m_oReportingHelpers.dTotalRLH;
                        m_oReportingHelpers.dAvgAvgVariance = m_oReportingHelpers.dAvgVariance;
                        m_oReportingHelpers.dAvgParameterRMS = m_oReportingHelpers.dParameterRMS;
                    }
                    else
                    {
                        m_oReportingHelpers.dAvgPercentCertainty = 0.99 * m_oReportingHelpers.dAvgPercentCertainty + 0.01 * m_oReportingHelpers.dPercentCertainty;
                        m_oReportingHelpers.dAvgTotalRLH = 0.99 * m_oReportingHelpers.dAvgTotalRLH + 0.01 * m_oReportingHelpers.dTotalRLH;
                        m_oReportingHelpers.dAvgAvgVariance = 0.99 * m_oReportingHelpers.dAvgAvgVariance + 0.01 * m_oReportingHelpers.dAvgVariance;
                        m_oReportingHelpers.dAvgParameterRMS = 0.99 * m_oReportingHelpers.dAvgParameterRMS + 0.01 * m_oReportingHelpers.dParameterRMS;
                    }

                    if (progress != null && bSample)
                    {
                        StringBuilder strStats = new StringBuilder(strHeader.ToString());
                        strStats.AppendLine();
                        strStats.AppendLine("Iteration                            {0,8}", iDraws);
                        strStats.AppendLine("                      Current         Average");
                        strStats.AppendLine("Pct. Cert.           {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dPercentCertainty, m_oReportingHelpers.dAvgPercentCertainty);
                        strStats.AppendLine("RLH                  {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dTotalRLH, m_oReportingHelpers.dAvgTotalRLH);
                        strStats.AppendLine("Avg Variance         {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dAvgVariance, m_oReportingHelpers.dAvgAvgVariance);
                        strStats.AppendLine("Parameter RMS        {0,8:F3}        {1,8:F3}", m_oReportingHelpers.dParameterRMS, m_oReportingHelpers.dAvgParameterRMS);
                        // Rate and time remaining are skipped on the first iteration; later the
                        // rate is iterations done over elapsed seconds and the remaining time
                        // assumes that rate holds, e.g. 100 of 1000 in 50 s gives 2 per second and
                        // 450 s left.
                        if (iDraws > 1)
                        {
                            TimeSpan timeSpan = DateTime.Now - dstart;
                            double iter_per_sec = iDraws / timeSpan.TotalSeconds;
                            double eta_seconds = (iTotalDraws - iDraws) / iter_per_sec;
                            strStats.AppendLine();
                            strStats.AppendLine("Iterations/Sec                       {0,8:F2}", iter_per_sec);
                            strStats.AppendLine("Time Elapsed              {0,19:g}", timeSpan.ToHourlyTimeString());
                            strStats.AppendLine("Time Remaining            {0,19:g}", TimeSpan.FromSeconds(eta_seconds).ToHourlyTimeString());
                        }
                        progress.SetGraphStatistics(strStats.ToString());
                        returnResults = strStats;
                    }
                    // Every SkipGraph iterations the graph gets either the raw mean constrained
                    // betas or, for other GraphData settings, the same 0.99/0.01 moving average
                    // started from the first graphed point.
                    if ((progress != null) && (iDraws % IData.SkipGraph == 0))
                    {
                        if (IData.GraphData == GraphData.Normal)
                            progress.SetGraphUtilities(iDraws, m_adMeanConstrainedBetas, m_adMeanConstrainedBetas);
                        else
                        {
                            if (bFirstGraph)
                            {
                                bFirstGraph = false;
                                m_adMeanConstrainedBetas.CopyTo(adGraphBeta, 0);
                            }
                            else
                            {
                                for (int i = 0; i < IData.NumVariables; i++)
                                    adGraphBeta[i] = adGraphBeta[i] * 0.99 + m_adMeanConstrainedBetas[i] * 0.01;
                            }
                            progress.SetGraphUtilities(iDraws, adGraphBeta, adGraphBeta);
                        }
                    }
                    if (progress != null)
                    {
                        progress.SetStatusMessage(string.Format("Iteration {0} of {1}", iDraws, iTotalDraws), (double)iDraws / iTotalDraws);
                        // Cancel is checked after statistics are shown but before this iteration's
                        // ALP row, log row and jump-size update.
                        if (progress.CheckForCancel())
                        {
                            ret = EstimationResult.Canceled;
                            break;
                        }
                    }
                    // Rows follow the covariate-major Theta layout of the header, one value per
                    // covariate and variable.
                    if (bSample && filAlp != null)
                    {
                        filAlp.Write(iDraws);
                        for (int i = 0; i < iNumCovariates; i++)
                        {
                            for (int j = 0; j < IData.NumVariables; j++)
                            {
                                filAlp.Write("{0}{1}", CultureInfo.InvariantCulture.TextInfo.ListSeparator, m_aadTheta[i, j].ToString(CultureInfo.InvariantCulture));
                            }
                        }
                        filAlp.WriteLine();
                    }
                    if (filLog != null && iDraws > 0 && iDraws % provider.SkipPrinting == 0)
                    {
                        filLog.WriteLine("{0,10} {1,10:F3} {2,10:F3} {3,10:F3} {4,10:F3} {5,10:F3} {6,10:F3}", iDraws, dJumpSize, dAcceptance, m_oReportingHelpers.dPercentCertainty, m_oReportingHelpers.dTotalRLH, m_oReportingHelpers.dAvgVariance, m_oReportingHelpers.dParameterRMS);
                    }
                    // Adaptive step: acceptance above target widens the proposal by 10 percent,
                    // below target narrows it by 10 percent, equal leaves it. E.g. target 0.3 and
                    // acceptance 0.4 turn 0.1 into 0.11.
                    if (dAcceptance > IData.TargetAcceptance)
                        dJumpSize *= 1.1;
                    if (dAcceptance < IData.TargetAcceptance)
                        dJumpSize *= 0.9;
                    if (dJumpSize < 0)
                        dJumpSize = 0.01;
                }
                // After a full run the loop counter ends at iTotalDraws + 1, so 1 is subtracted;
                // after a cancel the break leaves it at the iteration that was running, which is
                // counted. Runs over an hour report whole hours and minutes, shorter ones minutes
                // and seconds.
                if (iDraws > 0 && filLog != null)
                {
                    filLog.WriteLine();
                    TimeSpan timeSpan = DateTime.Now - dstart;
                    if (timeSpan.TotalHours > 1.0)
                        filLog.WriteLine("This session did {0} iterations in {1} hours, {2} minutes.", iDraws - ((ret == EstimationResult.Success) ? 1 : 0), Math.Floor(timeSpan.TotalHours), timeSpan.Minutes);
                    else
                        filLog.WriteLine("This session did {0} iterations in {1} minutes, {2} seconds.", iDraws - ((ret == EstimationResult.Success) ? 1 : 0), timeSpan.Minutes, timeSpan.Seconds);
                }
                if (progress != null)
                {
                    progress.SetStatusMessage("Finished", 1.0);
                    progress.Finished(ret);
                }
                if (ret == EstimationResult.Success)
                    strResults = returnResults.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, including a column-count mismatch from InitializeBetas or
                // unsatisfiable constraints from Constrain, ends the run as Failure with the
                // message in strResults.
                strResults = "Error: " + ex.Message;
                ret = EstimationResult.Failure;
                if (progress != null)
                {
                    progress.SetStatusMessage(strResults, 0.0);
                    progress.Finished(ret);
                }
            }
            finally
            {
                // Closing here flushes the files on every outcome; the temporary files themselves
                // remain for the caller.
                if (filAlp != null)
                {
                    filAlp.Close();
                    filAlp = null;
                }
                if (filLog != null)
                {
                    filLog.Close();
                    filLog = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Allocates the per-run arrays and scratch buffers. ICurBetas gets one covariate slot when
        /// covariates are off, matching the single value 1 that InitializeBetas passes in.
        /// </summary>
        private void InitializeMembers()
        {
            ICurBetas = CurrentBetas.Create(IData.NumRespondents, IData.UseCovariates ? IData.Covariates.Length : 1, IData.NumVariables); 
            IDraws = CumulativeDraws.Create(IData.NumRespondents, IData.NumDrawsToSave, IData.NumVariables);
            oMVNormals = new MultivariateNormals(rand);
            m_aadLambda = new double[IData.NumVariables, IData.NumVariables];
            m_aadLambdaInverse = new double[IData.NumVariables, IData.NumVariables];
            adSumBetas = new double[IData.NumVariables];
            m_adMeanConstrainedBetas = new double[IData.NumVariables];

            // Scratch buffers reused every iteration; the helper structs are fields, so
            // assignments through them change the stored struct and not a copy.
            m_fncComputeBetasHelpers.aadCovariances = new double[IData.NumVariables, IData.NumVariables];
            m_fncComputeBetasHelpers.adZ = new double[iNumCovariates];
            m_fncComputeBetasHelpers.adBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adNewBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adBetaDeltas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adConstrainedBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adConstrainedNewBetas = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adSumBeta = new double[IData.NumVariables];
            m_fncComputeBetasHelpers.adSumBeta2 = new double[IData.NumVariables];

            m_fncComputeLogPriorBetaHelpers.adTemp = new double[IData.NumVariables];

            m_fncComputeLambdaHelpers.aadCovariances = new double[IData.NumVariables, IData.NumVariables];
            m_fncComputeLambdaHelpers.adBetas = new double[IData.NumVariables];
            m_fncComputeLambdaHelpers.adTemp = new double[IData.NumVariables];
        }

        /// <summary>
        /// Builds the prior scale from VariableGroups, whose sizes must add up to NumVariables. A
        /// group of size g gets a g by g block with PriorVariance doubled on the diagonal and
        /// PriorVariance off it; a singleton gets PriorVariance on its diagonal. All entries are
        /// then scaled by NumVariables + PriorDegreesOfFreedom, e.g. groups [2,1], variance 1, 3
        /// variables and 5 degrees of freedom give 16 and 8 in the 2 by 2 block and 8 for the last
        /// variable.
        /// </summary>
        private void InitializePriorCovarianceMatrix()
        {
            m_mtrxPriorCovariance = new double[IData.NumVariables, IData.NumVariables];
            int[] aiGroups = IData.VariableGroups;
            int c = 0;
            for (int i = 0; i < aiGroups.Length; i++)
            {
                if (aiGroups[i] > 1)
                {
                    for (int j = 0; j < aiGroups[i]; j++)
                    {
                        for (int k = j; k < aiGroups[i]; k++)
                        {
                            if (j == k)
                            {
                                m_mtrxPriorCovariance[c + j, c + k] = IData.PriorVariance * 2;
                            }
                            else
                            {
                                m_mtrxPriorCovariance[c + j, c + k] = IData.PriorVariance;
                                m_mtrxPriorCovariance[c + k, c + j] = m_mtrxPriorCovariance[c + j, c + k];
                            }
                        }
                    }
                    c += aiGroups[i];
                }
                else
                {
                    m_mtrxPriorCovariance[c, c] = IData.PriorVariance;
                    c++;
                }
            }
            for (int i = 0; i < IData.NumVariables; i++)
            {
                for (int j = 0; j < IData.NumVariables; j++)
                {
                    m_mtrxPriorCovariance[i, j] *= (IData.NumVariables + IData.PriorDegreesOfFreedom);
                }
            }
        }

        /// <summary>
        /// Sets up the Theta step: a diagonal prior of variance 100 for each of the NumVariables
        /// times iNumCovariates elements, its inverse, a zeroed Theta start and scratch buffers
        /// sized for the stacked covariate-by-variable vector.
        /// </summary>
        private void InitializeTheta()
        {
            double[,] adPriorThetaVariances = new double[iVariablesByCovariates, iVariablesByCovariates];
            for (int i = 0; i < iVariablesByCovariates; i++)
            {
                adPriorThetaVariances[i, i] = 100;
            }
            m_aadPriorThetaVariancesInverse = MatrixMath.Inverse(adPriorThetaVariances);

            m_aadZpZ = new double[iNumCovariates, iNumCovariates];
            m_adZTheta = new double[IData.NumVariables];
            m_aadTheta = new double[iNumCovariates, IData.NumVariables];

            m_fncComputeThetaHelpers.adBetas = new double[IData.NumVariables];
            m_fncComputeThetaHelpers.adZ = new double[iNumCovariates];
            m_fncComputeThetaHelpers.mtrxV = new double[IData.NumVariables * iNumCovariates, IData.NumVariables * iNumCovariates];
            m_fncComputeThetaHelpers.adSumZpLambdaInvBStar = new double[IData.NumVariables * iNumCovariates];
            m_fncComputeThetaHelpers.adLambdaInvBeta = new double[IData.NumVariables];
            m_fncComputeThetaHelpers.adU = new double[IData.NumVariables * iNumCovariates];
            m_fncComputeThetaHelpers.adTheta = new double[IData.NumVariables * iNumCovariates];

            m_fncComputeLambdaHelpers.adZ = new double[iNumCovariates];
        }

        /// <summary>
        /// Starts each respondent at the constrained zero vector with Lambda as the identity, and
        /// in one pass over respondents builds the Z'Z sum, the task count and the random-choice
        /// log likelihood. Each respondent's log likelihood at the start vector is stored with its
        /// covariates in ICurBetas for the first Metropolis comparison.
        /// </summary>
        private void InitializeBetas()
        {
            m_aadLambda.InitializeZero();
            for (int i = 0; i < IData.NumVariables; i++)
                m_aadLambda[i, i] = 1;
            m_aadZpZ.InitializeZero();
            double[] adDemographics = null;
            double[] adBetas = new double[IData.NumVariables];
            // Passing the same array in and out constrains it in place; with no constraints it
            // stays all zero.
            Constrain(adBetas, ref adBetas);
            dTotalNullLogLikelihood = 0;
            iTotalTasks = 0;
            for (int r = 0; r < IData.NumRespondents; r++)
            {
                BRASATEC.MBC.Build.BuildRespondent resp = IData.GetRespondent(r);
                // A respondent without demographics gets the single covariate 1.
                if (resp.Demographics == null || resp.Demographics.Length == 0)
                {
                    adDemographics = new double[] { 1 };
                    m_aadZpZ[0, 0]++;
                }
                else
                {
                    adDemographics = resp.Demographics;
                    for (int i = 0; i < iNumCovariates; i++)
                    {
                        for (int j = 0; j < iNumCovariates; j++)
                        {
                            m_aadZpZ[i, j] += adDemographics[i] * adDemographics[j];
                        }
                    }
                }
                iTotalTasks += resp.Tasks.Length;
                double dRespLogLikelihood = 0;
                for (int t = 0; t < resp.Tasks.Length; t++)
                {
                    // Every task must have NumVariables columns; a mismatch stops the run with an
                    // exception naming the respondent.
                    if (IData.NumVariables != resp.Tasks[t].X.GetLength(1))
                        throw new Exception(string.Format("For respondent {0}, the data file has a different number of variables ({1}) than the project specifies ({2}).", resp.ID, resp.Tasks[t].X.GetLength(1), IData.NumVariables));
                    dRespLogLikelihood += ComputeLogLikelihood(resp.Tasks[t].X, resp.Tasks[t].Y, adBetas);
                    // Random choice among the task's rows has probability 1/rows, so each task
                    // adds -log(rows), e.g. -1.099 for three rows.
                    dTotalNullLogLikelihood -= Math.Log(resp.Tasks[t].X.GetLength(0));
                }
                ICurBetas.Set(r, dRespLogLikelihood, adDemographics, adBetas);
            }
        }

        /// <summary>
        /// One Metropolis sweep over respondents. Each proposal adds a normal step with covariance
        /// dJumpSize times Lambda to the unconstrained betas; the likelihood uses the constrained
        /// proposal while the prior uses unconstrained betas around Z times Theta. It also sums
        /// betas for the Theta step, the mean constrained betas, parameter RMS and the acceptance
        /// share, and when bSaveThisDraw is set writes each respondent's constrained betas and RLH
        /// into slot iCurrentDraw.
        /// </summary>
        private void ComputeBetas(bool bSaveThisDraw)
        {
            dTotalLogLikelihood = 0;
            dAcceptance = 0;
            m_oReportingHelpers.dParameterRMS = 0;
            for (int i = 0; i < IData.NumVariables; i++)
            {
                for (int j = 0; j < IData.NumVariables; j++)
                {
                    m_fncComputeBetasHelpers.aadCovariances[i, j] = dJumpSize * m_aadLambda[i, j];
                }
            }
            // Factored once per sweep because all respondents share the same proposal covariance;
            // the factor exists only while Lambda is positive definite.
            m_fncComputeBetasHelpers.aadCovariances = MatrixMath.Cholesky(m_fncComputeBetasHelpers.aadCovariances);
            adSumBetas.InitializeZero();
            m_adMeanConstrainedBetas.InitializeZero();
            for (int r = 0; r < IData.NumRespondents; r++)
            {
                BRASATEC.MBC.Build.BuildRespondent resp = IData.GetRespondent(r);

                double dLogLikelihood = 0;
                ICurBetas.Get(r, ref dLogLikelihood, ref m_fncComputeBetasHelpers.adZ, ref m_fncComputeBetasHelpers.adBetas);
                // Z times Theta for this respondent, e.g. z = [1, 2] gives Theta row 0 plus twice
                // row 1; ComputeLogPriorBeta reads it, so it must be set before the two prior
                // calls.
                m_adZTheta.InitializeZero();
                for (int covar = 0; covar < iNumCovariates; covar++)
                {
                    for (int var = 0; var < IData.NumVariables; var++)
                    {
                        m_adZTheta[var] += m_fncComputeBetasHelpers.adZ[covar] * m_aadTheta[covar, var];
                    }
                }
                oMVNormals.DrawNormalVector(ref m_fncComputeBetasHelpers.adBetaDeltas, m_fncComputeBetasHelpers.aadCovariances);
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    m_fncComputeBetasHelpers.adNewBetas[i] = m_fncComputeBetasHelpers.adBetas[i] + m_fncComputeBetasHelpers.adBetaDeltas[i];
                }
                // The current constrained betas are rebuilt from the stored unconstrained vector,
                // since ICurBetas is given only the unconstrained betas.
                Constrain(m_fncComputeBetasHelpers.adBetas, ref m_fncComputeBetasHelpers.adConstrainedBetas);
                Constrain(m_fncComputeBetasHelpers.adNewBetas, ref m_fncComputeBetasHelpers.adConstrainedNewBetas);
                double dNewLogLikelihood = 0;
                foreach (BRASATEC.MBC.Build.BuildRespondent.Task t in resp.Tasks)
                {
                    dNewLogLikelihood += ComputeLogLikelihood(t.X, t.Y, m_fncComputeBetasHelpers.adConstrainedNewBetas);
                }
                double dLogPriorBeta = ComputeLogPriorBeta(m_fncComputeBetasHelpers.adBetas);
                double dNewLogPriorBeta = ComputeLogPriorBeta(m_fncComputeBetasHelpers.adNewBetas);
                double dDifference = dLogLikelihood;
                // Ratio of posterior densities, the exponential of the change in log likelihood
                // plus log prior; the stored dLogLikelihood is reused for the current betas
                // instead of being recomputed. A proposal that raises the sum gives a ratio above
                // 1.
                double dAccept = Math.Exp(dNewLogLikelihood + dNewLogPriorBeta - (dLogLikelihood + dLogPriorBeta));
                // On acceptance the new betas and their log likelihood replace the stored ones;
                // otherwise the respondent keeps its old values and old log likelihood.
                if (rand.NextDouble(1.0) <= dAccept)
                {
                    dDifference = dNewLogLikelihood;
                    dAcceptance++;
                    m_fncComputeBetasHelpers.adNewBetas.CopyTo(m_fncComputeBetasHelpers.adBetas, 0);
                    m_fncComputeBetasHelpers.adConstrainedNewBetas.CopyTo( m_fncComputeBetasHelpers.adConstrainedBetas, 0);
                    ICurBetas.Set(r, dNewLogLikelihood, m_fncComputeBetasHelpers.adZ, m_fncComputeBetasHelpers.adBetas);
                }
                // dDifference holds the log likelihood of whichever betas the respondent ends the
                // sweep with.
                dTotalLogLikelihood += dDifference;
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    adSumBetas[i] += m_fncComputeBetasHelpers.adBetas[i];
                    m_adMeanConstrainedBetas[i] += m_fncComputeBetasHelpers.adConstrainedBetas[i];
                    m_oReportingHelpers.dParameterRMS += m_fncComputeBetasHelpers.adBetas[i] * m_fncComputeBetasHelpers.adBetas[i];
                }
                // RLH per respondent is the geometric mean over its tasks, e.g. log likelihood
                // -2.2 over 4 tasks gives exp(-0.55), about 0.58; a respondent with no tasks gets
                // 0.
                if (bSaveThisDraw)
                {
                    double dRLH = 0;
                    if (resp.Tasks.Length > 0)
                        dRLH = Math.Exp(dDifference / resp.Tasks.Length);
                    IDraws.Set(r, iCurrentDraw, dRLH, m_fncComputeBetasHelpers.adConstrainedBetas);
                }
            }
            // Turns the sums into means; parameter RMS is the root of the mean squared
            // unconstrained beta over respondents and variables, e.g. 2 respondents with betas
            // (1,1) and (1,-1) give 1. Skipped with no respondents so nothing is divided by zero.
            if (IData.NumRespondents > 0)
            {
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    m_adMeanConstrainedBetas[i] /= IData.NumRespondents;
                }
                m_oReportingHelpers.dParameterRMS /= IData.NumRespondents;
                m_oReportingHelpers.dParameterRMS /= IData.NumVariables;
                if (m_oReportingHelpers.dParameterRMS > 0)
                    m_oReportingHelpers.dParameterRMS = Math.Sqrt(m_oReportingHelpers.dParameterRMS);
                dAcceptance /= IData.NumRespondents;
            }
        }

        /// <summary>
        /// Log likelihood of the observed choice under a logit model: each row of aadX is an
        /// alternative and adY weights the rows. The largest utility is subtracted first so Exp
        /// cannot overflow; the shift cancels in the ratio. E.g. utilities 2, 1, 0 become 0, -1, -2
        /// with exponentials 1, 0.368 and 0.135; with adY = [1, 0, 0] the result is log(1/1.503),
        /// about -0.408.
        /// </summary>
        private double ComputeLogLikelihood(double[,] aadX, double[] adY, double[] adBetas)
        {
            int iNumTasks = aadX.GetLength(0);
            int iNumAlternatives = aadX.GetLength(1);
            m_fncComputeLogLikelihoodHelpers.adXBeta = aadX.Multiply(adBetas);
            double dMax = m_fncComputeLogLikelihoodHelpers.adXBeta.Max();
            for (int i = 0; i < iNumTasks; i++)
            {
                m_fncComputeLogLikelihoodHelpers.adXBeta[i] -= dMax;
            }
            double denomSum = 0.0;
            double numerator = 1.0;
            for (int i = 0; i < iNumTasks; i++)
            {
                numerator *= Math.Pow(Math.Exp(m_fncComputeLogLikelihoodHelpers.adXBeta[i]), adY[i]);
                denomSum += Math.Exp(m_fncComputeLogLikelihoodHelpers.adXBeta[i]);
            }
            return (Math.Log(numerator / denomSum));
        }

        /// <summary>
        /// Log of the normal prior for adBetas up to a constant: -0.5 times the quadratic form of
        /// (betas - Z Theta) with Lambda's inverse. Constant terms are left out because they are
        /// the same for current and proposed betas and cancel in the acceptance ratio. It reads
        /// m_adZTheta, so it is only valid for the respondent whose Z Theta was last computed.
        /// </summary>
        private double ComputeLogPriorBeta(double[] adBetas)
        {
            for (int i = 0; i < IData.NumVariables; i++)
            {
                m_fncComputeLogPriorBetaHelpers.adTemp[i] = adBetas[i] - m_adZTheta[i];
            }
            double sum = 0.0;
            double adtemp = 0.0;
            for (int i = 0; i < IData.NumVariables; i++)
            {
                adtemp = m_fncComputeLogPriorBetaHelpers.adTemp[i];
                for (int j = 0; j < IData.NumVariables; j++)
                {
                    sum += adtemp * m_fncComputeLogPriorBetaHelpers.adTemp[j] * m_aadLambdaInverse[i, j];
                }
            }
            return (sum * -0.5);
        }

        /// <summary>
        /// Draws the mean vector when covariates are off: precision is N times Lambda inverse plus
        /// the prior precision, covariance V is its inverse, and the mean is V times Lambda inverse
        /// times the sum of betas. E.g. with Lambda the identity, 100 respondents and a beta sum of
        /// 50 for one variable, V is 1/100.01 and the mean about 0.49995.
        /// </summary>
        private void ComputeTheta()
        {
            for (int i = 0; i < IData.NumVariables; i++)
            {
                for (int j = 0; j < IData.NumVariables; j++)
                {
                    m_fncComputeThetaHelpers.mtrxV[i, j] = m_aadLambdaInverse[i, j] * IData.NumRespondents + m_aadPriorThetaVariancesInverse[i, j];
                }
            }
            // The inverse must come before the factor because the mean needs V itself; after that
            // mtrxV holds the Cholesky factor used for the draw.
            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Inverse(m_fncComputeThetaHelpers.mtrxV);
            m_fncComputeThetaHelpers.adLambdaInvBeta = m_aadLambdaInverse.Multiply(adSumBetas);
            m_fncComputeThetaHelpers.adU = m_fncComputeThetaHelpers.mtrxV.Multiply(m_fncComputeThetaHelpers.adLambdaInvBeta);
            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Cholesky(m_fncComputeThetaHelpers.mtrxV);

            oMVNormals.DrawNormalVector(ref m_fncComputeThetaHelpers.adTheta, m_fncComputeThetaHelpers.adU, m_fncComputeThetaHelpers.mtrxV);
            for (int i = 0; i < IData.NumVariables; i++)
            {
                // Only row 0 exists without covariates.
                m_aadTheta[0, i] = m_fncComputeThetaHelpers.adTheta[i];
            }
        }

        /// <summary>
        /// Covariate version: precision is Z'Z Kronecker Lambda inverse plus the prior precision,
        /// and the data term sums z Kronecker (Lambda inverse times beta) over respondents. The
        /// drawn vector is covariate-major, so element c = i * NumVariables + j goes to Theta[i,
        /// j]; e.g. with 3 variables, element 4 is Theta[1, 1].
        /// </summary>
        private void ComputeThetaWithCovariates()
        {
            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Kronecker(m_aadZpZ, m_aadLambdaInverse);
            for (int i = 0; i < iVariablesByCovariates; i++)
            {
                for (int j = 0; j < iVariablesByCovariates; j++)
                {
                    m_fncComputeThetaHelpers.mtrxV[i, j] += m_aadPriorThetaVariancesInverse[i, j];
                }
            }
            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Inverse(m_fncComputeThetaHelpers.mtrxV);

            // Cleared each call because it is accumulated over respondents below.
            m_fncComputeThetaHelpers.adSumZpLambdaInvBStar.InitializeZero();
            for (int r = 0; r < IData.NumRespondents; r++)
            {
                ICurBetas.Get(r, ref m_fncComputeThetaHelpers.adZ, ref m_fncComputeThetaHelpers.adBetas);
                m_fncComputeThetaHelpers.adLambdaInvBeta = m_aadLambdaInverse.Multiply(m_fncComputeThetaHelpers.adBetas);
                m_fncComputeThetaHelpers.adZpLambdaInvBeta = MatrixMath.Kronecker(m_fncComputeThetaHelpers.adZ, m_fncComputeThetaHelpers.adLambdaInvBeta);
                for (int i = 0; i < iVariablesByCovariates; i++)
                {
                    m_fncComputeThetaHelpers.adSumZpLambdaInvBStar[i] += m_fncComputeThetaHelpers.adZpLambdaInvBeta[i];
                }
            }
            m_fncComputeThetaHelpers.adU = m_fncComputeThetaHelpers.mtrxV.Multiply(m_fncComputeThetaHelpers.adSumZpLambdaInvBStar);
            m_fncComputeThetaHelpers.mtrxV = MatrixMath.Cholesky(m_fncComputeThetaHelpers.mtrxV);
            oMVNormals.DrawNormalVector(ref m_fncComputeThetaHelpers.adTheta, m_fncComputeThetaHelpers.adU, m_fncComputeThetaHelpers.mtrxV);
            int c = 0;
            for (int i = 0; i < iNumCovariates; i++)
            {
                for (int j = 0; j < IData.NumVariables; j++)
                {
                    m_aadTheta[i, j] = m_fncComputeThetaHelpers.adTheta[c++];
                }
            }
        }

        /// <summary>
        /// Draws a new covariance. The scale is the prior matrix plus, over respondents, outer
        /// products of each residual beta minus Z Theta, using the Theta from the previous
        /// iteration. Its inverse is factored, and NumRespondents + NumVariables +
        /// PriorDegreesOfFreedom normal vectors with that covariance are summed as outer products
        /// into m_aadLambdaInverse, a Wishart draw for the precision; Lambda is the inverse of that
        /// sum.
        /// </summary>
        private void ComputeLambda()
        {
            // Cloned so adding residual cross-products never changes the stored prior.
            m_fncComputeLambdaHelpers.aadCovariances = (double[,])m_mtrxPriorCovariance.Clone();
            double c;
            for (int r = 0; r < IData.NumRespondents; r++)
            {
                // The respondent's betas are read into adTemp and turned into the residual in
                // place.
                ICurBetas.Get(r, ref m_fncComputeLambdaHelpers.adZ, ref m_fncComputeLambdaHelpers.adTemp);
                for (int covar = 0; covar < iNumCovariates; covar++)
                {
                    c = m_fncComputeLambdaHelpers.adZ[covar];
                    for (int var = 0; var < IData.NumVariables; var++)
                    {
                        m_fncComputeLambdaHelpers.adTemp[var] -= c * m_aadTheta[covar, var];
                    }
                }
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    c = m_fncComputeLambdaHelpers.adTemp[i];
                    for (int j = 0; j < IData.NumVariables; j++)
                    {
                        m_fncComputeLambdaHelpers.aadCovariances[i, j] += c * m_fncComputeLambdaHelpers.adTemp[j];
                    }
                }
            }
            m_fncComputeLambdaHelpers.aadCovariances = MatrixMath.Inverse(m_fncComputeLambdaHelpers.aadCovariances);
            m_fncComputeLambdaHelpers.aadCovariances = MatrixMath.Cholesky(m_fncComputeLambdaHelpers.aadCovariances);
            m_aadLambdaInverse.InitializeZero();
            int iLimit = IData.NumRespondents + IData.NumVariables + IData.PriorDegreesOfFreedom;
            for (int i2 = 0; i2 < iLimit; i2++)
            {
                oMVNormals.DrawNormalVector(ref m_fncComputeLambdaHelpers.adTemp, m_fncComputeLambdaHelpers.aadCovariances);
                for (int i = 0; i < IData.NumVariables; i++)
                {
                    c = m_fncComputeLambdaHelpers.adTemp[i];
                    for (int j = 0; j < IData.NumVariables; j++)
                    {
                        m_aadLambdaInverse[i, j] += c * m_fncComputeLambdaHelpers.adTemp[j];
                    }
                }
            }
            // Lambda and its inverse are replaced together, so the next sweep's proposal and prior
            // use the same draw.
            m_aadLambda = MatrixMath.Inverse(m_aadLambdaInverse);
        }

        /// <summary>
        /// Copies adUtilities and adjusts the copy until every constraint holds, repeating full
        /// passes until one changes nothing. Each constraint is an index pair read as [0] and [1];
        /// special values in either select the kind. Violated pairs are pushed apart by epsilon so
        /// the next pass sees them as satisfied. After 10000 passes without settling it throws.
        /// Both arguments may be the same array, as in InitializeBetas.
        /// </summary>
        private void Constrain(double[] adUtilities, ref double[] adConstrainedUtilities)
        {
            adUtilities.CopyTo(adConstrainedUtilities, 0);
            if (IData.Constraints == null || IData.Constraints.Length == 0)
                return;

            // The group map is built on the first call that has constraints.
            if (lstFirstColumnInGroup.Count == 0)
                ComputeFirstColumnInGroup();
            double epsilon = 0.0001;
            int iLimit = 10000;
            int count;
            for (count = 0; count < iLimit; count++)
            {
                bool bChange = false;
                for (int c = 0; c < IData.Constraints.Length; c++)
                {
                    int iLesserTask = IData.Constraints[c][0];
                    int iGreaterTask = IData.Constraints[c][1];
                    // A negative first index: the variable at the second index must not be
                    // positive. If it is, say 0.6, it becomes 0.2999 and 0.3001 is subtracted from
                    // |first index| columns starting at the first column of its group.
                    if (iLesserTask < 0)
                    {
                        if (adConstrainedUtilities[iGreaterTask] > 0)
                        {
                            bChange = true;
                            double mean = (adConstrainedUtilities[iGreaterTask] / 2 + epsilon);
                            adConstrainedUtilities[iGreaterTask] = adConstrainedUtilities[iGreaterTask] / 2 - epsilon;
                            int iStart = lstFirstColumnInGroup[iGreaterTask];
                            for (int t = iStart; t < iStart + Math.Abs(iLesserTask); t++)
                            {
                                adConstrainedUtilities[t] -= mean;
                            }
                        }
                    }
                    else if (iGreaterTask == Int32.MaxValue)
                    {
                        // Int32.MaxValue as the second index: the variable at the first index may
                        // not be negative and is clamped to 0.
                        if (adConstrainedUtilities[iLesserTask] < 0)
                        {
                            bChange = true;
                            adConstrainedUtilities[iLesserTask] = 0;
                        }
                    }
                    else if (iGreaterTask == Int32.MinValue)
                    {
                        // Int32.MinValue as the second index: the variable may not be positive and
                        // is clamped to 0.
                        if (adConstrainedUtilities[iLesserTask] > 0)
                        {
                            bChange = true;
                            adConstrainedUtilities[iLesserTask] = 0;
                        }
                    }
                    else if (iGreaterTask < 0)
                    {
                        // Any other negative second index: the variable at the first index must
                        // not be negative. If it is, say -0.6, it becomes -0.2999 and the |second
                        // index| columns from its group's first column each rise by 0.3001.
                        if (adConstrainedUtilities[iLesserTask] < 0)
                        {
                            bChange = true;
                            double dMean = adConstrainedUtilities[iLesserTask] / 2 - epsilon;
                            adConstrainedUtilities[iLesserTask] = adConstrainedUtilities[iLesserTask] / 2 + epsilon;
                            int iStart = lstFirstColumnInGroup[iLesserTask];
                            for (int t = iStart; t < iStart + Math.Abs(iGreaterTask); t++)
                            {
                                adConstrainedUtilities[t] -= dMean;
                            }
                        }
                    }
                    else
                    {
                        // Plain pair: the first variable must be at least the second. If not, both
                        // move to their mean split by epsilon, e.g. 0.2 and 0.5 become 0.3501 and
                        // 0.3499.
                        if (adConstrainedUtilities[iLesserTask] < adConstrainedUtilities[iGreaterTask])
                        {
                            bChange = true;
                            double dMean = (adConstrainedUtilities[iLesserTask] + adConstrainedUtilities[iGreaterTask]) / 2;
                            adConstrainedUtilities[iLesserTask] = dMean + epsilon;
                            adConstrainedUtilities[iGreaterTask] = dMean - epsilon;
                        }
                    }
                }
                if (bChange == false)
                {
                    break;
                }
            }
            // Reaching the limit means the last pass still changed something.
            if (count == iLimit)
            {
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
            }
        }

        /// <summary>
        /// Walks the group sizes and records, for every column, the index where its group begins.
        /// </summary>
        private void ComputeFirstColumnInGroup()
        {
            int iCurrent = 0;
            foreach (int g in IData.VariableGroups)
            {
                for (int i = 0; i < g; i++)
                {
                    lstFirstColumnInGroup.Add(iCurrent);
                }
                iCurrent += g;
            }
        }

        #region IHBUtilities Members

        public void Reset()
        {
        }

        /// <summary>
        /// These members read IData and IDraws, which only Estimate sets, so they must not be
        /// called before it.
        /// </summary>
        public int GetNumRespondents()
        {
            return IData.NumRespondents;
        }

        public int GetNumDraws()
        {
            return IData.NumDrawsToSave;
        }

        /// <summary>
        /// iDraw ranges over 0 to NumDrawsToSave - 1, the slots filled during saved iterations.
        /// </summary>
        public void GetDraw(int iResp, int iDraw, ref double dRLH, ref double[] adUtils)
        {
            IDraws.Get(iResp, iDraw, ref dRLH, ref adUtils);
        }

        /// <summary>
        /// Returns the field's array itself, not a copy, holding the mean from the final sweep;
        /// changes the caller makes show up in the engine's field.
        /// </summary>
        public double[] GetMeanConstrainedBeta()
        {
            return m_adMeanConstrainedBetas;
        }

        #endregion

        /// <summary>
        /// Scratch buffers for ComputeBetas; aadCovariances holds the Cholesky factor of the
        /// proposal covariance from the start of each sweep.
        /// </summary>
        private struct ComputeBetasHelpers
        {
            public double[,] aadCovariances;
            public double[] adBetas;
            public double[] adNewBetas;
            public double[] adBetaDeltas;
            public double[] adConstrainedBetas;
            public double[] adConstrainedNewBetas;
            public double[] adSumBeta;
            public double[] adSumBeta2;
            public double[] adZ;
        }

        /// <summary>
        /// Scratch for ComputeLambda: aadCovariances accumulates the scale matrix and then holds
        /// the factor of its inverse, and adTemp holds first each residual and then each normal
        /// draw.
        /// </summary>
        private struct ComputeLambdaHelpers
        {
            public double[,] aadCovariances;
            public double[] adBetas;
            public double[] adTemp;
            public double[] adZ;
        }

        /// <summary>
        /// Utilities of the alternatives in the task being scored, shifted by their maximum.
        /// </summary>
        private struct ComputeLogLikelihoodHelpers
        {
            public double[] adXBeta;
        }

        /// <summary>
        /// Residual of betas from Z Theta for the prior quadratic form.
        /// </summary>
        private struct ComputeLogPriorBetaHelpers
        {
            public double[] adTemp;
        }

        /// <summary>
        /// Scratch for the Theta steps; within one call mtrxV holds the precision, then its
        /// inverse, then that inverse's Cholesky factor.
        /// </summary>
        private struct ComputeThetaHelpers
        {
            public double[] adBetas;
            public double[] adZ;
            public double[,] mtrxV;
            public double[] adLambdaInvBeta;
            public double[] adZpLambdaInvBeta;
            public double[] adSumZpLambdaInvBStar;
            public double[] adU;
            public double[] adTheta;
        }

        /// <summary>
        /// Current statistics and their running averages, shown in progress and the log; values
        /// persist across iterations so the moving averages carry over.
        /// </summary>
        private struct ReportingHelpers
        {
            public double dPercentCertainty;
            public double dAvgPercentCertainty;
            public double dTotalRLH;
            public double dAvgTotalRLH;
            public double dAvgVariance;
            public double dAvgAvgVariance;
            public double dParameterRMS;
            public double dAvgParameterRMS;
        }
    }
}
