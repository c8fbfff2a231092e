using System;
using System.Linq;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Helper methods used to calibrate utilities produced from BRASATEC Web.
    /// </summary>
    public static class UtilityCalibrate
    {
        /// <summary>
        /// Uses least-squares to estimate the calibration parameters of a regression model
        /// based on input and calibrated values.
        /// </summary>
        /// <param name="adConceptUtilities">The concept utilities to use for calibration</param>
        /// <param name="adConceptResponses">The concept responses to use for calibration</param>
        /// <param name="dIntercept">The regression model calibrated intercept</param>
        /// <param name="dCoefficient">The regression model calibrated slope</param>
        /// <param name="dCorrelation">The calibrated model correlation</param>
        public static bool Calibrate(double[] adConceptUtilities, double[] adConceptResponses,
                                         ref double dIntercept, ref double dCoefficient, ref double dCorrelation)
        {
            if (adConceptUtilities.Length != adConceptResponses.Length)
            {
                throw new Exception(
                    "The number of calibration utilities does not equal the number of calibration responses.");
            }

            int iCalibrateConcepts = adConceptUtilities.Length;

            // With no concepts, returns an identity scaling with correlation -1 so callers can
            // tell calibration did not happen.
            if (iCalibrateConcepts == 0)
            {
                dIntercept = 0.0;
                dCoefficient = 1.0;
                dCorrelation = -1.0;
                return false;
            }

            dIntercept = 0.0;
            dCoefficient = 0.0;
            dCorrelation = 0.0;

            double dUtility;
            double dResponse;

            double dTotalUtility = 0.0;
            double dTotalResponse = 0.0;
            double dTotalUtilitySquared = 0.0;
            double dTotalResponseSquared = 0.0;
            double dTotalUtilityTimesResponse = 0.0;

            for (int iConcept = 0; iConcept < iCalibrateConcepts; iConcept++)
            {
                dResponse = adConceptResponses[iConcept];

                // Shares are clipped to 0.05 through 0.95 so the log-odds stay finite; 0.95 gives
                // about 2.94 and 0.05 about -2.94.
                if (dResponse < .05)
                {
                    dResponse = .05;
                }

                if (dResponse > .95)
                {
                    dResponse = .95;
                }

                // Converts the share to log-odds, so the fit is linear in logit space; a share of
                // 0.5 gives 0.
                dResponse = Math.Log(dResponse/(1.0 - dResponse));

                dUtility = adConceptUtilities[iConcept];

                dTotalUtility += dUtility;
                dTotalResponse += dResponse;
                dTotalUtilitySquared += dUtility*dUtility;
                dTotalResponseSquared += dResponse*dResponse;
                dTotalUtilityTimesResponse += dUtility*dResponse;
            }

            // These turn raw sums into centred sums of squares and cross products, as in sum of xy
            // minus sum of x times sum of y over n.
            dTotalUtilityTimesResponse -= dTotalUtility*dTotalResponse/iCalibrateConcepts;
            dTotalUtilitySquared -= dTotalUtility*dTotalUtility/iCalibrateConcepts;
            dTotalResponseSquared -= dTotalResponse*dTotalResponse/iCalibrateConcepts;

            dTotalUtility /= iCalibrateConcepts;
            dTotalResponse /= iCalibrateConcepts;

            // When all utilities are equal the slope stays 0, and the intercept becomes the mean
            // log-odds.
            if (dTotalUtilitySquared > 0.0)
            {
                dCoefficient = dTotalUtilityTimesResponse/dTotalUtilitySquared;
            }

            dIntercept = dTotalResponse - dCoefficient*dTotalUtility;

            if (dTotalUtilitySquared*dTotalResponseSquared > 0.0)
            {
                dCorrelation = dTotalUtilityTimesResponse/
                               Math.Sqrt(dTotalUtilitySquared*dTotalResponseSquared);
            }

            // The slope has a floor of 0.01, so calibration never reverses or removes utility
            // differences; the intercept is computed before the floor.
            if( dCoefficient < 0.01 )
            {
                dCoefficient = 0.01;
            }

            return true;
        }

        /// <summary>
        /// Calibrate the set of utilities, using a set of calibration data.
        /// </summary>
        /// <param name="adConceptUtilities">The concept utilities to use for calibration</param>
        /// <param name="adConceptResponses">The concept responses to use for calibration</param>
        /// <param name="iNumAttributes">Total number of attributes in the study</param>
        /// <param name="adUtilities">The utilities to calibrate.</param>
        /// <param name="dCorrelation">The correlation of the calibration.</param>
        /// <returns>True if calibration was possible.</returns>
        /// <remarks>
        /// This operation relies on there being no None attributes in the utilities.
        /// </remarks>
        public static bool CalibrateUtilities(double[] adConceptUtilities, double[] adConceptResponses, int iNumAttributes,
                                 ref double[] adUtilities, ref double dCorrelation)
        {
            if (adConceptUtilities.Length != adConceptResponses.Length)
            {
                throw new Exception(
                    "The number of calibration utilities does not equal the number of calibration responses.");
            }

            int iCalibrateConcepts = adConceptUtilities.Length;
            if (iCalibrateConcepts == 0)
            {
                dCorrelation = -1.0;
                return false;
            }

            double dIntercept = 0.0;
            double dCoefficient = 0.0;
            // The return value is ignored because the concept count was already checked above.
            Calibrate(adConceptUtilities, adConceptResponses, ref dIntercept, ref dCoefficient, ref dCorrelation);

            for (int i = 0; i < adUtilities.Length; i++)
            {
                // Calibrate the respondent's overall utility curve.
                adUtilities[i] = adUtilities[i] * dCoefficient;
                if (iNumAttributes > 0)
                {
                    // The intercept is spread evenly across attributes so that a total built from
                    // one utility per attribute gains the whole intercept once.
                    adUtilities[i] += dIntercept / iNumAttributes;
                }
            }

            return true;
        }
    }
}
