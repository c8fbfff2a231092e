/*
 * Converts a CSV with one row of utilities per respondent into a binary temporary file of
 * fixed-length records and replays them through a memory-mapped view strictly in file order. Open
 * gives each new respondent ID the next position in a list and writes that position at the start
 * of its record, ahead of the fit and utilities. No offsets are kept: each GetRespondent call
 * reads the record at a shared cursor, checks that it belongs to the requested respondent, and
 * then advances the cursor by one record. Callers must therefore fetch respondents in the same
 * order as the CSV rows, starting from the first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using LumenWorks.Framework.IO.Csv;
using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides utilities from a set of individual utilties in a CSV format, where
    /// the respondent ID is in the first column.  Respondent information is provided
    /// in sequential order.
    /// </summary>
    public class SequentialCSVUtilityProvider : IUtilityFileDataProvider, IIndividualUtilities
    {
        /// <summary>
        /// Opens an BRASATEC file of utility draws
        /// </summary>
        /// <param name="strFile">The file to open</param>
        /// <param name="locale">The culture in which to interpret numbers in the file</param>
        /// <param name="progress">A progress meter for the operation</param>
        public static SequentialCSVUtilityProvider Open(string strFile, CultureInfo locale, IProgressMeter progress)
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

                SequentialCSVUtilityProvider provider = new SequentialCSVUtilityProvider();
                provider.DataFile = strFile;
                // Path.GetTempFileName creates an empty file; the writer below reopens it with
                // FileMode.Create, and Dispose deletes it.
                provider.strMMFFile = Path.GetTempFileName();

                // The true argument tells CsvReader that the first row is a header, so
                // ReadNextRecord returns only data rows.
                using (CsvReader reader = new CsvReader(new StreamReader(strFile), true, locale))
                {
                    reader.GetFieldHeaders();

                    int iNumColumns = reader.FieldCount;

                    // Column 0 is the respondent ID and column 1 the fit, so only the remaining
                    // columns are utilities; five columns give 3 utilities.
                    provider.iNumUtilities = iNumColumns - 2;
                    // A 4-byte Int32 position comes ahead of the 8-byte fit and utilities; with 3
                    // utilities a record is 4 + 32 = 36 bytes, so the second record starts at
                    // offset 36.
                    provider.iRecordLength = 4 + 8 * (provider.iNumUtilities + 1);

                    using (BinaryWriter writer = new BinaryWriter(new FileStream(provider.strMMFFile, FileMode.Create, FileAccess.Write)))
                    {
                        // Counts rows converted so far plus one; the header is not counted, so an
                        // error on the first data row reports 1.
                        int iLineNum = 1;
                        while (reader.ReadNextRecord())
                        {
                            try
                            {
                                // Handle the respondent ID.
                                int iIndex = provider.lstRespIDs.IndexOf(reader[0]);
                                // IndexOf searches lstRespIDs linearly, so an ID repeated on a
                                // later row reuses its position and that respondent is then
                                // expected again at that point in the read sequence. A new ID is
                                // written as the current count and then appended.
                                if (iIndex >= 0)
                                {
                                    writer.Write(iIndex);
                                }
                                else
                                {
                                    writer.Write(provider.lstRespIDs.Count);
                                    provider.lstRespIDs.Add(reader[0]);
                                }

                                // The fit comes right after the Int32 position, so GetRespondent
                                // reads it at byte 4; a blank fit cell fails conversion.
                                writer.Write(Convert.ToDouble(reader[1], locale));

                                // Convert the rest of the utilities.
                                for (int i = 2; i < iNumColumns; i++)
                                {
                                    // Blank utility cells are written as NaN so every record keeps
                                    // the same length and the cursor steps stay aligned.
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
        /// Distinct respondent IDs in order of first appearance; a list position is the index
        /// stored in each record and is what GetRespondent(int) accepts.
        /// </summary>
        private List<string> lstRespIDs = new List<string>();
        private int iNumUtilities;
        private int iRecordLength;
        /// <summary>
        /// Read cursor: the byte offset of the next record to read. It starts at 0, is shared by
        /// both GetRespondent overloads, and nothing resets it.
        /// </summary>
        private long lOffset;

        #endregion

        /// <summary>
        /// The finalizer calls Dispose so the temp file is removed even if the owner never disposes
        /// the provider.
        /// </summary>
        ~SequentialCSVUtilityProvider()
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
            get { return this.lstRespIDs.Count; }
        }

        public IEnumerable<string> RespondentIDs
        {
            get { return this.lstRespIDs; }
        }

        public bool IsRespondentAvailable(string strID)
        {
            // This is a linear search of the list, not a hashed lookup.
            return this.lstRespIDs.Contains(strID);
        }

        public UtilityCase GetRespondent(string strID)
        {
            // An unknown ID gives -1, which never matches a stored position, so the check below
            // throws for it.
            int iIndex = this.lstRespIDs.IndexOf(strID);
            
            UtilityCase uc = new UtilityCase { ID = strID, Weight = 1.0 };
            uc.Utilities = new double[this.iNumUtilities];

            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.lOffset, this.iRecordLength))
            {
                // Confirms that the record under the cursor belongs to the requested respondent;
                // an out-of-order request throws here and leaves the cursor unchanged.
                int iActualIndex = accessor.ReadInt32(0);

                if (iActualIndex != iIndex)
                {
                    throw new Exception("The read draw is not the one expected.");
                }

                // The fit sits at byte 4 after the Int32 position, and the utilities start at byte
                // 12.
                uc.UtilityFit = accessor.ReadDouble(4);
                accessor.ReadArray<double>(12, uc.Utilities, 0, this.iNumUtilities);

            }

            // The cursor advances only after a successful read, so the next call must ask for the
            // respondent on the following CSV row.
            this.lOffset += this.iRecordLength;

            return uc;
        }

        public UtilityCase GetRespondent(int idx)
        {
            // idx is a position in lstRespIDs; an out-of-range value makes the list indexer throw
            // before the file is touched.
            string strID = this.lstRespIDs[idx];
            UtilityCase uc = new UtilityCase { ID = strID, Weight = 1.0 };
            uc.Utilities = new double[this.iNumUtilities];

            using (MemoryMappedViewAccessor accessor = this.mmf.CreateViewAccessor(this.lOffset, this.iRecordLength))
            {
                int iActualIndex = accessor.ReadInt32(0);

                // The stored position is compared directly with idx, since both count respondents
                // in order of first appearance.
                if (iActualIndex != idx)
                {
                    throw new Exception("The read draw is not the one expected.");
                }

                uc.UtilityFit = accessor.ReadDouble(4);
                accessor.ReadArray<double>(12, uc.Utilities, 0, this.iNumUtilities);

            }

            // The cursor advances only after a successful read; it is the same cursor the string
            // overload uses, so the two overloads can be mixed only in file order.
            this.lOffset += this.iRecordLength;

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
