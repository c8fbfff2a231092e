using System;
using System.Linq;

namespace BRASATEC.Analysis.ACBC {
	public static class UtilityCalibrate {
		/// <summary>
		/// Regresses responses on utilities; a non-negative slope sets None where the fitted line
		/// meets the threshold, otherwise falls back to counts.
		/// </summary>
		private static void Calibrate(double[] adConceptUtilities, double[] adConceptResponses,
			double dNoneThreshold, ref double dFit, ref double dNoneUtility) {
			int iNumConcepts = adConceptUtilities.Length;
			dFit = 0.0;

			double dSumX = 0;
			double dSumY = 0;

			double dX2 = 0.0;
			double dY2 = 0.0;
			double dXY = 0.0;

			//
			// Perform a regression of Effective Purchase Probability on Transformed Utility to compute:
			//	a) whether probabilitiy and utility have a positive correlation
			//	b) the slope
			//	c) the y-intercept
			//	d) r-squared (fit)
			//

			int iConcept;
			for (iConcept = 0; iConcept < iNumConcepts; iConcept++) {
				double dY = adConceptResponses[iConcept];

				dSumX += adConceptUtilities[iConcept];
				dSumY += dY;

				dX2 += adConceptUtilities[iConcept] * adConceptUtilities[iConcept];
				dY2 += dY * dY;
				dXY += adConceptUtilities[iConcept] * dY;
			}

			// Turns raw sums into centred sums of squares and cross-products; a single concept
			// makes dX2 zero, leaving slope 0.
			dXY -= dSumX * dSumY / iNumConcepts;
			dX2 -= dSumX * dSumX / iNumConcepts;
			dY2 -= dSumY * dSumY / iNumConcepts;

			dSumX /= iNumConcepts;
			dSumY /= iNumConcepts;

			double dSlope = 0.0;
			if (dX2 > 0.0) {
				dSlope = dXY / dX2;
			}

			if (dSlope >= 0) { // positive correlation
				// Example: slope 0 with mean utility 2, mean response 0.4 and threshold 0.5 gives
				// intercept 0.3 and None utility 4.
				dSlope = System.Math.Max(dSlope, 0.05); // make up to .05 so that we can take the "inverse log"
				double dIntercept = dSumY - dSlope * dSumX;
				dNoneUtility = (dNoneThreshold - dIntercept) / dSlope;

				if (dX2 * dY2 > 0.0) {
					// Fit is the correlation coefficient r, not r squared; it stays 0 when either
					// variable has no spread.
					dFit = dXY / Math.Sqrt(dX2 * dY2);
				}
			}
			else {
				// not-recommended, not-avail are least favorable.
				// none is most favorable.

				double dSumUtility = 0;
				double dMin = double.MaxValue;
				double dMax = double.MinValue;
				int iAboveThresholdCount = 0;
				for (int i = 0; i < iNumConcepts; i++) {
					if (adConceptResponses[i] > dNoneThreshold) {
						dSumUtility += adConceptUtilities[i];
						iAboveThresholdCount++;
					}

					dMin = Math.Min(dMin, adConceptUtilities[i]);
					dMax = Math.Max(dMax, adConceptUtilities[i]);
				}

				if (iAboveThresholdCount == iNumConcepts) { // All concepts are more preferred than "None"
					// None sits one unit outside the observed utility range, or one below the mean
					// of concepts rated above the threshold.
					dNoneUtility = dMin - 1.0;
				}
				else if (iAboveThresholdCount > 0) {
					dNoneUtility = dSumUtility / iAboveThresholdCount - 1.0;
				}
				else {
					dNoneUtility = dMax + 1.0;
				}
			}
		}

		/// <summary>
		/// Compute the utility of NONE so that the expected purchase probabilities best approximate the respondent's answers.
		/// This is regressed on Logit(p), so that the prediction is linear in utility space.
		/// </summary>
		/// <param name="adConceptUtilities">The parameter estimates for the respondent's estimated parameters</param>
		/// <param name="adConceptResponses">The holdout concept responses</param>
		/// <param name="dNoneThreshold">The threshold for "Would you consider it?" in utility units.</param>
		/// <param name="dFit">The fit of the regression</param>
		/// <returns>The Utility calibrate.</returns>
		public static double Calibrate(double[] adConceptUtilities, double[] adConceptResponses,
			double dNoneThreshold, ref double dFit) {
			// Returns int.MinValue for an empty input; callers must treat that as "no estimate".
			if (adConceptUtilities.Length != adConceptResponses.Length) {
				throw new Exception("The number of calibration utilities does not equal the number of calibration responses.");
			}

			int iNumConcepts = adConceptUtilities.Length;
			dFit = 0.0;
			double dNoneUtility = int.MinValue;

			if (iNumConcepts > 0) {
				// check to see if the responses are the same
				bool bRunSimpleCheck = false;
				for (int i = 0; i < iNumConcepts && !bRunSimpleCheck; i++) {
					// Only responses are compared; the loop stops at the first differing one, so
					// the regression runs only when responses vary.
					bRunSimpleCheck = adConceptResponses[i] != adConceptResponses[0]; // both 0 or 1 -- all "definitely" or "not" buy, respectively.
				}

				if (bRunSimpleCheck) {
					Calibrate(adConceptUtilities, adConceptResponses, dNoneThreshold, ref dFit, ref dNoneUtility);
				}
				else {
					// all responses are equal -- need to compute Max and Min
					double dMin = double.MaxValue;
					double dMax = double.MinValue;
					for (int i = 0; i < iNumConcepts; i++) {
						dMin = Math.Min(dMin, adConceptUtilities[i]);
						dMax = Math.Max(dMax, adConceptUtilities[i]);
					}

					// With identical responses the single value decides whether None beats every
					// concept or loses to all of them.
					if (adConceptResponses[0] < dNoneThreshold) {// definitely not
						dNoneUtility = dMax + 1.0;
					}
					else {
						dNoneUtility = dMin - 1.0; // definitely
					}
				}
			}

			return dNoneUtility;
		}
	}
}
