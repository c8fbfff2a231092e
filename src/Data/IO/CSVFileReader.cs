/*
 * Reads a delimited text file one row at a time, splitting each line on the culture's list
 * separator wherever it lies outside quotes. Open checks that the file exists before the
 * constructor runs. The constructor records whether the file starts with a byte order mark and
 * opens a StreamReader that stays open until Close, Dispose or finalization. ReadLine, ReadToEnd
 * and SeekToBegin share that reader and the Line count. GetFirstRow reads through a second reader
 * and then restores both. Fields keep any enclosing quotes and doubled quotes exactly as they
 * appear in the file.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

using BRASATEC.Application;

namespace BRASATEC.Data.IO
{
    public class CSVFileReader : IDisposable
    {
        public string FileName { get; private set; }
        public CultureInfo Locale { get; private set; }
        public Int32 Line { get; private set; }

        /// <summary>
        /// Matches the separator plus any whitespace after it, but only where the rest of the line
        /// holds an even number of quotes, that is, outside a quoted field. Example with a comma:
        /// a,"b,c",d splits into a, "b,c" and d, because the comma inside the quotes has only one
        /// quote after it.
        /// </summary>
        private const string strExpressionFormatter = @"{0}\s*(?=(?:[^""]*""[^""]*"")*(?![^""]*""))";
        private StreamReader reader;
        public Encoding Encoding { get; private set; }
        private bool bHasBOM = false;
        private Regex regCSV;

        private CSVFileReader(string strFile, CultureInfo locale)
        {
            try
            {
                this.FileName = strFile;
                this.Locale = locale;
                this.Line = 0;
                this.regCSV = new Regex(String.Format(strExpressionFormatter, Locale.TextInfo.ListSeparator));

                // check for BOM
                using (FileStream stream = new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    byte[] bom = new byte[4];
                    stream.Read(bom, 0, 4);
                    // Each preamble is compared with the first bytes read; only the preamble's own
                    // length is checked, so enough bytes are read for the 4-byte UTF-32 mark.
                    bHasBOM |= !Encoding.UTF8.GetPreamble().Where((c, i) => c != bom[i]).Any();
                    bHasBOM |= !Encoding.Unicode.GetPreamble().Where((c, i) => c != bom[i]).Any();
                    bHasBOM |= !Encoding.UTF32.GetPreamble().Where((c, i) => c != bom[i]).Any();
                }

                this.reader = new StreamReader(new FileStream(strFile, FileMode.Open, FileAccess.Read, FileShare.Read));
                // Peek makes the StreamReader read and detect the encoding from any byte order
                // mark; CurrentEncoding is not settled before the first read.
                reader.Peek();
                this.Encoding = reader.CurrentEncoding;
            }
            catch (IOException ex)
            {
                // An IOException from either open, including a file held by another program, is
                // rethrown with the file name and the original as inner exception.
                throw new IOException(String.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), ex);
            }
        }

        ~CSVFileReader()
        {
            Close();
        }

        public static CSVFileReader Open(string strFile, CultureInfo locale)
        {
            // A missing file gives null instead of an exception; other open failures come from the
            // constructor as IOException.
            if (!File.Exists(strFile))
            {
                return null;
            }

            return new CSVFileReader(strFile, locale);
        }

        public void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }

        public void SeekToBegin()
        {
            if (bHasBOM)
            {
                // With a byte order mark, the seek goes past the mark's length in the detected
                // encoding, so reading resumes at the first character of text. DiscardBufferedData
                // drops text already decoded from the old position. Line is not reset here.
                reader.BaseStream.Seek(reader.CurrentEncoding.GetPreamble().Length, SeekOrigin.Begin);
            }
            else
            {
                reader.BaseStream.Seek(0, SeekOrigin.Begin);
            }
            reader.DiscardBufferedData();
        }

        public string[] ReadLine()
        {
            // End of stream gives null, and so does a line that is blank or only whitespace, so
            // ReadToEnd stops at the first blank line. Line counts only the rows returned.
            if (reader.Peek() == -1)
            {
                return null;
            }

            string strLine = reader.ReadLine();
            if (strLine.Trim().Length == 0)
            {
                return null;
            }

            ++Line;
            // The line is trimmed before splitting, so leading spaces of the first field and
            // trailing spaces of the last are dropped.
            return regCSV.Split(strLine.Trim());
        }

        public string[][] ReadToEnd(IProgressMeter progress, string strMessage = "")
        {
            List<string[]> data = new List<string[]>();
            if (progress != null)
            {
                progress.EnableVisualProgress(false);
                progress.EnableCancel(true);
                progress.Begin();
                if (!String.IsNullOrEmpty(strMessage))
                {
                    progress.SetPosition(0, strMessage);
                }
            }

            string[] items = ReadLine();
            while (items != null)
            {
                data.Add(items);

                items = ReadLine();

                // check for cancel
                if ((progress != null) && progress.CheckForCancel())
                {
                    break;
                }
            }
            if (progress != null)
            {
                progress.End();
                // If the meter still reports cancel after End, the rows read so far are discarded
                // and null is returned. Without a meter, every row up to the first blank line is
                // returned.
                if (progress.CheckForCancel())
                {
                    return null;
                }
            }

            return data.ToArray();
        }

        /// <summary>
        /// Reads the first row through a separate reader, so this call does not disturb
        /// sequential reading.
        /// </summary>
        public string[] GetFirstRow()
        {
            // The current reader and Line are saved so the finally block can restore them. The
            // fresh reader starts at byte 0 and detects any byte order mark itself. The Line
            // increment made by ReadLine is undone, and an empty file or blank first row gives
            // null.
            StreamReader current = this.reader;
            Int32 line = this.Line;
            this.reader = new StreamReader(new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.Read));
            try
            {
                string[] data = ReadLine();

                return data;
            }
            finally
            {
                this.reader.Close();
                this.reader = current;
                this.Line = line;
            }
        }

        public static string[] GetFirstRow(string strFile, CultureInfo locale)
        {
            // Builds the reader directly, without Open's existence check, so a missing file
            // surfaces as the constructor's IOException; the using block closes the reader
            // afterwards.
            using (CSVFileReader reader = new CSVFileReader(strFile, locale))
            {
                return reader.GetFirstRow();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
