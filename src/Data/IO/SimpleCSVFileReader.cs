/*
 * Reads a delimited text file whose first row holds column labels, parsing quoted fields by hand
 * so a field may contain the separator, doubled quotes and line breaks. Open checks for a byte
 * order mark and reads the label row through a short-lived reader. It then keeps a second reader
 * positioned at the start of the file. ReadLine and SeekToBegin share that reader and the Line
 * count. While a quoted field is still open, ParseFields pulls further physical lines from the
 * reader and reports each one through a callback. Unlike CSVFileReader, enclosing quotes are
 * removed and doubled quotes become one.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

using BRASATEC.Application;

namespace BRASATEC.Data.IO
{
    public class SimpleCSVFileReader : IDisposable
    {
        public CultureInfo Locale { get; private set; }
        /// <summary>
        /// Equals ColumnLabels.Length, set once in Open from the first row.
        /// </summary>
        public Int32 ColumnCount { get; private set; }
        public String[] ColumnLabels { get; private set; }
        public Int32 Line { get; private set; }

        private StreamReader reader;
        private bool bContainsByteOrderMark = false;
        /// <summary>
        /// The locale's list separator as a single character; Open throws when the separator is
        /// longer than one character.
        /// </summary>
        private char separator;

        private SimpleCSVFileReader()
        {
            Line = 0;
        }

        ~SimpleCSVFileReader()
        {
            Close();
        }

        public static SimpleCSVFileReader Open(string file, CultureInfo locale)
        {
            if (!File.Exists(file))
            {
                return null;
            }

            bool bhasBOM = false;
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                byte[] bom = new byte[4];
                stream.Read(bom, 0, 4);
                // The first four bytes are compared with the UTF-8, UTF-16 little endian and
                // UTF-32 little endian marks. A file shorter than four bytes leaves the rest of
                // the buffer zero.
                bhasBOM |= !Encoding.UTF8.GetPreamble().Where((c, i) => c != bom[i]).Any();
                bhasBOM |= !Encoding.Unicode.GetPreamble().Where((c, i) => c != bom[i]).Any();
                bhasBOM |= !Encoding.UTF32.GetPreamble().Where((c, i) => c != bom[i]).Any();
            }

            string strSeparator = locale.TextInfo.ListSeparator;
            if (strSeparator.Length > 1)
            {
                throw new Exception("The list separator has more than one character.");
            }
            char sep = strSeparator[0];
            string[] labels = null;
            using (StreamReader reader = new StreamReader(file))
            {
                // The label row is parsed with a callback that does nothing, since no Line is
                // tracked here; a quoted label may still span several physical lines.
                labels = ParseFields(reader.ReadLine(), reader, sep, () => { return; });
            }

            SimpleCSVFileReader csvReader = new SimpleCSVFileReader();
            // The kept reader starts at the top of the file, so its first ReadLine returns the
            // label row again, with Line becoming 1.
            csvReader.reader = new StreamReader(file);
            csvReader.bContainsByteOrderMark = bhasBOM;
            csvReader.separator = sep;
            csvReader.Locale = locale;
            csvReader.ColumnLabels = labels;
            csvReader.ColumnCount = csvReader.ColumnLabels.Length;

            return csvReader;
        }

        public void SeekToBegin()
        {
            if (bContainsByteOrderMark)
            {
                // Skips the mark so reading resumes at the first character of text.
                // DiscardBufferedData drops text decoded from the old position, and Line restarts
                // from zero.
                reader.BaseStream.Seek(reader.CurrentEncoding.GetPreamble().Length, SeekOrigin.Begin);
            }
            else
            {
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
            }
            reader.DiscardBufferedData();
            Line = 0;
        }

        public string[] ReadLine()
        {
            // Line rises once for the record's first physical line and once more for each
            // continuation line read inside ParseFields. It also rises when the end of the file
            // gives null.
            ++Line;
            return ParseFields(reader.ReadLine(), reader, separator, () => { ++Line; return; });
        }

        public void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }

        public static string[] GetFirstRow(string strFile, CultureInfo locale)
        {
            using (SimpleCSVFileReader reader = SimpleCSVFileReader.Open(strFile, locale))
            {
                return reader.ColumnLabels;
            }
        }

        public void Dispose()
        {
            Close();
        }

        private static string[] ParseFields(string text, StreamReader reader, char separator, Action lineincrementaction)
        {
            if (text == null)
            {
                return null;
            }

            // Only lines holding a quote go through the character scan; other lines go to
            // FastSplit, which trims each field.
            if (text.IndexOf(@"""", StringComparison.OrdinalIgnoreCase) > -1)
            {
                List<string> list = new List<string>();

                text = text.Trim();

                int currentPosition = 0;
                while (text.Length > 0)
                {
                    int position = currentPosition;
                    string line;
                    // Scans one field up to the next separator outside quotes; separators inside
                    // quotes are passed over by the inner loop.
                    while (position < text.Length && text[position] != separator)
                    {
                        if (text[position] == '"')
                        {
                            position++; // advance past first quote
                            for (; position < text.Length; position++)
                            {
                                // On reaching the last character while still inside quotes, the
                                // next physical line is appended after a "\n" and the scan
                                // continues, so a quoted field can hold line breaks. Running out
                                // of lines throws. A quote that is the last character is taken as
                                // the closing one.
                                if (position == text.Length - 1)
                                {
                                    if (text[position] != '"')
                                    {
                                        line = reader.ReadLine();
                                        if (line == null)
                                        {
                                            throw new Exception("A quoted string did not have a closing quote.");
                                        }
                                        lineincrementaction();
                                        text += "\n"; // append return because the return was stripped out.
                                        text += line;
                                    }
                                }
                                else if (text[position] == '"') // another quote...
                                {
                                    // A doubled quote is stepped over as part of the field. A
                                    // single quote closes the quoted part, and any text after it
                                    // up to the separator stays in the same field.
                                    if (text[position + 1] == '"') // ...escaped
                                    {
                                        position++; // advance to the second quote; the loop advances past it
                                    }
                                    else
                                    {
                                        position++; // another quote - advance past last quote, cut off what we have of this field
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            position++;
                        }
                    }

                    // Example with a comma separator: for "a,b",c the scan passes the inner comma,
                    // meets the quote at index 4, steps to index 5 and stops at the comma there.
                    // The field "a,b" then loses its quotes to give a,b, and the next field c
                    // starts at index 6.
                    string currentEntry = text.Substring(currentPosition, position - currentPosition).Trim();
                    // Quotes are removed only when the trimmed field both starts and ends with
                    // one; a field like "a"b keeps its quote characters.
                    if (currentEntry.Length > 0 && currentEntry[0] == '"' && currentEntry[currentEntry.Length - 1] == '"') // trim off enclosing quotes and convert escaped quotes
                    {
                        currentEntry = currentEntry.Substring(1, currentEntry.Length - 2); // trim off the quotes
                        if (currentEntry.IndexOf(@"""""") >= 0) // convert escaped quotes ("")
                        {
                            currentEntry = FastReplace(currentEntry, @"""""", @"""");
                        }
                    }

                    list.Add(currentEntry);

                    // A trailing separator leaves currentPosition at the end of the text, so one
                    // more pass adds an empty final field, matching FastSplit.
                    if (position >= text.Length)
                    {
                        break;
                    }

                    currentPosition = position + 1; // skip separator
                }

                return list.ToArray();
            }

            return FastSplit(text, separator);
        }

        /// <summary>
        /// Splits at every separator, ignoring quotes, and trims each field. n separators give n +
        /// 1 fields, so an empty line gives one empty field.
        /// </summary>
        static string[] FastSplit(string src, char delim)
        {
            List<string> list = new List<string>();
            int start = 0;
            int end = 0;
            while ((end = src.IndexOf(delim, start)) != -1)
            {
                list.Add(src.Substring(start, end - start).Trim());
                start = end + 1;
            }
            list.Add(src.Substring(start).Trim());

            return list.ToArray();
        }

        /// <summary>
        /// Copies the text into a char buffer, replacing each non-overlapping match from left to
        /// right. Extra room is reserved only when the replacement is longer than the pattern.
        /// Example: a""b gives an upper bound of 2 × (1 − 2) = −2, so the buffer stays at 4 chars
        /// and the result is a"b with count 3.
        /// </summary>
        static string FastReplace(string original, string pattern, string replacement)
        {
            int count = 0, position0 = 0, position1;
            var upperBound = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
            var chars = new char[original.Length + (upperBound > 0 ? upperBound : 0)];
            while ((position1 = original.IndexOf(pattern, position0)) != -1)
            {
                for (var i = position0; i < position1; ++i)
                {
                    chars[count++] = original[i];
                }
                for (var i = 0; i < replacement.Length; ++i)
                {
                    chars[count++] = replacement[i];
                }

                position0 = position1 + pattern.Length;
            }
            // position0 stays 0 only when nothing matched, since each match moves it past the
            // pattern, so the original string is returned unchanged.
            if (position0 == 0)
            {
                return original;
            }

            for (var i = position0; i < original.Length; ++i)
            {
                chars[count++] = original[i];
            }
            return new string(chars, 0, count);
        }
    }
}
