/*
 * Turns values into delimited text, using a culture's list separator as the field delimiter, and
 * tests whether a row of tokens holds text that is not a number. A text field first has its line
 * breaks replaced by spaces unless the caller turns that off. It is then wrapped in quotes, with
 * inner quotes doubled, when it contains a quote or the separator. Doubles are written with the
 * culture's number format. CSVFileWriter and CSVEditor call FormatField for each field they write.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BRASATEC.Data.IO
{
    public static class CSVFile
    {
        public static readonly string FileFilter = "Comma-separated values (*.csv)|*.csv";
        public static readonly string FileExtension = ".csv";

        public static string FormatLine(IEnumerable<string> columns, CultureInfo culture, bool bRemoveReturns = true)
        {
            List<string> output = new List<string>();
            foreach (string col in columns)
            {
                var copy = string.Copy(col);
                if (bRemoveReturns)
                {
                    // "\r\n" is replaced before the lone "\r" and "\n", so a Windows line break
                    // becomes one space, not two.
                    copy = copy.Replace("\r\n", " ");
                    copy = copy.Replace("\r", " ");
                    copy = copy.Replace("\n", " ");
                }

                // Example with a comma separator: the text say "hi", ok becomes "say ""hi"", ok"
                // with its quotes doubled and the whole field quoted. A field with neither a quote
                // nor the separator is written unchanged.
                if (copy.Contains("\"") || copy.Contains(culture.TextInfo.ListSeparator))
                {
                    output.Add(string.Format("\"{0}\"", copy.Replace("\"", "\"\"")));
                }
                else
                {
                    output.Add(copy);
                }
            }

            return string.Join(culture.TextInfo.ListSeparator, output.ToArray());
        }

        public static string FormatField(string field, CultureInfo culture, bool bRemoveReturns = true)
        {
            if (bRemoveReturns)
            {
                field = field.Replace("\r\n", " ");
                field = field.Replace("\r", " ");
                field = field.Replace("\n", " ");
            }

            if (field.Contains("\"") || field.Contains(culture.TextInfo.ListSeparator))
                {
                    return string.Format("\"{0}\"", field.Replace("\"", "\"\""));
                }
                else
                {
                    return field;
                }
        }

        /// <summary>
        /// With a culture whose decimal mark is a comma, the double 1.5 is written as 1,5. Any
        /// other non-string type uses its own ToString with no culture given. A null field throws
        /// there, which is why the editor passes an empty string for empty cells.
        /// </summary>
        public static string FormatField(object field, CultureInfo culture, bool bRemoveReturns = true)
        {
            if (field is string)
            {
                return FormatField((string)field, culture, bRemoveReturns);
            }
            else if (field is double)
            {
                return ((double)field).ToString(culture);
            }
            else
            {
                return field.ToString();
            }   
        }

        /// <summary>
        /// True if any non-blank token after the first does not parse as a number in the culture;
        /// the first token (the ID) is never checked.
        /// </summary>
        public static bool IsNumericFileHeaderLine(string[] tokens, CultureInfo culture)
        {
            // Index 0 is skipped. Example: the tokens ID, 1.5 and a blank give false, while ID,
            // 1.5 and abc give true at index 2.
            for (int i = 1; i < tokens.Length; ++i)
            {
                double val = 0;
                if (tokens[i].Trim().Length > 0 && !double.TryParse(tokens[i], NumberStyles.Float | NumberStyles.AllowThousands, culture, out val))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
