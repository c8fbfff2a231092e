/*
 * Writes rows of values to a delimited text file, one line per AddLine call, using the culture's
 * list separator and CSVFile.FormatField for each value. Create overwrites any existing file, and
 * the writer stays open until Close, Dispose or the finalizer.
 */
using System;
using System.IO;
using System.Globalization;
using System.Text;

namespace BRASATEC.Data.IO
{
    public class CSVFileWriter : IDisposable
    {
        private StreamWriter writer;
        private CultureInfo locale;

        private CSVFileWriter()
        {

        }

        ~CSVFileWriter()
        {
            Close();
        }

        public static CSVFileWriter Create(string strFile, CultureInfo locale)
        {
            // Encoding.UTF8 makes the StreamWriter write a UTF-8 byte order mark at the start of
            // the file.
            return Create(strFile, Encoding.UTF8, locale);
        }

        public static CSVFileWriter Create(string strFile, Encoding encoding, CultureInfo locale)
        {
            CSVFileWriter writer = new CSVFileWriter();
            writer.writer = new StreamWriter(strFile, false, encoding);
            writer.locale = locale;

            return writer;
        }

        public void AddLine(params object[] items)
        {
            // With no items a blank line is still written. Line breaks inside text values become
            // spaces because FormatField removes them by default.
            if (items != null && items.Length > 0)
            {
                writer.Write(CSVFile.FormatField(items[0], locale));
                for (int i = 1; i < items.Length; ++i)
                {
                    writer.Write(locale.TextInfo.ListSeparator);
                    writer.Write(CSVFile.FormatField(items[i], locale));
                }
            }
            writer.WriteLine();
        }

        public void Close()
        {
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
