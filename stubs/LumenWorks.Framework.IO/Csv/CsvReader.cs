// Stand-in for LumenWorks.Framework.IO.Csv.CsvReader (outside CSV reader library, served by no
// registry): only the members the program calls, written from its callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Reads CSV records whose fields are separated by a culture's list separator (";" for de-DE,
    /// "," for en-US). Fields may be quoted: a quoted field can hold the separator, line breaks and
    /// doubled quotes. Empty lines are skipped and an empty field reads as "".
    /// </summary>
    public class CsvReader : IDisposable
    {
        private TextReader m_reader;
        private readonly char m_chDelimiter;
        private readonly bool m_bHasHeaders;
        private bool m_bInitialized;
        private string[] m_astrHeaders = new string[0];
        private int m_iFieldCount;
        /// <summary>
        /// The first record, read ahead when FieldCount is asked before ReadNextRecord.
        /// </summary>
        private string[] m_astrPending;
        private string[] m_astrFields;
        private long m_lRecordIndex = -1;

        /// <summary>
        /// With hasHeaders the first record is taken as the field headers and not returned as
        /// data. The delimiter is the first character of the culture's list separator.
        /// </summary>
        public CsvReader(TextReader reader, bool hasHeaders, CultureInfo culture)
        {
            m_reader = reader;
            m_bHasHeaders = hasHeaders;
            m_chDelimiter = culture.TextInfo.ListSeparator[0];
        }

        /// <summary>
        /// The number of fields of every record: that of the header row, or else of the first
        /// record. Known before the first ReadNextRecord, which still returns that record.
        /// </summary>
        public int FieldCount
        {
            get
            {
                Initialize();
                return m_iFieldCount;
            }
        }

        /// <summary>
        /// Index of the current data record, from 0 (the header row is not counted); -1 before the
        /// first record.
        /// </summary>
        public long CurrentRecordIndex
        {
            get { return m_lRecordIndex; }
        }

        /// <summary>
        /// A field of the current record.
        /// </summary>
        public string this[int field]
        {
            get { return m_astrFields[field]; }
        }

        /// <summary>
        /// The header fields, or an empty array when the reader was told there are no headers.
        /// </summary>
        public string[] GetFieldHeaders()
        {
            Initialize();
            return (string[])m_astrHeaders.Clone();
        }

        /// <summary>
        /// Moves to the next record; false at the end of the data. A record whose field count
        /// differs from FieldCount throws a FormatException that names the record.
        /// </summary>
        public bool ReadNextRecord()
        {
            Initialize();
            string[] astrRecord = m_astrPending ?? ReadRecord();
            m_astrPending = null;
            if (astrRecord == null)
            {
                m_astrFields = null;
                return false;
            }

            m_lRecordIndex++;
            if (astrRecord.Length != m_iFieldCount)
            {
                throw new FormatException(string.Format("Record {0} has {1} fields where {2} were expected.", m_lRecordIndex + 1, astrRecord.Length, m_iFieldCount));
            }

            m_astrFields = astrRecord;
            return true;
        }

        /// <summary>
        /// Copies the fields of the current record into array, from index 0.
        /// </summary>
        public void CopyCurrentRecordTo(string[] array)
        {
            m_astrFields.CopyTo(array, 0);
        }

        /// <summary>
        /// Closes the underlying reader.
        /// </summary>
        public void Dispose()
        {
            if (m_reader != null)
            {
                m_reader.Dispose();
                m_reader = null;
            }
        }

        /// <summary>
        /// Reads the header row, or reads the first record ahead, to learn the field count.
        /// </summary>
        private void Initialize()
        {
            if (m_bInitialized)
            {
                return;
            }

            m_bInitialized = true;
            if (m_bHasHeaders)
            {
                m_astrHeaders = ReadRecord() ?? new string[0];
                m_iFieldCount = m_astrHeaders.Length;
            }
            else
            {
                m_astrPending = ReadRecord();
                m_iFieldCount = m_astrPending == null ? 0 : m_astrPending.Length;
            }
        }

        /// <summary>
        /// Reads one record, skipping empty lines; null at the end of the input.
        /// </summary>
        private string[] ReadRecord()
        {
            while (m_reader.Peek() == '\r' || m_reader.Peek() == '\n')
            {
                m_reader.Read();
            }
            if (m_reader.Peek() == -1)
            {
                return null;
            }

            List<string> lstFields = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool bQuoted = false;
            bool bInQuotes = false;
            while (true)
            {
                int ch = m_reader.Read();
                if (bInQuotes)
                {
                    if (ch == -1)
                    {
                        // An unclosed quote takes the rest of the input.
                        lstFields.Add(sb.ToString());
                        return lstFields.ToArray();
                    }
                    if (ch == '"')
                    {
                        if (m_reader.Peek() == '"')
                        {
                            m_reader.Read();
                            sb.Append('"');
                        }
                        else
                        {
                            bInQuotes = false;
                        }
                    }
                    else
                    {
                        sb.Append((char)ch);
                    }
                }
                else if (ch == -1 || ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && m_reader.Peek() == '\n')
                    {
                        m_reader.Read();
                    }
                    lstFields.Add(sb.ToString());
                    return lstFields.ToArray();
                }
                else if (ch == m_chDelimiter)
                {
                    lstFields.Add(sb.ToString());
                    sb.Length = 0;
                    bQuoted = false;
                }
                else if (ch == '"' && sb.Length == 0 && !bQuoted)
                {
                    bQuoted = true;
                    bInQuotes = true;
                }
                else
                {
                    sb.Append((char)ch);
                }
            }
        }
    }
}
