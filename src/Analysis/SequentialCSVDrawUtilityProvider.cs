/*
 * Converts a CSV of per-respondent utility draws into a binary temporary file of fixed-length
 * records and replays them through a memory-mapped view strictly in file order. Open gives each
 * new respondent ID the next position in a list, and every record stores that position and the
 * zero-based draw number ahead of the fit and utilities. No offsets are kept: GetDraw reads the
 * record at a shared cursor, checks that it holds the requested respondent and draw, and then
 * advances the cursor by one record. Callers must therefore request draws in exactly the order the
 * rows appear in the CSV, starting from the first row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides utilities from a set of random draws, in a CSV format where the respondent ID is
    /// in the first column and the draw number is in the second column.  The random draws are provided
    /// in sequential order.
    /// </summary>
    public class SequentialCSVDrawUtilityProvider : IUtilityFileDataProvider, IUtilityDraws
    {
        /// <summary>
        /// Opens a BRASATEC file of utility draws
        /// </summary>
        /// <param name="strFile">The file to open</param>
        /// <param name="locale">The culture in which to interpret numbers in the file</param>
        /// <param name="progress">A progress meter for the operation</param>
        public static SequentialCSVDrawUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress) 
        {
            try 
            {
                TraceTimer tt = new TraceTimer(string.Format("Open {0}", strFile));

                // Progress is optional; when it is given, it is started before reading so that
                // CheckForCancel can be polled once per row.
                if (progress != null)
                {
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                SequentialCSVDrawUtilityProvider provider = new SequentialCSVDrawUtilityProvider();
                provider.DataFile = strFile;
                // Path.GetTempFileName creates an empty file; the writer below reopens it with
                // FileMode.Create, and Dispose deletes it.
                provider.strMMFFile = Path.GetTempFileName();
                Trace.WriteLine(string.Format("SequentialCSVDrawUtilityProvider created temp file {0}", provider.strMMFFile));

                using (SimpleCSVFileReader dr = SimpleCSVFileReader.Open(strFile, locale))
                {
                    string[] astrHeaders = dr.ColumnLabels;
                    int iNumColumns = dr.ColumnCount;

                    // Columns 0 to 2 hold the ID, draw number and fit, so only the remaining
                    // columns are utilities; six columns give 3 utilities.
                    provider.iNumUtilities = iNumColumns - 3;
                    // Two Int32s (respondent position and draw) take 8 bytes ahead of the fit and
                    // utilities; with 3 utilities a record is 8 + 32 = 40 bytes, so the third row
                    // starts at offset 80.
                    provider.iRecordLength = 8 + 8 * (provider.iNumUtilities + 1);

                    dr.ReadLine();  // skip header

                    using (BinaryWriter writer = new BinaryWriter(new FileStream(provider.strMMFFile, FileMode.Create, FileAccess.Write)))
                    {

                        // Counts rows converted so far plus one; the header is not counted, so an
                        // error on the first data row reports 1.
                        int iLineNum = 1;
                        string[] astrResponses = null;
                        while ((astrResponses = dr.ReadLine()) != null)
                        {
                            try
                            {
                                // Handle the respondent and draw ID.
                                int iIndex = provider.lstRespIDs.IndexOf(astrResponses[0]);
                                // IndexOf searches lstRespIDs linearly, so an ID seen on any
                                // earlier row reuses its position. A new ID is written as the
                                // current count before it is appended, so the first distinct ID
                                // gets 0 and the second gets 1.
                                if (iIndex >= 0)
                                {
                                    writer.Write(iIndex);
                                }
                                else
                                {
                                    writer.Write(provider.lstRespIDs.Count);
                                    provider.lstRespIDs.Add(astrResponses[0]);
                                }

                                // Draw numbers in the file are 1-based and are stored 0-based, so
                                // a file value of 1 becomes 0, which is the draw argument GetDraw
                                // compares against.
                                writer.Write(Convert.ToInt32(astrResponses[1], locale)-1);
                                
                                // Convert the rest of the utilities.
                                writer.Write(Convert.ToDouble(astrResponses[2], locale));

                                // The fit is written before this loop and is read back at byte 8,
                                // with the utilities from byte 16; a blank fit cell fails
                                // conversion.
                                for (int i = 3; i < iNumColumns; i++)
                                {
                                    // Blank utility cells are written as NaN so every record keeps
                                    // the same length and the cursor steps stay aligned.
                                    if (!string.IsNullOrWhiteSpace(astrResponses[i]))
                                    {
                                        writer.Write(double.Parse(astrResponses[i], locale));
                                    }
                                    else
                                    {
                                        writer.Write(double.NaN);
                                    }
                                }

                                // Counts data rows; DrawCount divides this by the number of
                                // distinct respondents.
                                provider.iDrawCount += 1;
                                iLineNum += 1;
                            }
                            catch (ArgumentException)
                            {
                                // Each inner handler adds the row position to the message; the
                                // outer catch (Exception) wraps it again, so the row message
                                // appears under "More information".
                                throw new ArgumentException(string.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", iLineNum));
                            }
                            catch (FormatException)
                            {
                                throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", iLineNum));
                            }
                            catch (Exception e)
                            {
                                throw new Exception(string.Format("On or near line {0}: {1}", iLineNum, e.Message));
                            }

                            // Allow the user to cancel.
                            if (progress != null && progress.CheckForCancel())
                            {
                                // Cancelling stops reading and returns null instead of a provider.
                                return null;
                            }

                        }

                        // The writer must be closed so every record is flushed to disk before the
                        // file is mapped below.
                        writer.Close();
                    }
                }

                // The map's capacity comes from the file length; an input with no data rows leaves
                // the file empty, and mapping a zero-length file throws, which the outer handler
                // reports.
                provider.mmf = MemoryMappedFile.CreateFromFile(provider.strMMFFile, FileMode.Open);
                if (progress != null)
                {
                    progress.End();
                }
                
                tt.Finish(false);
                return provider;
            } 
            catch (IOException e) 
            {
                // IOExceptions raised outside the per-row try arrive here with the original as the
                // inner exception; those inside a row have already become plain Exceptions.
                throw new IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), e);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}",
                    e.Message));
            }
        }

        #region Private Members

        private MemoryMappedFile mmf;
        private string strMMFFile = string.Empty;

        /// <summary>
        /// Distinct respondent IDs in order of first appearance; a list position is the index
        /// stored in each record and is what GetDraw(int, int) accepts.
        /// </summary>
        private List<string> lstRespIDs = new List<string>();
        private int iNumUtilities;
        private int iRecordLength;
        private int iDrawCount;
        /// <summary>
        /// Read cursor: the byte offset of the next record GetDraw will read. It starts at 0, is
        /// shared by both GetDraw overloads, and nothing resets it.
        /// </summary>
        private long lOffset;

        #endregion

        /// <summary>
        /// The finalizer calls Dispose so the temp file is removed even if the owner never disposes
        /// the provider.
        /// </summary>
        ~SequentialCSVDrawUtilityProvider()
        {
            Dispose();
        }

        #region IUtilityDataProvider Members

        public string Name { get { return "CSV Draws"; } }
        public UtilityProviderType ProviderType { get { return UtilityProviderType.File; } }
        public UtilityType UtilityType { get { return UtilityType.Draws; } }
        public bool SupportsFitStatistic { get { return true; } }

        #endregion

        #region IUtilityFileDataProvider Members

        public string FileFilter { get { return CSVFile.FileFilter; } }
        public string DataFile { get; private set; }

        #endregion

        #region IUtilityCalibratedDraws Members

        public int RespondentCount { get { return this.lstRespIDs.Count; } }
        /// <summary>
        /// Integer division truncates, so 3 respondents and 301 rows give 100.
        /// </summary>
        public int DrawCount { get { return this.iDrawCount / this.lstRespIDs.Count; } }
        public IEnumerable<string> RespondentIDs { get { return this.lstRespIDs; } }

        public bool IsRespondentAvailable(string strID)
        {
            // This is a linear search of the list, not a hashed lookup.
            return this.lstRespIDs.Contains(strID);
        }

        public UtilityCase GetDraw(string strID, int draw)
        {
            // An unknown ID gives -1, which never matches a stored position, so the check below
            // throws for it.
            int iIndex = this.lstRespIDs.IndexOf(strID);

            UtilityCase uc = new UtilityCase { ID = strID, Weight = 1.0 };
            uc.Utilities = new double[this.iNumUtilities];

            using  (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.lOffset, this.iRecordLength))
            {
                // Confirms that the record under the cursor is the one requested; a request made
                // out of file order throws here and leaves the cursor unchanged.
                int iActualIndex = accessor.ReadInt32(0);
                int iDraw = accessor.ReadInt32(4);

                if (iActualIndex != iIndex || iDraw != draw)
                {
                    throw new Exception("The read draw is not the one expected.");
                }

                // The fit sits at byte 8 after the two Int32s, and the utilities start at byte 16.
                uc.UtilityFit = accessor.ReadDouble(8);
                accessor.ReadArray<double>(16, uc.Utilities, 0, this.iNumUtilities);
            }

            // The cursor advances only after a successful read, so the next call must ask for the
            // following CSV row.
            this.lOffset += this.iRecordLength;
            return uc;
        }

        public UtilityCase GetDraw(int idx, int draw)
        {
            // idx is a position in lstRespIDs, that is, the order in which IDs first appeared in
            // the file.
            return this.GetDraw(this.lstRespIDs[idx], draw);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// This can run twice, once explicitly and once from the finalizer; the second call
        /// disposes the map again and finds the file already gone.
        /// </summary>
        public void Dispose()
        {
            if (this.mmf != null)
            {
                this.mmf.Dispose();
            }

            // Failures while deleting the temp file are swallowed, so the delete step never throws
            // out of Dispose.
            try
            {
                if (File.Exists(this.strMMFFile))
                {
                    File.Delete(this.strMMFFile);
                }
            }
            catch {}
        }

        #endregion
    }
}
