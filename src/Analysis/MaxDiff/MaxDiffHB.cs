using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BRASATEC.Analysis.HB;
using BRASATEC.Data;

namespace BRASATEC.Analysis.MaxDiff
{
	/// <summary>
	/// Hierarchical Bayes estimation engine for MaxDiff data
	/// </summary>
	public class MaxDiffHB : IHBUtilities
	{
		private IMaxDiffDataProvider DataProvider = null;
		private IHBSettings Settings = null;
		private ICurrentBetas CurBeta = null;
		private ICumulativeBetas CumBeta = null;
		private MultivariateNormals normals = null;
		private MTRandomGenerator rand = new BRASATEC.Data.MTRandomGenerator();
		private double dTotalNullLogLikelihood = 0.0;
		private int iTotalTasks = 0;
		private int iNumCovariates = 0;
		private int iVariablesByCovariates = 0;
		private double[][] mtrxPriorCovariance = null;
		private double[][] mtrxPriorThetaVariancesInverse = null;
		private double[][] mtrxZpZ = null;
		private double dTotalLogLikelihood = 0;
		private int iCurrentDraw = 0;
		private double dJumpSize = 0.0;
		private double dAcceptance = 0.0;
		private double[] adSumBetas = null;
		private double[] adMeanConstrainedBetas = null;
		private double[] adZTheta = null;
		private double[][] mtrxTheta = null;
		private double[][] mtrxLambda = null;
		private double[][] mtrxLambdaInverse = null;
		private ReportingHelpers oReportingHelpers;
		private ComputeBetasHelpers oComputeBetasHelpers;
		private ComputeLogLikelihoodHelpers oComputeLogLikelihoodHelpers;
		private ComputeLogPriorBetaHelpers oComputeLogPriorBetaHelpers;
		private ComputeThetaHelpers oComputeThetaHelpers;
		private ComputeLambdaHelpers oComputeLambdaHelpers;

		private MaxDiffHB()
		{
		}

		/// <summary>
		/// Perform an estimation of MaxDiff data using hierarchical Bayes
		/// </summary>
		public static EstimationResult Estimate(IMaxDiffDataProvider provider, IHBSettings settings, IHBProgress progress, ref IHBUtilities utilities, ref int iTotalIterations, ref double dFit, ref double dIterationsPerSecond, ref string strResults)
		{
			// The instance is handed back through the ref parameter before estimation runs, so the
			// caller gets it even when the run is canceled or fails.
			MaxDiffHB c = new MaxDiffHB();
			utilities = c;
			return c.Estimate(provider, settings, progress, ref iTotalIterations, ref dFit, ref dIterationsPerSecond, ref strResults);
		}

		/// <summary>
		/// Perform an estimation of MaxDiff data using hierarchical Bayes
		/// </summary>
		private EstimationResult Estimate(IMaxDiffDataProvider provider, IHBSettings settings, IHBProgress progress, ref int iTotalIterations, ref double dFit, ref double dIterationsPerSecond, ref string strResults)
		{
			this.DataProvider = provider;
			this.Settings = settings;

			try
			{
				if (progress != null)
				{
					progress.SetStatusMessage("Preparing for estimation...", 0);
				}


                int randomSeed = Settings.RandomSeed;

                if (randomSeed == 0)
                {
                    // A seed of 0 means "pick one": the clock ticks give a seed from 1 to 10000,
                    // so the seed passed on is never 0.
                    randomSeed = Convert.ToInt32(DateTime.Now.Ticks % 10000) + 1;
                }

				rand.Seed(randomSeed);


				//
				//  Compute the number of covariates, taking in the intercept
				//
				iNumCovariates = Settings.UseCovariates ? Settings.Covariates.Length : 1;
				// The size of the stacked theta vector. For example, 6 items and 3 covariates give
				// 18 entries.
				iVariablesByCovariates = this.DataProvider.VariableCount * iNumCovariates;
				// Order matters: InitializeTheta allocates mtrxZpZ and mtrxTheta, and
				// InitializeBetas fills mtrxZpZ and sets up mtrxLambda.
				InitializeMembers();
				InitializePriorCovarianceMatrix();
				InitializeTheta();
				InitializeBetas();

				//
				//  Determine total iteration count
				//
				dJumpSize = 0.1;
				// For example, 10000 burn-in iterations plus 1000 saved draws with a skip of 10
				// give 20000 iterations in all.
				iTotalIterations = Settings.BurnInIterations + Settings.NumDrawsToSave * Settings.SkipDraws;

				if (progress != null)
				{
					//
					//  Starts iteration counter
					//
					progress.Start();
					progress.SetGraphXScale(Settings.BurnInIterations, iTotalIterations);
                    progress.SetGraphLegendText("Score Estimates", "Iterations", "Item Scores");
                    progress.SetVariableLabels(provider.ItemLabels.Where((s, i) => i < provider.VariableCount).ToArray());
				}

				StringBuilder text = new StringBuilder();

				text.AppendLine("Preliminary iterations               {0,8}", Settings.BurnInIterations);
				text.AppendLine("Draws used per respondent            {0,8}", Settings.NumDrawsToSave);
				text.AppendLine("Skip factor for draws used           {0,8}", Settings.SkipDraws);
				text.AppendLine("Total iterations                     {0,8}", iTotalIterations);
				text.AppendLine("Number of respondents                {0,8}", DataProvider.RespondentCount);

                if (DataProvider.AnchorMethod == AnchorMethod.DualResponse ||
                    DataProvider.AnchorMethod == AnchorMethod.Both)
				{
					text.AppendLine("Data contains dual response anchoring");
				}
                if (DataProvider.AnchorMethod == AnchorMethod.DirectBinary ||
                    DataProvider.AnchorMethod == AnchorMethod.Both)
				{
					text.AppendLine("Data contains direct binary anchoring");
				}
				if (Settings.UseCovariates)
				{
					text.AppendLine("Number of covariates                 {0,8}", iNumCovariates);
				}

				if (Settings.Constraints != null && Settings.Constraints.Length > 0)
				{
					text.AppendLine("Constraints in use                   {0,8}", Settings.Constraints.Length);
				}
				else
				{
					text.AppendLine("No constraints in use");
				}

				//
				//  Loop through each iteration
				//
				{
					double[] adGraphedBetas = new double[this.DataProvider.VariableCount];
					iCurrentDraw = 0;
					bool bDrawing = false;
					bool bFirstRLH = true;
					bool bFirstBeta = true;
					DateTime tickStart = DateTime.Now;
					int iIteration;

					for (iIteration = 1; iIteration <= iTotalIterations; iIteration++)
					{
						// Once past burn-in this stays true for the rest of the run.
						bDrawing = bDrawing || (iIteration > Settings.BurnInIterations);

						// SkipDraws must not be 0. A modulo by zero throws, and the general catch
						// below reports it as an error.
						bool bSaveThisDraw = (iIteration % Settings.SkipDraws == 0);

						// Draws are stored only after burn-in, and then only on every SkipDraws-th
						// iteration. The flag is also used before burn-in, for the statistics
						// display.
						ComputeBetas(bDrawing && bSaveThisDraw);
						// Step order: betas use the previous lambda and theta, lambda uses the new
						// betas and the previous theta, and theta uses the new lambda inverse.
						ComputeLambda();
						if (Settings.UseCovariates)
						{
							ComputeThetaWithCovariates();
						}
						else
						{
							ComputeTheta();
						}

						//
						//  Compute results and send to the progress indicator
						//
						if (bDrawing)
						{
							if (bSaveThisDraw)
							{
								iCurrentDraw++;
							}
						}

						// Root likelihood is the geometric mean probability per task, exp(total
						// log-likelihood / tasks). For example, -1386 over 1000 tasks gives 0.25.
						// With no tasks this divides by zero.
						oReportingHelpers.dTotalRLH = Math.Exp(dTotalLogLikelihood / iTotalTasks);

						if (bFirstRLH)
						{
							bFirstRLH = false;
							oReportingHelpers.dAvgTotalRLH = oReportingHelpers.dTotalRLH;
						}
						else
						{
							// Exponential smoothing with weight 0.01, so the fit shown averages
							// over roughly the last hundred iterations.
							oReportingHelpers.dAvgTotalRLH = 0.99 * oReportingHelpers.dAvgTotalRLH + 0.01 * oReportingHelpers.dTotalRLH;
						}

						if (progress != null)
						{
							if (bSaveThisDraw)
							{
								var statistics = new StringBuilder(text.ToString());

								statistics.AppendLine();
								statistics.AppendLine("Iteration                            {0,8}", iIteration);
								statistics.AppendLine("Measure of fit                       {0,8:F3}", oReportingHelpers.dAvgTotalRLH);

								if (iIteration > 1)
								{
									TimeSpan tsSoFar = DateTime.Now - tickStart;
									// iIteration > 1 keeps this from dividing by a near-zero
									// elapsed time on the first pass.
									double dbIterationsPerSecond = iIteration / tsSoFar.TotalSeconds;
									int iSecondsRemaining = Convert.ToInt32((iTotalIterations - iIteration) / dbIterationsPerSecond);
									
									statistics.AppendLine();
									statistics.AppendLine("Iterations/Sec                       {0,8:F2}", dbIterationsPerSecond);
									statistics.AppendLine("Time Elapsed              {0,19:g}", tsSoFar.ToHourlyTimeString());
									statistics.AppendLine("Time Remaining            {0,19:g}", TimeSpan.FromSeconds(iSecondsRemaining).ToHourlyTimeString());
								}
								progress.SetGraphStatistics(statistics.ToString());
							}

							//
							//  Graphing
							//
							if (iIteration % this.Settings.SkipGraph == 0)
							{
								if (this.Settings.GraphData == GraphData.Normal)
								{
									// Both curves get the zero-centered per-iteration mean of the
									// constrained betas, so the graph shows relative scores.
									progress.AddGraphUtilities(iIteration, adMeanConstrainedBetas.ZeroCenter().ToArray(), adMeanConstrainedBetas.ZeroCenter().ToArray());
								}
								else
								{
									if (bFirstBeta)
									{
										bFirstBeta = false;
										adMeanConstrainedBetas.CopyTo(adGraphedBetas, 0);
									}
									else
									{
										for (int iBeta = 0; iBeta < DataProvider.VariableCount; iBeta++)
										{
											// Same 0.99/0.01 smoothing as the fit, applied to the
											// graphed item means.
											adGraphedBetas[iBeta] = adGraphedBetas[iBeta] * 0.99 + adMeanConstrainedBetas[iBeta] * 0.01;
										}
									}
									progress.AddGraphUtilities(iIteration, adGraphedBetas.ZeroCenter().ToArray(), adGraphedBetas.ZeroCenter().ToArray());
								}
							}

							progress.SetStatusMessage(String.Format("Iteration {0} of {1}", iIteration, iTotalIterations), iIteration / (double)iTotalIterations);
							if (progress.CheckForCancel())
							{
								// The catch below turns this into a Cancel result rather than an
								// Error.
								throw new OperationCanceledException();
							}
						}

						//
						//  Here, we hill-climb by the acceptance rate over all respondents
						//
						if (dAcceptance > Settings.TargetAcceptance)
						{
							dJumpSize *= 1.1;
						}
						if (dAcceptance < Settings.TargetAcceptance)
						{
							dJumpSize *= 0.9;
						}

						if (dJumpSize < 0)
						{
							dJumpSize = 0.01;
						}
					}

					dFit = oReportingHelpers.dAvgTotalRLH;

					//
					//  Timing information
					//
					TimeSpan ts = System.DateTime.Now - tickStart;
					// After the loop iIteration is one past iTotalIterations, so the rate counts
					// that extra step.
					dIterationsPerSecond = iIteration / ts.TotalSeconds;
				}


				if (progress != null)
				{
					progress.SetStatusMessage("Finished", 1);
					// The display waits for close before it is told the final result.
					progress.WaitForClose();
					progress.Finished(EstimationResult.Success);
				}
			}
			catch (OperationCanceledException)
			{
				if (progress != null)
				{
					progress.SetStatusMessage("Estimation was canceled.", 0);
					progress.Finished(EstimationResult.Canceled);
				}

				return EstimationResult.Canceled;
			}
			catch (Exception x)
			{
				// strResults carries the message only on error. The success path leaves it
				// untouched.
				strResults = "Error: " + x.Message;
				
				if (progress != null)
				{
					progress.SetStatusMessage(strResults, 0);
					progress.Finished(EstimationResult.Failure);
				}

				return EstimationResult.Failure;
			}

			return EstimationResult.Success;
		}

		/// <summary>
		/// Initialize all member variables, including memory allocations
		/// </summary>
		private void InitializeMembers()
		{
			// Respondent betas start as zeros and are set in InitializeBetas.
			CurBeta = CurrentBetas.Create(DataProvider.RespondentCount, iNumCovariates, DataProvider.VariableCount);
			CumBeta = CumulativeBetas.Create(DataProvider.RespondentCount, DataProvider.VariableCount);

			normals = new MultivariateNormals(rand);

			//  Temporary allocation, values will be set in InitializeBetas
			mtrxLambda = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount);
			mtrxLambdaInverse = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount);
			adSumBetas = new double[DataProvider.VariableCount];
			adMeanConstrainedBetas = new double[DataProvider.VariableCount];

			//  Allocate temp pre-allocated memory containers for ComputeBetas
			oComputeBetasHelpers.aadCovariances = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount);
			oComputeBetasHelpers.adZ = new double[iNumCovariates];
			oComputeBetasHelpers.adBetas = new double[DataProvider.VariableCount];
			oComputeBetasHelpers.adNewBetas = new double[DataProvider.VariableCount];
			oComputeBetasHelpers.adBetaDeltas = new double[DataProvider.VariableCount];
			oComputeBetasHelpers.adConstrainedBetas = new double[DataProvider.VariableCount];
			oComputeBetasHelpers.adConstrainedNewBetas = new double[DataProvider.VariableCount];
			oComputeBetasHelpers.adSumBeta = new double[DataProvider.VariableCount];
			oComputeBetasHelpers.adSumBetaSquared = new double[DataProvider.VariableCount];

			//  Allocate temp pre-allocated memory containers for ComputeLogPriorBeta
			oComputeLogPriorBetaHelpers.adTemp = new double[DataProvider.VariableCount];

			//  Allocate temp pre-allocated memory containers for ComputeLambda
			oComputeLambdaHelpers.aadCovariances = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount);
			oComputeLambdaHelpers.adBetas = new double[DataProvider.VariableCount];
			oComputeLambdaHelpers.adTemp = new double[DataProvider.VariableCount];
		}

		/// <summary>
		/// Initialize the prior covariance
		/// </summary>
		private void InitializePriorCovarianceMatrix()
		{
			//
			//  Identity matrix of huge covariance
			//
			mtrxPriorCovariance = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount);
			for (int iParam = 0; iParam < DataProvider.VariableCount; iParam++)
			{
				mtrxPriorCovariance[iParam][iParam] = Settings.PriorVariance;
			}
			for (int iParam1 = 0; iParam1 < DataProvider.VariableCount; iParam1++)
			{
				for (int iParam2 = 0; iParam2 < DataProvider.VariableCount; iParam2++)
				{
					// The diagonal prior variance is scaled by (variables + prior degrees of
					// freedom). For example, 5 items, variance 2 and 5 degrees of freedom give 20.
					// Off-diagonals stay 0.
					mtrxPriorCovariance[iParam1][iParam2] *= DataProvider.VariableCount + Settings.PriorDegreesOfFreedom;
				}
			}
		}

		/// <summary>
		/// Initialize theta
		/// </summary>
		private void InitializeTheta()
		{
			double[][] mtrxPriorThetaVariances = ArrayExtensions.AllocateMatrix<double>(iVariablesByCovariates);
			for (int i = 0; i < iVariablesByCovariates; i++)
			{
				// Theta gets a diffuse prior: independent with variance 100, so its inverse is
				// 0.01 on the diagonal.
				mtrxPriorThetaVariances[i][i] = 100;
			}
			mtrxPriorThetaVariancesInverse = MatrixMath.Inverse(mtrxPriorThetaVariances);

			mtrxZpZ = ArrayExtensions.AllocateMatrix<double>(iNumCovariates);
			adZTheta = new double[DataProvider.VariableCount];
			mtrxTheta = ArrayExtensions.AllocateMatrix<double>(iNumCovariates, DataProvider.VariableCount);

			//  Allocate temp pre-allocated memory containers for ComputeTheta
			oComputeThetaHelpers.adBetas = new double[DataProvider.VariableCount];
			oComputeThetaHelpers.adZ = new double[iNumCovariates];
			oComputeThetaHelpers.mtrxV = ArrayExtensions.AllocateMatrix<double>(DataProvider.VariableCount * iNumCovariates);
			oComputeThetaHelpers.adSumZpLambdaInvBStar = new double[DataProvider.VariableCount * iNumCovariates];
			oComputeThetaHelpers.adLambdaInvBeta = new double[DataProvider.VariableCount];
			oComputeThetaHelpers.adU = new double[DataProvider.VariableCount * iNumCovariates];
			oComputeThetaHelpers.adTheta = new double[DataProvider.VariableCount * iNumCovariates];

			//  Allocate temp pre-allocated memory containers for ComputeLambda
			oComputeLambdaHelpers.adZ = new double[iNumCovariates];
		}

		/// <summary>
		/// Initialize all data struction related to beta
		/// </summary>
		private void InitializeBetas()
		{
			//
			//  Initialize lambda and lambda inverse to uniform scales.  We don't need the inverse, but
			//  it is done here as a double-check before starting
			//
			ArrayExtensions.InitializeZero(mtrxLambda);
			for (int iParam = 0; iParam < DataProvider.VariableCount; iParam++)
			{
				mtrxLambda[iParam][iParam] = 1.0;
			}
			// With lambda equal to the identity, this inverse is the identity too.
			mtrxLambdaInverse = MatrixMath.Inverse(mtrxLambda);

			ArrayExtensions.InitializeZero(mtrxZpZ);

			//
			//  First we need to go through and count the total number of tasks
			//  and the total log likelihood with null model and set up betas
			//  to do a 0 utility.  This is to make relative log likelihood
			//
			double[] adZ = null;
			double[] tempBetas = new double[DataProvider.VariableCount];

			// The null model's zero betas go through the same constraints as the draws.
			Constrain(tempBetas, ref tempBetas);

			dTotalNullLogLikelihood = 0.0;
			iTotalTasks = 0;


            for (int i = 0; i < DataProvider.RespondentCount; i++)
            {
                BuildRespondent r = DataProvider.GetRespondent(i);

                if (r.Demographics == null ||
                    r.Demographics.Length == 0)
                {
                    // A respondent without demographics uses the intercept alone and adds only to
                    // the [0][0] cell. Demographics, when present, must hold at least
                    // iNumCovariates values.
                    adZ = new double[] { 1 };
                    mtrxZpZ[0][0] += 1;
                }
                else
                {
                    adZ = r.Demographics;
                    for (int iCovariate1 = 0; iCovariate1 < iNumCovariates; iCovariate1++)
                    {
                        for (int iCovariate2 = 0; iCovariate2 < iNumCovariates; iCovariate2++)
                        {
                            mtrxZpZ[iCovariate1][iCovariate2] += adZ[iCovariate1] * adZ[iCovariate2];
                        }
                    }
                }

                iTotalTasks += r.Tasks.Length;

                double dSumLogLikelihood = 0.0;

                for (int t = 0; t < r.Tasks.Length; t++)
                {
                    // Every task's design matrix must have one column per item, or the run stops
                    // with an error.
                    if (DataProvider.VariableCount != r.Tasks[t].X.ColumnCount())
                    {
                        throw new Exception(String.Format("For respondent {0}, the data file has a different number of variables ({1}) than the project specifies ({2}).", r.ID, r.Tasks[t].X.ColumnCount(), DataProvider.VariableCount));
                    }

                    dSumLogLikelihood += ComputeLogLikelihood(r.Tasks[t].X, r.Tasks[t].Y, tempBetas);
                    // Under equal choice probabilities each task contributes -log(rows). For
                    // example, 4 alternatives give -1.386.
                    dTotalNullLogLikelihood -= Math.Log(r.Tasks[t].X.RowCount());
                }

                //  Initialize the current betas to 0 for all respondents to see how well they do relative to the segment
                //  As we iterate, this part will change
                CurBeta.Set(i, dSumLogLikelihood, adZ, tempBetas);
            }
        }

        /// <summary>
        /// Compute beta.  If bSaveThisDraw is true, this beta will be saved for averaging later.
        /// </summary>
        private void ComputeBetas(bool bSaveThisDraw)
        {
            // Reset the total log likelihood to be computed in a moment and the acceptance to 0 too
            dTotalLogLikelihood = 0.0;
            dAcceptance = 0.0;

            // Add the jump size and lambda matrices to generate the covariances
            for (int i = 0; i < DataProvider.VariableCount; i++)
            {
                for (int j = 0; j < DataProvider.VariableCount; j++)
                {
                    // The proposal covariance is the jump size times lambda. This is rebuilt each
                    // iteration because both can change.
                    oComputeBetasHelpers.aadCovariances[i][j] = dJumpSize * mtrxLambda[i][j];
                }
            }

            // Compute the Cholesky decomposition only once
            oComputeBetasHelpers.aadCovariances = MatrixMath.Cholesky(oComputeBetasHelpers.aadCovariances);

            ArrayExtensions.InitializeZero(adSumBetas);
            ArrayExtensions.InitializeZero(adMeanConstrainedBetas);

            //  Loop through all respondents
            for (int iRespondent = 0; iRespondent < DataProvider.RespondentCount; iRespondent++)
            {
                BuildRespondent r = DataProvider.GetRespondent(iRespondent);

                double dOldLogLikelihood = 0.0;
                CurBeta.Get(iRespondent, ref dOldLogLikelihood, ref oComputeBetasHelpers.adZ, ref oComputeBetasHelpers.adBetas);

                ArrayExtensions.InitializeZero(adZTheta);
                for (int i = 0; i < iNumCovariates; i++)
                {
                    for (int j = 0; j < DataProvider.VariableCount; j++)
                    {
                        // adZTheta = z'·Theta, this respondent's population mean. It must be set
                        // before ComputeLogPriorBeta, which reads it.
                        adZTheta[j] += oComputeBetasHelpers.adZ[i] * mtrxTheta[i][j];
                    }
                }

                //  Generate the delta used to jump the previous beta to the new one.
                //  We know the covariance is based on Lambda and the jump size
                //  This is a multivariate normal with a mean of 0
                normals.DrawNormalVector(ref oComputeBetasHelpers.adBetaDeltas, oComputeBetasHelpers.aadCovariances);

                //  Compute the new betas 
                for (int i = 0; i < DataProvider.VariableCount; i++)
                {
                    oComputeBetasHelpers.adNewBetas[i] = oComputeBetasHelpers.adBetas[i] + oComputeBetasHelpers.adBetaDeltas[i];
                }

                //  Now, we compute the log likelihood. This is sum(log(pj^xij)), where
                //  pj = exp(beta*x_ij) / sum(exp(beta*x_ij)).  Here, we compute the constrained
                //  beta, used in the computation of logLH and the LL version of jeffreys prior
                Constrain(oComputeBetasHelpers.adBetas, ref oComputeBetasHelpers.adConstrainedBetas);
                // Likelihoods use constrained betas, while the prior and the random walk use the
                // unconstrained ones.
                Constrain(oComputeBetasHelpers.adNewBetas, ref oComputeBetasHelpers.adConstrainedNewBetas);

                double dNewLogLikelihood = 0;
                foreach (var task in r.Tasks)
                {
                    dNewLogLikelihood += ComputeLogLikelihood(task.X, task.Y, oComputeBetasHelpers.adConstrainedNewBetas);
                }

                //  Now, we compute the log of the prior from MNL probability computation.
                //  The LL of jeffreys prior is the LL of the constrained betas, which we already
                //  have computed.  Therefore, simply add that LL to the LL of the old beta computed above and
                //  the new one to build the numerator and the denominator.
                double dOldLogPriorBeta = ComputeLogPriorBeta(oComputeBetasHelpers.adBetas);
                double dProb = 0;
                double dNewLogPriorBeta = ComputeLogPriorBeta(oComputeBetasHelpers.adNewBetas);


                //  Computation of the acceptance probability for the two candidates
                double dLogBeta = dOldLogLikelihood;
                // Metropolis acceptance ratio: the exponent of the new minus the old log
                // posterior. A ratio of 1 or more is always accepted.
                dProb = Math.Exp(dNewLogLikelihood + dNewLogPriorBeta - (dOldLogLikelihood + dOldLogPriorBeta));

                if (rand.NextDouble(1.0) <= dProb)
                {
                    dLogBeta = dNewLogLikelihood;
                    dAcceptance += 1;
                    oComputeBetasHelpers.adNewBetas.CopyTo(oComputeBetasHelpers.adBetas, 0);
                    oComputeBetasHelpers.adConstrainedNewBetas.CopyTo(oComputeBetasHelpers.adConstrainedBetas, 0);
                    // Only accepted moves update the stored betas and log-likelihood. On
                    // rejection, the old values carry over to the next iteration.
                    CurBeta.Set(iRespondent, dNewLogLikelihood, oComputeBetasHelpers.adBetas);
                }
                dTotalLogLikelihood += dLogBeta;

                //  Add up our beta values and the constrained beta values to get the means
                //  Save the pre-constrained beta here, since this is the distribution we want
                for (int j = 0; j < DataProvider.VariableCount; j++)
                {
                    // Unconstrained sums feed ComputeTheta. Constrained sums become the mean that
                    // is graphed.
                    adSumBetas[j] += oComputeBetasHelpers.adBetas[j];
                    adMeanConstrainedBetas[j] += oComputeBetasHelpers.adConstrainedBetas[j];
                }


                //  If this is a draw to be used, save this current beta
                if (bSaveThisDraw)
                {
                    double dRLH = 0;
                    if (r.Tasks.Length > 0)
                    {
                        // Per-respondent RLH. For example, a log-likelihood of -2.772 over 2 tasks
                        // gives exp(-1.386) = 0.25. With no tasks it stays 0.
                        dRLH = Math.Exp(dLogBeta / r.Tasks.Length);
                    }

                    CumBeta.Add(iRespondent, dRLH, oComputeBetasHelpers.adConstrainedBetas, false);
                }
            }

            //
            //  Compute the mean of each utility by dividing the respondent summation by the total number of respondents
            //
            if (DataProvider.RespondentCount > 0)
            {
                for (int j = 0; j < DataProvider.VariableCount; j++)
                    adMeanConstrainedBetas[j] /= DataProvider.RespondentCount;
                dAcceptance /= DataProvider.RespondentCount;
            }
        }

        /// <summary>
        /// Compute the log likelihood per row
        /// </summary>
        private double ComputeLogLikelihood(double[][] aadX, double[] adY, double[] adBetas)
        {
            int iRows = aadX.RowCount();
            int iCols = aadX.ColumnCount();

            oComputeLogLikelihoodHelpers.adXBeta = MatrixMath.Multiply(aadX, adBetas);

            // Softmax is unchanged by subtracting a constant. Subtracting the largest value keeps
            // exp from overflowing.
            double dLargestXBeta = oComputeLogLikelihoodHelpers.adXBeta.Max();

            // For stability, we have to subtract the largest xBeta from all other xBetas
            for (int i = 0; i < iRows; i++)
            {
                oComputeLogLikelihoodHelpers.adXBeta[i] -= dLargestXBeta;
            }

            double dTotal = 0;
            double dLHood = 1.0;

            for (int i = 0; i < iRows; i++)
            {
                // Y is the exponent, so rows with Y = 0 contribute a factor of 1 and only chosen
                // rows enter the product.
                dLHood *= Math.Pow(Math.Exp(oComputeLogLikelihoodHelpers.adXBeta[i]), adY[i]);
                dTotal += Math.Exp(oComputeLogLikelihoodHelpers.adXBeta[i]);
            }

            return Math.Log(dLHood / dTotal);
        }

        /// <summary>
        /// Computing the log prior from an MNL
        /// </summary>
        private double ComputeLogPriorBeta(double[] adBetas)
        {
            for (int i = 0; i < DataProvider.VariableCount; i++)
            {
                oComputeLogPriorBetaHelpers.adTemp[i] = adBetas[i] - adZTheta[i];
            }

            double dLLProb = 0.0;
            double dTempParam = 0.0;
            double[] adLambdaRow = null;

            for (int i = 0; i < DataProvider.VariableCount; i++)
            {
                dTempParam = oComputeLogPriorBetaHelpers.adTemp[i];
                adLambdaRow = mtrxLambdaInverse[i];
                for (int j = 0; j < DataProvider.VariableCount; j++)
                {
                    dLLProb += dTempParam * oComputeLogPriorBetaHelpers.adTemp[j] * adLambdaRow[j];
                }
            }

            // This is the normal log density of (beta - z'Theta) with covariance lambda, without
            // its constant term. Constants cancel in the acceptance ratio.
            return dLLProb * -0.5;
        }

        /// <summary>
        /// Compute theta, assuming no covariates
        /// </summary>
        private void ComputeTheta()
        {
            //  Compute V
            for (int paramRow = 0; paramRow < DataProvider.VariableCount; paramRow++)
            {
                for (int paramCol = 0; paramCol < DataProvider.VariableCount; paramCol++)
                {
                    // V = (N·Λ⁻¹ + prior⁻¹)⁻¹ and U = V·Λ⁻¹·Σβ, the conjugate normal update for
                    // the population mean.
                    oComputeThetaHelpers.mtrxV[paramRow][paramCol] = mtrxLambdaInverse[paramRow][paramCol] * DataProvider.RespondentCount + mtrxPriorThetaVariancesInverse[paramRow][paramCol];
                }
            }
            oComputeThetaHelpers.mtrxV = MatrixMath.Inverse(oComputeThetaHelpers.mtrxV);

            //  Compute U
            oComputeThetaHelpers.adLambdaInvBeta = MatrixMath.Multiply(mtrxLambdaInverse, adSumBetas);
            oComputeThetaHelpers.adU = MatrixMath.Multiply(oComputeThetaHelpers.mtrxV, oComputeThetaHelpers.adLambdaInvBeta);

            //  Calculate theta from a multivariate normal with mean U and variance V
            oComputeThetaHelpers.mtrxV = MatrixMath.Cholesky(oComputeThetaHelpers.mtrxV);
            normals.DrawNormalVector(ref oComputeThetaHelpers.adTheta, oComputeThetaHelpers.adU, oComputeThetaHelpers.mtrxV);

            //  Without covariates, the theta are just the normal draws
            for (int paramRow = 0; paramRow < DataProvider.VariableCount; paramRow++)
            {
                mtrxTheta[0][paramRow] = oComputeThetaHelpers.adTheta[paramRow];
            }
        }

        /// <summary>
        /// Compute theta with covariates
        /// </summary>
        private void ComputeThetaWithCovariates()
        {
            //  Compute V.  This is the same as the beginning of the Train formulation, but with covariates
            oComputeThetaHelpers.mtrxV = MatrixMath.Kronecker(mtrxZpZ, mtrxLambdaInverse);
            for (int iRow = 0; iRow < iVariablesByCovariates; iRow++)
            {
                for (int iCol = 0; iCol < iVariablesByCovariates; iCol++)
                {
                    oComputeThetaHelpers.mtrxV[iRow][iCol] += mtrxPriorThetaVariancesInverse[iRow][iCol];
                }
            }
            oComputeThetaHelpers.mtrxV = MatrixMath.Inverse(oComputeThetaHelpers.mtrxV);

            //  Compute U.  This is part of the equation in TB, calculating the mean for a multivariate normal.  Remember that
            //  this covariate model is a multivariate extension of a regression.  In fact, with no covariates, this is exactly
            //  the regression equation.
            //
            ArrayExtensions.InitializeZero(oComputeThetaHelpers.adSumZpLambdaInvBStar);

            for (int iRespondent = 0; iRespondent < DataProvider.RespondentCount; iRespondent++)
            {
                CurBeta.Get(iRespondent, ref oComputeThetaHelpers.adZ, ref oComputeThetaHelpers.adBetas);

                //  [Lam^-1][B*]
                oComputeThetaHelpers.adLambdaInvBeta = MatrixMath.Multiply(mtrxLambdaInverse, oComputeThetaHelpers.adBetas);
                // z ⊗ Λ⁻¹β is laid out in the same covariate-major order as V.
                oComputeThetaHelpers.adZpLambdaInvBeta = MatrixMath.Kronecker(oComputeThetaHelpers.adZ, oComputeThetaHelpers.adLambdaInvBeta);
                for (int i = 0; i < iVariablesByCovariates; i++)
                {
                    oComputeThetaHelpers.adSumZpLambdaInvBStar[i] += oComputeThetaHelpers.adZpLambdaInvBeta[i];
                }
            }

            //  [Lam^-1][B*]
            oComputeThetaHelpers.adU = MatrixMath.Multiply(oComputeThetaHelpers.mtrxV, oComputeThetaHelpers.adSumZpLambdaInvBStar);

            //  Calculate theta from a multivariate normal with mean U and variance V
            oComputeThetaHelpers.mtrxV = MatrixMath.Cholesky(oComputeThetaHelpers.mtrxV);
            normals.DrawNormalVector(ref oComputeThetaHelpers.adTheta, oComputeThetaHelpers.adU, oComputeThetaHelpers.mtrxV);
            int iPosn = 0;
            for (int iCovariate = 0; iCovariate < iNumCovariates; iCovariate++)
            {
                for (int iVariable = 0; iVariable < DataProvider.VariableCount; iVariable++)
                {
                    mtrxTheta[iCovariate][iVariable] = oComputeThetaHelpers.adTheta[iPosn++];
                }
            }
        }

        /// <summary>
        /// Compute lambda
        /// </summary>
        private void ComputeLambda()
        {
            //  Since the prior covariance is not bloated by the number of tasks or respondents, it is a constant 
            //  (known as V) in the computation of the inverse Wishart parameterization.
            oComputeLambdaHelpers.aadCovariances = ArrayExtensions.Copy(mtrxPriorCovariance);

            //  W.col = W.col\Beta_i - Z_i * Theta_l
            //  W.col*W.col'is accumulated for each respondent, one hb_parms at a time
            double dZValue = 0.0;
            double[] adTemp = null;

            for (int iRespondent = 0; iRespondent < DataProvider.RespondentCount; iRespondent++)
            {
                CurBeta.Get(iRespondent, ref oComputeLambdaHelpers.adZ, ref oComputeLambdaHelpers.adTemp);

                //  We have the current betas and the covariates, now compute (b_j - Theta_j * z_j) 
                for (int i = 0; i < iNumCovariates; i++)
                {
                    dZValue = oComputeLambdaHelpers.adZ[i];
                    adTemp = mtrxTheta[i];
                    for (int j = 0; j < DataProvider.VariableCount; j++)
                    {
                        // Leaves the residual β_i − z_i'Θ in adTemp, overwriting that respondent's
                        // fetched betas in the helper buffer.
                        oComputeLambdaHelpers.adTemp[j] -= dZValue * adTemp[j];
                    }
                }

                //  (b_j - Theta_j * z_j) * (b_j - Theta_j * z_j)^T
                for (int i = 0; i < DataProvider.VariableCount; i++)
                {
                    dZValue = oComputeLambdaHelpers.adTemp[i];
                    adTemp = oComputeLambdaHelpers.aadCovariances[i];
                    for (int j = 0; j < DataProvider.VariableCount; j++)
                    {
                        adTemp[j] += dZValue * oComputeLambdaHelpers.adTemp[j];
                    }
                }
            }

            //  Invert and do a Chol decompose to prepare for normal distribution
            oComputeLambdaHelpers.aadCovariances = MatrixMath.Inverse(oComputeLambdaHelpers.aadCovariances);
            oComputeLambdaHelpers.aadCovariances = MatrixMath.Cholesky(oComputeLambdaHelpers.aadCovariances);

            //  Degrees of freedom is the total number of respondents, variables, and the prior degrees of
            //  freedom.
            int iTotalDFs = DataProvider.RespondentCount + DataProvider.VariableCount + Settings.PriorDegreesOfFreedom;

            ArrayExtensions.InitializeZero(mtrxLambdaInverse);

            // Summing outer products of iTotalDFs normal draws with the inverted scatter as
            // covariance gives a Wishart draw for Λ⁻¹. Lambda is then its inverse.
            for (int i = 0; i < iTotalDFs; i++)
            {
                normals.DrawNormalVector(ref oComputeLambdaHelpers.adTemp, oComputeLambdaHelpers.aadCovariances);

                for (int j = 0; j < DataProvider.VariableCount; j++)
                {
                    dZValue = oComputeLambdaHelpers.adTemp[j];
                    adTemp = mtrxLambdaInverse[j];
                    for (int k = 0; k < DataProvider.VariableCount; k++)
                    {
                        adTemp[k] += dZValue * oComputeLambdaHelpers.adTemp[k];
                    }
                }
            }

            mtrxLambda = MatrixMath.Inverse(mtrxLambdaInverse);
        }

        /// <summary>
        /// Form constraints, assumes the utilities are named exactly as they ordered in the file
        /// </summary>
        private void Constrain(double[] adUtilities, ref double[] adConstrainedUtilities)
        {
            // The input is copied first, so the unconstrained array is never changed. With no
            // constraints the copy is returned as is.
            adUtilities.CopyTo(adConstrainedUtilities, 0);

            //
            //  No constraints apply, so just return with no change to the data
            //
            if (Settings.Constraints == null ||
                Settings.Constraints.Length == 0)
            {
                return;
            }

            //
            //  This is the magic number used when the constraints are breached
            //
            double dValueToReassign = 0.0001;

            //
            //  We loop through the constraints, up to 10,000 times.  Each time, we do a check of
            //  all constraints.  If a pair is out of order, we set the values to be just above or
            //  just below the average of the two values and then repeat.
            //
            int i = 0;
            // At most 10000 full passes over the constraints. A pass with no change ends the loop
            // early.
            for (i = 0; i < 10000; i++)
            {
                bool bModifiedData = false;

                for (int iConstraint = 0; iConstraint < Settings.Constraints.Length; iConstraint++)
                {
                    //  Convenient variable names
                    int iConstraintVar1 = Settings.Constraints[iConstraint][0];
                    int iConstraintVar2 = Settings.Constraints[iConstraint][1];

                    //  Test for positivity
                    if (iConstraintVar2 == int.MaxValue)
                    {
                        if (adConstrainedUtilities[iConstraintVar1] < 0)
                        {
                            adConstrainedUtilities[iConstraintVar1] = dValueToReassign;
                            bModifiedData = true;
                        }
                    }

                    //  Test for negativity
                    else if (iConstraintVar2 == int.MinValue)
                    {
                        if (adConstrainedUtilities[iConstraintVar1] > 0)
                        {
                            adConstrainedUtilities[iConstraintVar1] = -1 * dValueToReassign;
                            bModifiedData = true;
                        }

                    }
                    //  Test for >
                    else if (adConstrainedUtilities[iConstraintVar1] < adConstrainedUtilities[iConstraintVar2])
                    {
                        bModifiedData = true;
                        double dAverage = (adConstrainedUtilities[iConstraintVar1] + adConstrainedUtilities[iConstraintVar2]) / 2;
                        // An out-of-order pair is split evenly around its average. For example,
                        // 1.0 < 2.0 becomes 1.5001 and 1.4999.
                        adConstrainedUtilities[iConstraintVar1] = dAverage + dValueToReassign;
                        adConstrainedUtilities[iConstraintVar2] = dAverage - dValueToReassign;
                    }
                }

                if (!bModifiedData)
                {
                    break;
                }
            }

            // i reaches 10000 only when no pass ended without changes.
            if (i == 10000)
            {
                throw new Exception("The constraints could not be satisfied.  Please try fewer constraints.");
            }
        }

        int IHBUtilities.RespondentCount
        {
            get { return DataProvider.RespondentCount; }
        }

        void IHBUtilities.GetUtilities(int idx, ref double dRLH, ref double[] adUtilities)
        {
            // Each call gets a fresh array, so callers can keep the result.
            adUtilities = new double[DataProvider.VariableCount];

            double[] adError = new double[DataProvider.VariableCount];

            // Returns the average over saved draws of constrained betas and RLH. The error output
            // is discarded.
            CumBeta.GetAverage(idx, ref dRLH, ref adUtilities, ref adError);
        }

        /// <summary>
        /// Buffers allocated once in InitializeMembers and reused for every respondent and
        /// iteration.
        /// </summary>
        private struct ComputeBetasHelpers
        {
            public double[][] aadCovariances;
            public double[] adBetas;
            public double[] adNewBetas;
            public double[] adBetaDeltas;
            public double[] adConstrainedBetas;
            public double[] adConstrainedNewBetas;
            public double[] adSumBeta;
            public double[] adSumBetaSquared;
            public double[] adZ;
        }

        private struct ComputeLambdaHelpers
        {
            public double[][] aadCovariances;
            public double[] adBetas;
            public double[] adTemp;
            public double[] adZ;
        }

        private struct ComputeLogLikelihoodHelpers
        {
            public double[] adXBeta;
        }

        private struct ComputeLogPriorBetaHelpers
        {
            public double[] adTemp;
        }

        private struct ComputeThetaHelpers
        {
            public double[] adBetas;
            public double[] adZ;
            public double[][] mtrxV;
            public double[] adLambdaInvBeta;
            public double[] adZpLambdaInvBeta;
            public double[] adSumZpLambdaInvBStar;
            public double[] adU;
            public double[] adTheta;
        }

        /// <summary>
        /// Holds the current and smoothed root likelihood.
        /// </summary>
        private struct ReportingHelpers
        {
            public double dTotalRLH;
            public double dAvgTotalRLH;
        }
    }
}
