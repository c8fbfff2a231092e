namespace BRASATEC.Data
{
    using System;

    /// <summary>
    /// Class containing static methods for converting values between data types
    /// without throwing an exception, instead using a default value when the
    /// original value cannot be converted.
    /// </summary>
    public sealed class SafeConvert
    {
        /// <summary>
        /// Convert a numeric string into an integer.
        /// </summary>
        /// <param name="str">numeric string</param>
        /// <param name="defaultvalue">default value</param>
        /// <returns>integer value</returns>
        public static int ToInt32(string str, int defaultvalue = 0)
        {
            int i;
            // Parses with the current culture. Null, empty or out-of-range text gives the default.
            if (!int.TryParse(str, out i))
            {
                i = defaultvalue;
            }

            return i;
        }

        /// <summary>
        /// Convert a double into an integer.
        /// </summary>
        /// <param name="d">double</param>
        /// <param name="defaultvalue">default value</param>
        /// <returns>integer value</returns>
        public static int ToInt32(double d, int defaultvalue = 0)
        {
            try
            {
                // Rounds to the nearest integer, ties to even: 2.5 gives 2 and 3.5 gives 4. NaN
                // and values beyond the int range throw and give the default.
                return Convert.ToInt32(d);
            }
            catch
            {
                return defaultvalue;
            }
        }

        /// <summary>
        /// Convert a numeric string into a double.
        /// </summary>
        /// <param name="str">numeric string</param>
        /// <param name="defaultvalue">default value</param>
        /// <returns>double value</returns>
        public static double ToDouble(string str, double defaultvalue = 0)
        {
            double d;
            // Parses with the current culture, so "1,5" reads as 1.5 under de-DE but as 15 under
            // en-US.
            if (!double.TryParse(str, out d))
            {
                d = defaultvalue;
            }

            return d;
        }

        /// <summary>
        /// Convert an object into a double.
        /// </summary>
        /// <param name="obj">object</param>
        /// <param name="defaultvalue">default value</param>
        /// <returns>double value</returns>
        public static double ToDouble(object obj, double defaultvalue = 0)
        {
            try
            {
                return Convert.ToDouble(obj);
            }
            catch
            {
                return defaultvalue;
            }
        }
    }
}
