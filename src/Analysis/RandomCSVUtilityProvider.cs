/*
 * Converts a CSV with one row of utilities per respondent into a binary temporary file, then
 * serves any respondent on demand through a memory-mapped view. Open parses the file with the
 * LumenWorks CsvReader, writes each row as a fixed-length record of doubles, and stores the
 * record's byte offset under the respondent ID. Once the writer is closed, the file is mapped, and
 * both GetRespondent overloads read one record at its stored offset, so respondents can be fetched
 * in any order. Dispose releases the map and deletes the temp file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using LumenWorks.Framework.IO.Csv;
using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides utilities from a set of individual utilties in a CSV format, where
    /// the respondent ID is in the first column.  Respondent information is provided
    /// in random order.
    /// </summary>
    public class RandomCSVUtilityProvider : IUtilityFileDataProvider, IIndividualUtilities
    {
        /// <summary>
        /// Opens an BRASATEC file of utility draws
        /// </summary>
        /// <param name="strFile">The file to open</param>
        /// <param name="locale">The culture in which to interpret numbers in the file</param>
        /// <param name="progress">A progress meter for the operation</param>
        public static RandomCSVUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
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

                RandomCSVUtilityProvider provider = new RandomCSVUtilityProvider();
                provider.DataFile = strFile;
                // Path.GetTempFileName creates an empty file; the writer below reopens it with
                // FileMode.Create, and Dispose deletes it.
                provider.strMMFFile = Path.GetTempFileName();

                // The true argument tells CsvReader that the first row is a header, so
                // ReadNextRecord returns only data rows and no manual header skip is needed.
                using (CsvReader reader = new CsvReader(new StreamReader(strFile), true, locale))
                {
                    reader.GetFieldHeaders();

                    int iNumColumns = reader.FieldCount;

                    // Column 0 is the respondent ID and column 1 the fit, so only the remaining
                    // columns are utilities; five columns give 3 utilities.
                    provider.iNumUtilities = iNumColumns - 2;
                    // The fit plus each utility, 8 bytes apiece: with 3 utilities a record is 32
                    // bytes, so the second respondent's record starts at offset 32.
                    provider.iRecordLength = 8 * (provider.iNumUtilities + 1);

                    using (BinaryWriter writer = new BinaryWriter(new FileStream(provider.strMMFFile, FileMode.Create, FileAccess.Write)))
                    {
                        // Counts rows converted so far plus one; the header is not counted, so an
                        // error on the first data row reports 1.
                        int iLineNum = 1;
                        while (reader.ReadNextRecord())
                        {
                            try
                            {
                                long lOffset = writer.BaseStream.Position;

                                string strID = reader[0];

                                // Because this is an indexer assignment, a repeated ID keeps the
                                // offset of its last row; the earlier record stays in the file but
                                // can no longer be reached.
                                provider.dicOffsets[strID] =  lOffset;

                                // The fit goes first, so GetRespondent reads it at record offset 0
                                // and the utilities from offset 8; a blank fit cell fails
                                // conversion.
                                writer.Write(Convert.ToDouble(reader[1], locale));

                                for (int i = 2; i < iNumColumns; i++)
                                {
                                    // Blank utility cells are written as NaN so every record keeps
                                    // the same length and the stored offsets stay valid.
                                    if (!string.IsNullOrWhiteSpace(reader[i]))
                                    {
                                        writer.Write(double.Parse(reader[i], locale));
                                    }
                                    else
                                    {
                                        writer.Write(double.NaN);
                                    }
                                }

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
        /// Maps respondent ID to the byte offset of its record in the temp file; its keys define
        /// RespondentIDs and the positions used by GetRespondent(int).
        /// </summary>
        private Dictionary<string, long> dicOffsets = new Dictionary<string, long>();
        private int iNumUtilities;
        private int iRecordLength;

        #endregion

        /// <summary>
        /// The finalizer calls Dispose so the temp file is removed even if the owner never disposes
        /// the provider.
        /// </summary>
        ~RandomCSVUtilityProvider()
        {
            Dispose();
        }

        #region IUtilityDataProvider Members

        public string Name { get { return "CSV Individual Utilities"; } }
        public UtilityProviderType ProviderType { get { return UtilityProviderType.File; } }
        public UtilityType UtilityType { get { return UtilityType.Individual; } }
        public bool SupportsFitStatistic { get { return true; } }

        #endregion

        #region IUtilityFileDataProvider Members

        public string FileFilter { get { return CSVFile.FileFilter; } }
        public string DataFile { get; private set; }

        #endregion

        #region IIndividualUtilities Members

        public int RespondentCount
        {
            get { return this.dicOffsets.Keys.Count; }
        }

        public IEnumerable<string> RespondentIDs
        {
            get { return this.dicOffsets.Keys; }
        }

        public bool IsRespondentAvailable(string strID)
        {
            return this.dicOffsets.ContainsKey(strID);
        }

        public UtilityCase GetRespondent(string strID)
        {
            UtilityCase uc = new UtilityCase { ID = strID, Weight = 1.0 };
            uc.Utilities = new double[this.iNumUtilities];
            
            // An unknown ID throws KeyNotFoundException from the dictionary lookup before any view
            // is created.
            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.dicOffsets[strID], this.iRecordLength))
            {
                // Record layout: the fit at byte 0, followed by iNumUtilities doubles starting at
                // byte 8.
                uc.UtilityFit = accessor.ReadDouble(0);
                accessor.ReadArray<double>(8, uc.Utilities, 0, this.iNumUtilities);
            }

            return uc;
        }

        public UtilityCase GetRespondent(int idx)
        {
            // Positions follow the dictionary's key enumeration, the same order RespondentIDs
            // yields; the keys are copied to a new array on every call, and an out-of-range idx
            // throws.
            string strID = this.dicOffsets.Keys.ToArray()[idx];
            UtilityCase uc = new UtilityCase { ID = strID, Weight = 1.0 };
            uc.Utilities = new double[this.iNumUtilities];

            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.dicOffsets[strID], this.iRecordLength))
            {
                uc.UtilityFit = accessor.ReadDouble(0);
                accessor.ReadArray<double>(8, uc.Utilities, 0, this.iNumUtilities);
            }

            return uc;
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
