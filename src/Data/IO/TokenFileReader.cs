using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Globalization;

namespace BRASATEC.Data.IO
{
    /// <summary>
    /// A token file reader  allows for easy reading of streaming token files
    /// such as CSV, TAB, and similar token-delimited files.
    /// </summary>
    public class TokenFileReader : IDisposable
    {
        /// <summary>
        /// The underlying StreamReader object used to read from disk
        /// </summary>
        StreamReader reader;
        /// <summary>
        /// The file name and path
        /// </summary>
        public string FileName { get; private set; }
        /// <summary>
        /// The file's current line (1-indexed) - the end result of the last GetNextToken() or GetNextLine() calls
        /// </summary>
        public int Line { get; private set; }
        /// <summary>
        /// The file's current token (1-indexed) - the end result of the last GetNextToken() call 
        /// </summary>
        public int Token { get; private set; }

        /// <summary>
        /// The queue of tokens to read from (for GetNextToken() only)
        /// </summary>
        Queue<string> que = new Queue<string>();

        /// <summary>
        /// Private constructor, only used internally through Open() family of methods
        /// </summary>
        TokenFileReader()
        {
        }

        /// <summary>
        /// Open a file for tokenized file reading
        /// </summary>
        /// <param name="strFile">The file name</param>
        static public TokenFileReader Open (string strFile)
        {
            // The file is checked before the constructor runs, so a missing file never leaves a
            // half-built reader.
            if (!File.Exists (strFile))
                throw new FileNotFoundException(string.Format ("The file '{0}' could not be located.", 
                    strFile));
            // The reader can only be created through Open, so reader is never null until Close.
            TokenFileReader o = new TokenFileReader ();
            o.FileName = strFile;
            // StreamReader uses its default UTF-8 reading with BOM detection.
            o.reader = new StreamReader (strFile);
            return o;
        }

        /// <summary>
        /// Get the next token from the file
        /// </summary>
        /// <returns>A string containing the token contents, or null if EOF</returns>
        public string GetNextToken ()
        {
            // If no tokens remain, read the next line
            if (que.Count == 0)
            {
                // Line counts only lines that hold tokens. Blank lines are skipped without
                // counting, so Line can be lower than the physical line number.
                string strLine = reader.ReadLine();
                // Skip past all blank lines
                while (strLine != null && strLine.Trim().Length == 0)
                    strLine = reader.ReadLine();
                // If one wasn't found, jsut return a null token
                if (strLine == null)
                    return null;
                // Otherwise process the line
                Line++;
                // Token restarts at 0 for each new line and becomes 1 when the first token is
                // returned.
                Token = 0;
                // Split around the white space characters
                foreach (string strToken in strLine.Split(new char[] { ' ', '\t' }, 
                    StringSplitOptions.RemoveEmptyEntries))
                    // Add each token to the queue
                    que.Enqueue(strToken);
            }
            // Always add to the token count
            Token++;
            // Return the next in the queue
            return que.Dequeue();
        }

        /// <summary>
        /// Read the next full line from the file
        /// </summary>
        /// <returns>The contents of an entire line in the file</returns>
        /// <remarks>
        /// You cannot read a fractional line, though you can call GetNextToken() first one or
        /// more times, so that any remaining token on the line will be returned first
        /// </remarks>
        public string GetNextLine()
        {
            // Lines read here do not advance Line, so error positions after a GetNextLine call are
            // off.
            if (que.Count == 0)
                return reader.ReadLine();
            else
                throw new Exception("The token queue is not empty.  You cannot read part of a line.");
        }

        /// <summary>
        /// Start over at the beginning of a file
        /// </summary>
        public void SeekToBegin()
        {
            // The base stream is moved first, then the buffer is cleared. In the other order,
            // buffered data from the old position would be returned.
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            // Any BOM is read again after the seek, under StreamReader's own handling.
            reader.DiscardBufferedData();
            // Counters and queued tokens are reset so that positions match the restarted file.
            Line = 0;
            Token = 0;
            que.Clear();
        }

        /// <summary>
        /// Closes the token file
        /// </summary>
        public void Close()
        {
            // Close can be called more than once. Any call to read after Close throws, because
            // reader is null.
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }

        /// <summary>
        /// Closes the token file
        /// </summary>
        public void Dispose()
        {
            // Dispose and Close do the same thing, so a using block and an explicit Close can be
            // combined.
            Close();
        }
    }

    // Extension methods
    public static class TokenFileReaderExtensions
    {
        /// <summary>
        /// Get a positive integer, or throw an exception with detail on the line, token
        /// and what type of field it was that failed conversion.
        /// </summary>
        /// <param name="reader">The text file</param>
        /// <param name="strErrorField">The field being read (for error messages)</param>
        /// <returns>A positive integer, or -1 if EOF</returns>
        public static int GetPositiveInteger(this TokenFileReader reader, string strErrorField)
        {
            // EOF returns -1, a value never returned for valid input, which makes the sentinel
            // clear.
            string strField = reader.GetNextToken();
            // Null means end of file, not an empty token. Empty tokens are never produced.
            if (strField == null)
                return -1;
            // Whether this accepts 0 depends on IsPositiveInteger. Values beyond int range make
            // Convert.ToInt32 throw an overflow instead.
            if (!strField.IsPositiveInteger())
                throw new Exception(string.Format("The {3} ({0}) on line {1}, position {2} is not valid.",
                    strField, reader.Line, reader.Token, strErrorField));
            else
                return Convert.ToInt32(strField);
        }

        /// <summary>
        /// Get an integer, or throw an exception with detail
        /// </summary>
        /// <returns>If EOF, returns iEOFCode, otherwise the integer value found</returns>
        public static int GetInteger(this TokenFileReader reader, string strErrorField, int iEOFCode)
        {
            // The caller picks the EOF code, so it should choose a value that cannot appear as
            // real data.
            string strField = reader.GetNextToken();
            if (strField == null)
                return iEOFCode;
            // The error message gives the field label, the token, and the 1-based line and token
            // position.
            if (!strField.IsInteger())
                throw new Exception(string.Format("The {3} ({0}) on line {1}, position {2} is not valid.",
                    strField, reader.Line, reader.Token, strErrorField));
            else
                return Convert.ToInt32(strField);            
        }

        /// <summary>
        /// Get a real number, or throw an exception with detail
        /// </summary>
        /// <returns>If EOF, returns Double.NaN, otherwise the double value found</returns>
        public static double GetNumber(this TokenFileReader reader, string strErrorField)
        {
            // EOF returns NaN. Callers must test with double.IsNaN, because NaN == NaN is false.
            string strField = reader.GetNextToken();
            if (strField == null)
                return Double.NaN;
            double dValue;
            if (!double.TryParse(strField, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dValue))
                throw new Exception(string.Format("The {3} ({0}) on line {1}, position {2} is not valid.",
                    strField, reader.Line, reader.Token, strErrorField));
            else
                return dValue;
        }
        
    }
}
