/*
 * Splits one line of delimited text into its fields. A null line gives null. A line with no double
 * quote is split on the separator as it is, with no trimming. Otherwise the line is scanned
 * character by character: a quoted section may contain separators and doubled quotes, each field
 * is trimmed, and a field wrapped in quotes loses them and has each doubled quote collapsed to
 * one.
 */
using System;
using System.Collections.Generic;
using BRASATEC.Application;

namespace BRASATEC.MBC.Project
{
    /// <summary>
    /// Handles parsing a line of a CSV file
    /// </summary>
    [Obsolete("This will be ported to BRASATEC Framework 2.2")]
    public static class CSVFile
    {
        /// <summary>
        /// Parses a CSV line
        /// </summary>
        /// <param name="text">The text to parse</param>
        /// <param name="separator">The separator character</param>
        /// <returns>An array of parsed strings</returns>
        public static string[] ParseLine(string text, char separator)
        {
            if (text != null)
            {
                // A line with no quote takes the plain split, so spaces around its fields are
                // kept.
                if (text.IndexOf("\"", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    List<string> result = new List<string>();
                    text = text.Trim();
                    int nStart = 0;
                    while (text.Length > 0)
                    {
                        int n = nStart;
                        // The scan stops at the separator that ends the field, but separators
                        // inside a quoted section are stepped over.
                        while (n < text.Length && text[n] != separator)
                        {
                            if (text[n] == '"')
                            {
                                n++;
                                while (n < text.Length)
                                {
                                    // Reaching the last character while inside quotes is allowed
                                    // only if that character is the closing quote; anything else
                                    // throws.
                                    if (n == text.Length - 1)
                                    {
                                        if (text[n] != '"')
                                            throw new Exception("A quoted string did not have a closing quote.");
                                    }
                                    else if (text[n] == '"')
                                    {
                                        // A doubled quote is an escaped quote, so both characters
                                        // are skipped and the quoted section continues.
                                        if (text[n + 1] == '"')
                                        {
                                            n++;
                                        }
                                        else
                                        {
                                            n++;
                                            break;
                                        }
                                    }
                                    n++;
                                }
                            }
                            else
                                n++;
                        }
                        // Trace for a,"b,""c""",d with a comma: this field spans "b,""c""", which
                        // becomes b,"c" below.
                        string strValue = text.Substring(nStart, n - nStart).Trim();
                        // Quotes are removed only when the trimmed field both starts and ends with
                        // one, so x"y" stays as it is.
                        if (strValue.Length > 0 && strValue[0] == '"' && strValue[strValue.Length - 1] == '"')
                        {
                            strValue = strValue.Substring(1, strValue.Length - 2);
                            if (strValue.IndexOf("\"\"") >= 0)
                                strValue = strValue.Replace("\"\"", "\"");
                        }

                        result.Add(strValue);

                        if (n >= text.Length)
                            break;

                        // Skips the separator. A line ending in a separator therefore gives a
                        // final empty field.
                        nStart = n + 1;
                    }
                    return result.ToArray();
                }
                else
                    return text.Split(separator);
            }
            return null;
        }
    }
}
