using System;

namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// Defines a set of extension methods available to the MBC Project system.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Replaces carriage returns and line feeds in a string with spaces.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns>A string with all carriage returns and line feeds replaced by spaces.</returns>
        [Obsolete("This will be ported to BRASATEC Framework 2.2")]
        public static string StripReturns(this string str)
        {
            // The "\r\n" pair is replaced first so a Windows line break becomes one space rather
            // than two, for example "a\r\nb" gives "a b".
            return str.Replace("\r\n", " ")
                      .Replace("\r", " ")
                      .Replace("\n", " ");
        } //StripReturns
    }
}
