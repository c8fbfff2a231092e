namespace BRASATEC.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Contains methods for converting AHP scale values
    /// between codes and values
    /// </summary>
    public static class LevelValues
    {
        /// <summary>
        /// Converts a scale value to its scale code
        /// </summary>
        /// <param name="val">scale value</param>
        /// <param name="values">enumerable list of codes</param>
        /// <returns>scale code</returns>
        public static double ToLevelCode(double val, IEnumerable<double> values)
        {
            // Codes are 1-based positions in the value list. They are interpolated linearly
            // between neighbours and extrapolated past either end using the step of the nearest
            // pair. At least two values are needed, and the direction comes from the first two
            // only. With 1, 3, 5, 7, 9: 4 gives 2.5, 0 gives 0.5, 10 gives 5.5 and 3 gives 2.
            int i;
            double[] valueArray = values.ToArray<double>();
            int c = valueArray.Length;

            if (valueArray[0] < valueArray[1])
            {
                // ascending
                // look for a closed interval
                for (i = 0; i < c; i++)
                {
                    // Stops at the first value past val, so i is the 1-based code of the last
                    // value that is not past it.
                    if (valueArray[i] > val)
                    {
                        break;
                    }
                }
            }
            else if (valueArray[0] > valueArray[1])
            {
                // descending
                // look for a closed interval
                for (i = 0; i < c; i++)
                {
                    if (valueArray[i] < val)
                    {
                        break;
                    }
                }
            }
            else
            {
                throw new Exception("Error:  Assigned Level Values must be either ascending or descending.");
            }

            double code = 0;
            if (i == 0)
            {
                // extrapolate low end
                code = 1.0 - Math.Abs(valueArray[0] - val) / Math.Abs(valueArray[1] - valueArray[0]);
            }
            else if (i == c)
            {
                // extrapolate high end
                code = c + Math.Abs(val - valueArray[c - 1]) / Math.Abs(valueArray[c - 1] - valueArray[c - 2]);
            }
            else
            {
                // interpolation
                code = i + Math.Abs(val - valueArray[i - 1]) / Math.Abs(valueArray[i] - valueArray[i - 1]);
            }

            return code;
        }        
        
        /// <summary>
        /// Converts a scale code to its scale value
        /// </summary>
        /// <param name="code">scale code</param>
        /// <param name="values">enumerable list of codes</param>
        /// <returns>scale value</returns>
        public static double ToLevelValue(double code, IEnumerable<double> values)
        {
            // Inverse of ToLevelCode on the same line segments. With 1, 3, 5, 7, 9: code 2.5 gives
            // 4, 0.5 gives 0 and 5.5 gives 10.
            double val = 0;
            double slope = 0;
            double yintercept = 0;
            double[] x = values.ToArray<double>();
            int c = x.Length;

            if (code < 1)
            {
                // extrapolate low end
                slope = x[1] - x[0];
                yintercept = x[0] - slope;
            }
            else if (code > c)
            {
                // extrapolate high end
                slope = x[c - 1] - x[c - 2];
                yintercept = x[c - 1] - slope * c;
            }
            else
            {
                // interpolate
                int i = Convert.ToInt32(Math.Floor(code)) - 1;
                int j = Convert.ToInt32(Math.Ceiling(code)) - 1;
                // A whole-number code maps straight to its value, for example 3 gives 5. Codes 1
                // and c also land here.
                if (i == j)
                {
                    return x[i];
                }

                slope = x[j] - x[i];
                // Line through (i + 1, x[i]) and (j + 1, x[j]). Code 2.5 gives slope 2 and
                // intercept -1.
                yintercept = x[i] - slope * (i + 1);
            }

            val = slope * code + yintercept;
            return val;
        }

        /// <summary>
        /// Gets a value indicating whether the specified level value is an extrapolated value on the level value scale.
        /// </summary>
        /// <param name="val">
        /// The level value.
        /// </param>
        /// <param name="values">
        /// The level values.
        /// </param>
        /// <returns>
        /// True if the value is extrapolated, false otherwise.
        /// </returns>
        public static bool IsExtrapolatedValue(double val, IEnumerable<double> values)
        {
            // Endpoints count as inside. Min and Max make this work for both ascending and
            // descending lists.
            return val < values.Min<double>() || val > values.Max<double>();
        }
    }

}
