/*
 * Converts a CSV of per-respondent utility draws into a binary temporary file, then serves any
 * draw on demand through a memory-mapped view of that file. Open reads the header to size the
 * records and writes each data row as one fixed-length record of doubles. It also stores that
 * record's byte offset under the respondent ID and the zero-based draw number in a nested
 * dictionary. Once the writer is closed, the file is mapped, and GetDraw uses the stored offset to
 * read a single record, so draws can be requested in any order. Dispose releases the map and
 * deletes the temp file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides utilities from a set of random draws, in a CSV format where the respondent ID is
    /// in the first column and the draw number is in the second column.  The random draws are provided
    /// in random order.
    /// </summary>
    public class RandomCSVDrawUtilityProvider : IUtilityFileDataProvider, IUtilityDraws
    {
        /// <summary>
        /// Opens a BRASATEC file of utility draws
        /// </summary>
        /// <param name="strFile">The file to open</param>
        /// <param name="locale">The culture in which to interpret numbers in the file</param>
        /// <param name="progress">A progress meter for the operation</param>
        public static RandomCSVDrawUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            try
            {
                TraceTimer tt = new TraceTimer(string.Format("Open {0}", strFile));

                // Progress is optional; when it is given, it is started before any reading so that
                // CheckForCancel can be polled once per row.
                if (progress != null)
                {
                    progress.EnableVisualProgress(false);
                    progress.EnableCancel(true);
                    progress.Begin();
                }

                RandomCSVDrawUtilityProvider provider = new RandomCSVDrawUtilityProvider();
                provider.DataFile = strFile;
                // Path.GetTempFileName creates an empty file and returns its path; the writer
                // below reopens it with FileMode.Create, and Dispose deletes it.
                provider.strMMFFile = Path.GetTempFileName();
                Trace.WriteLine(string.Format("RandomCSVDrawUtilityProvider created temp file {0}", provider.strMMFFile));

                using (SimpleCSVFileReader dr = SimpleCSVFileReader.Open(strFile, locale))
                {
                    string[] astrHeaders = dr.ColumnLabels;
                    int iNumColumns = dr.ColumnCount;

                    // Column 0 is the respondent ID, column 1 the draw number and column 2 the fit
                    // value, so only the remaining columns are utilities; six columns give 3
                    // utilities.
                    provider.iNumUtilities = iNumColumns - 3;
                    // Each record holds the fit plus every utility as 8-byte doubles, so with 3
                    // utilities a record is 8 * 4 = 32 bytes and the third data row starts at
                    // offset 64.
                    provider.iRecordLength = 8 * (provider.iNumUtilities + 1);

                    dr.ReadLine();  // skip header

                    using (BinaryWriter writer = new BinaryWriter(new FileStream(provider.strMMFFile, FileMode.Create, FileAccess.Write)))
                    {
                        // Counts rows converted so far plus one, so an error on the first data row
                        // reports 1; the header row is not counted.
                        int iLineNum = 1;
                        string[] astrResponses = null;
                        while ((astrResponses = dr.ReadLine()) != null)
                        {
                            try
                            {
                                // Capture the offset in the memory mapped file
                                long lOffset = writer.BaseStream.Position;

                                // Parse out the respondent and draw.
                                string strID = astrResponses[0];
                                // Draw numbers in the file are 1-based and are stored 0-based, so
                                // a file value of 1 becomes key 0, which is the draw argument
                                // GetDraw expects.
                                int iDraw = Convert.ToInt32(astrResponses[1], locale) - 1;

                                // Each respondent gets its own inner map from draw number to
                                // record offset, created on the first row seen for that ID.
                                if (!provider.dicOffsets.ContainsKey(strID))
                                {
                                    provider.dicOffsets[strID] = new Dictionary<int, long>();
                                }

                                // Because this is an indexer assignment, when the same ID and draw
                                // appear twice the offset of the later row is kept.
                                provider.dicOffsets[strID][iDraw] = lOffset;

                                // Convert the rest of the utilities.
                                writer.Write(Convert.ToDouble(astrResponses[2], locale));

                                // The fit is written before this loop, so GetDraw reads it at
                                // record offset 0 and the utilities from offset 8; a blank fit
                                // cell fails conversion, whereas a blank utility cell becomes NaN.
                                for (int i = 3; i < iNumColumns; i++)
                                {
                                    // Writing NaN for blank cells keeps every record the same
                                    // length, which the offset arithmetic and fixed view size
                                    // depend on.
                                    if (!string.IsNullOrWhiteSpace(astrResponses[i]))
                                    {
                                        writer.Write(double.Parse(astrResponses[i], locale));
                                    }
                                    else
                                    {
                                        writer.Write(double.NaN);
                                    }
                                }

                                // Counts data rows; DrawCount divides this by the respondent
                                // count, so 2 respondents and 500 rows give 250 draws.
                                provider.iDrawCount += 1;
                                iLineNum += 1;
                            }
                            catch (ArgumentException)
                            {
                                // Each inner handler adds the row position to the message; the
                                // outer catch (Exception) in Open then wraps it again, so the
                                // caller sees the row message under "More information".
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
                // IOExceptions raised outside the per-row try reach this handler with the original
                // as the inner exception; those raised inside a row have already become plain
                // Exceptions.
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
        /// Maps respondent ID to a map from zero-based draw number to the byte offset of that
        /// draw's record; its keys also define RespondentIDs and the positions used by GetDraw(int,
        /// int).
        /// </summary>
        private Dictionary<string, Dictionary<int, long>> dicOffsets = new Dictionary<string, Dictionary<int, long>>();
        private int iNumUtilities;
        private int iRecordLength;
        private int iDrawCount;

        #endregion

        /// <summary>
        /// The finalizer calls Dispose so the temp file is removed even if the owner never disposes
        /// the provider.
        /// </summary>
        ~RandomCSVDrawUtilityProvider()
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

        public int RespondentCount { get { return this.dicOffsets.Keys.Count; } }
        /// <summary>
        /// Assumes every respondent has the same number of draws; integer division truncates, so 3
        /// respondents and 301 rows give 100.
        /// </summary>
        public int DrawCount { get { return this.iDrawCount / this.RespondentCount; } }
        public IEnumerable<string> RespondentIDs { get { return this.dicOffsets.Keys; } }

        public bool IsRespondentAvailable(string strID)
        {
            return this.dicOffsets.ContainsKey(strID);
        }

        public UtilityCase GetDraw(string strID, int draw)
        {
            UtilityCase uc = new UtilityCase { ID = strID, Weight = 1.0 };
            uc.Utilities = new double[this.iNumUtilities];

            // An unknown ID or draw number throws KeyNotFoundException from the dictionary lookup
            // before any view is created.
            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.dicOffsets[strID][draw], this.iRecordLength))
            {
                // Record layout: the fit at byte 0, followed by iNumUtilities doubles starting at
                // byte 8.
                uc.UtilityFit = accessor.ReadDouble(0);
                accessor.ReadArray<double>(8, uc.Utilities, 0, this.iNumUtilities);
            }

            return uc;
        }

        public UtilityCase GetDraw(int idx, int draw)
        {
            // Positions follow the dictionary's key enumeration, the same order RespondentIDs
            // yields; the keys are copied to a new array on every call.
            return this.GetDraw(this.dicOffsets.Keys.ToArray()[idx], draw);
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
            catch { }
        }

        #endregion
    }
}
