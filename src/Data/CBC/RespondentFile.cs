using System;
using System.Globalization;

using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Reader for a CSV respondent file: respondent id, version, then the responses
    /// </summary>
    public class RespondentFile : IDisposable
    {
        #region Variables
        /// <summary>
        /// Null once closed; ReadNextRespondent throws while it is null, and Close skips it.
        /// </summary>
        private CSVFileReader filData;
        /// <summary>
        /// Used only to name the file in read error messages.
        /// </summary>
        private string strFileName = string.Empty;
        private CultureInfo locale = null;
        #endregion

        #region Constructor / Destructor logic

        /// <summary>
        /// Private constructor - use Open to create an instance
        /// </summary>
        private RespondentFile()
        {
        }

        /// <summary>
        /// Closes the file when the object is collected
        /// </summary>
        ~RespondentFile()
        {
            // Close is a no-op on a second call, so running it here after Dispose does no harm.
            Close();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Opens the respondent file and skips its header line if present
        /// </summary>
        public static RespondentFile Open(string strFileName, CultureInfo locale)
        {
            RespondentFile file = new RespondentFile();
            file.strFileName = strFileName;
            file.locale = locale;
            file.filData = CSVFileReader.Open(strFileName, locale);
            // The header is consumed here, so the first ReadNextRespondent returns the first
            // respondent rather than the header row.
            file.ReadHeader();
            return file;
        }

        /// <summary>
        /// Closes the underlying file
        /// </summary>
        public void Close()
        {
            if (filData != null) {
                filData.Close();
                // Clearing the reader is what makes repeated Close, Dispose and finalizer calls
                // no-ops.
                filData = null;
            }
        }

        /// <summary>
        /// Moves back to the first respondent in the file
        /// </summary>
        public void SeekToBegin()
        {
            filData.SeekToBegin();
            // Rewinding also rewinds past the header, so the header has to be skipped again or it
            // would be read as a respondent.
            ReadHeader();
        }

        /// <summary>
        /// Reads the next respondent line; returns false at the end of the file
        /// </summary>
        public bool ReadNextRespondent(out string strRespondent, out int iVersion, out double[] adResponses)
        {
            strRespondent = string.Empty;
            iVersion = -1;
            adResponses = null;
            if (filData == null) {
                throw new Exception("The file has not been opened.");
            }
            try {
                string[] astrFields = filData.ReadLine();
                if (astrFields == null || astrFields.Length == 0) {
                    return false;
                }
                int iField = 0;
                // Field layout is respondent id, version, then one field per response.
                strRespondent = astrFields[iField++];
                iVersion = int.Parse(astrFields[iField++]);
                // Example: "R1,3,1,,0" has 5 fields, giving 3 responses {1, 0, 0}. Blank fields
                // read as 0.0.
                adResponses = new double[astrFields.Length - 2];
                for (int i = 0; i < adResponses.Length; i++, iField++) {
                    adResponses[i] = 0.0;
                    if (astrFields[iField].Trim().Length > 0) {
                        adResponses[i] = double.Parse(astrFields[iField], locale);
                    }
                }
                if (iField != astrFields.Length) {
                    throw new Exception();
                }
            } catch (Exception ex) {
                // Every parse or index failure surfaces as a plain Exception naming the file and
                // line, and the original exception type is lost.
                throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filData.Line, ex.Message));
            }
            // A line with an empty respondent id ends reading just like end of file.
            return strRespondent.Length != 0;
        }

        /// <summary>
        /// Disposes the object by closing the file
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads the first line and rewinds when it holds only numbers (no header)
        /// </summary>
        private void ReadHeader()
        {
            try {
                string[] astrFields = filData.ReadLine();
                // An empty file has no first line and is reported as a header error.
                if (astrFields == null) {
                    throw new Exception();
                }
                bool bHeader = false;
                double dValue;
                foreach (string strField in astrFields) {
                    // One non-numeric field marks the line as a header. A blank field also fails
                    // TryParse, so a first data line with an empty response is treated as a header
                    // and skipped.
                    if (!double.TryParse(strField, out dValue)) {
                        bHeader = true;
                        break;
                    }
                }
                if (!bHeader) {
                    // An all-numeric first line is data, so rewind to keep it for the first read.
                    filData.SeekToBegin();
                }
            } catch {
                throw new Exception("There was an error attempting to read the header line.");
            }
        }

        #endregion
    }
}
