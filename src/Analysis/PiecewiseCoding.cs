using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Class to code piecewise values into design columns.
    /// </summary>
    public static class PiecewiseCoding
    {
        /// <summary>
        /// Rescale a value into a -(N-1), +(N-1) range.  Used to properly space term values.
        /// </summary>
        /// <param name="values">Collection of values defining the piecewise term.</param>
        /// <param name="value">Value to convert.</param>
        /// <returns>Non-integer value rescaled into [-(N-1), +(N-1)] range.</returns>
        private static double RescaleTerm(IEnumerable<double> values, double value)
        {
            // iN is one less than the number of points. If all the values are equal, dMax - dMin
            // is zero and the division yields NaN or infinity.
            int iN = values.Count() - 1;
            double dMin = values.Min();
            double dMax = values.Max();
            // This maps dMin to -iN and dMax to +iN linearly. For example, with values {10, 20,
            // 40}, iN = 2, so 10 maps to -2, 20 to about -0.67, and 40 to 2.
            return ((2.0 * (value - dMin) * iN / (dMax - dMin)) - iN);
        }

        /// <summary>
        /// Code design columns for a piecewise value.
        /// </summary>
        /// <param name="values">Collection of values defining the piecewise attribute.</param>
        /// <param name="value">Value to code for that attribute.</param>
        /// <param name="extrapolationerror">If true, an error is reported if a value is outside of the range.
        /// If false, no error is reported, but the values coded will be all zeroes.</param>
        /// <returns>List of coded values between 0.0 and 1.0 (inclusive).</returns>
        public static IEnumerable<double> Code(IEnumerable<double> values, double value, bool extrapolationerror = true)
        {
            // N points give N - 1 weights, one per segment between adjacent points.
            int iValues = values.Count();

            // Set up default all zeroes code
            double[] aWeights = new double[iValues - 1];

            // Rescale values for computation
            double[] aRescaledValues = values.Select(v => RescaleTerm(values, v)).ToArray();
            double dRescaledValue = RescaleTerm(values, value);

            // Check for ends
            if (dRescaledValue < aRescaledValues.Min())
            {
                // Bounds exceeded
                if (extrapolationerror)
                {
                    // The comparisons use rescaled points, so they assume values are listed in
                    // ascending order.
                    throw new Exception(String.Format("A value of {0} was specified for a piecewise attribute.  The minimum value is {1}.", value, values.Min()));
                }
                
                // Return all zeroes
                return aWeights;
            }

            if (dRescaledValue > aRescaledValues.Max())
            {
                // Bounds exceeded
                if (extrapolationerror)
                {
                    throw new Exception(String.Format("A value of {0} was specified for a piecewise attribute.  The maximum value is {1}.", value, values.Max()));
                }

                // Return all zeroes
                return aWeights;
            }

            // Value value is definitely between two end points.  We have to go down to the one
            // just below and bump up to something or zero.

            for (int i = 0; i < iValues - 1; i++)
            {
                // Segments that start above the value stay at zero.
                if (dRescaledValue < aRescaledValues[i])
                {
                    break;
                }

                // The first segment keeps its absolute rescaled position. Each later segment gets
                // the distance covered within it, capped at the segment's full width.
                aWeights[i] = Math.Min(dRescaledValue, aRescaledValues[i + 1]);
                if (i > 0)
                {
                    aWeights[i] -= aRescaledValues[i];
                }
            }

            return aWeights;
        }
    }
}
