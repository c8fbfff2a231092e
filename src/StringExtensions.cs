using System;

namespace BRASATEC
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for one or more digits only (so "0" counts); no sign, no range check.
        /// </summary>
        public static bool IsPositiveInteger(this string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
            foreach (char c in s)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True for digits with an optional leading '+' or '-'.
        /// </summary>
        public static bool IsInteger(this string s)
        {
            if (s != null && s.Length > 1 && (s[0] == '-' || s[0] == '+'))
            {
                s = s.Substring(1);
            }
            return s.IsPositiveInteger();
        }

        /// <summary>
        /// True when Convert.ToDouble (current culture) would read the text.
        /// </summary>
        public static bool IsNumber(this string s)
        {
            double d;
            return double.TryParse(s, out d);
        }

        /// <summary>
        /// Splits on the delimiters (whitespace when none are given), dropping empty tokens.
        /// </summary>
        public static string[] Tokenize(this string s, params char[] acDelimiters)
        {
            return s.Split(acDelimiters, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A new string instance with the same text.
        /// </summary>
        public static string Copy(this string s)
        {
            return string.Copy(s);
        }
    }
}
