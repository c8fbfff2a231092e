/*
 * Holds one choice task as a concept-by-attribute matrix of levels plus one response value per
 * concept. Helpers find an all-zero none concept, test the responses and build reduced copies. A
 * second, static class fills those response vectors from a constant-sum CSV. It opens a legacy
 * choice reader and a writer that shares the reader's none option, then loads every respondent's
 * row into a dictionary keyed by ID. For each respondent read, it overwrites the responses task by
 * task before writing the respondent out; read or lookup errors end the run with a false result
 * and the message in strResults.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.CBC
{
    #region Public Members
    /// <summary>
    /// Rows of Concepts are concepts and columns are attributes, and Responses runs parallel to the
    /// rows. Create enforces equal counts; the property setters do not.
    /// </summary>
    public class ChoiceTask
    {
        #region Constructors
        /// <summary>
        /// Concepts and Responses start null, so NumConcepts, NumAttributes and NumResponses read 0
        /// until arrays are assigned.
        /// </summary>
        public ChoiceTask()
        {
            TaskLabel = string.Empty;
            TaskType = ChoiceTaskType.Random;
            Concepts = null;
            Responses = null;
            TaskWeight = 1.0;
            ResponseTime = 0;
            DualResponseChoice = DualNoneResponse.Missing;
            DualResponseTime = 0;
        }
        #endregion
        #region Properties
        public string TaskLabel { get; set; }
        public ChoiceTaskType TaskType { get; set; }
        public double[,] Concepts { get; set; }
        public double[] Responses { get; set; }
        public double TaskWeight { get; set; }
        public int ResponseTime { get; set; }
        public DualNoneResponse DualResponseChoice { get; set; }
        public int DualResponseTime { get; set; }
        #endregion

        #region Useful Computational Properties
        public int NumConcepts { get { return Concepts == null ? 0 : Concepts.RowCount(); } }
        public int NumAttributes { get { return Concepts == null ? 0 : Concepts.ColumnCount(); } }
        public int NumResponses { get { return Responses == null ? 0 : Responses.Length; } }
        #endregion

        #region Concept Indexer and Data Validation
        public double this[int concept, int att]
        {
            get { return Concepts[concept, att]; }
            set { Concepts[concept, att] = value; }
        }

        /// <summary>
        /// Returns a new list holding one row, so changing the list does not touch Concepts.
        /// </summary>
        public IEnumerable<double> this[int concept]
        {
            get
            {
                List<double> data = new List<double>();
                for (int i = 0; i < NumAttributes; i++)
                    data.Add(Concepts[concept, i]);
                return data;
            }
        }

        #endregion

        #region Concept None / Response Properties
        /// <summary>
        /// A none concept is any row whose attribute levels are all zero. A row with zero
        /// attributes also counts, because All on an empty sequence is true.
        /// </summary>
        public bool HasNoneConcept
        {
            get
            {
                for (int i = 0; i < NumConcepts; i++)
                    if (this[i].All(x=>x==0))
                        return true;
                return false;
            }
        }

        /// <summary>
        /// Gives the first all-zero row, or -1 when there is none. With rows {1,2}, {0,0}, {3,1}
        /// the result is 1.
        /// </summary>
        public int NoneConceptIndex
        {
            get
            {
                for (int i = 0; i < NumConcepts; i++)
                    if (this[i].All(x => x == 0))
                        return i;
                return -1;
            }
        }

        /// <summary>
        /// True when any response is nonzero, so a response of -1 also counts.
        /// </summary>
        public bool HasResponse { get { return Responses.Where(y => y != 0).Count() > 0; } }
        public bool HasResponseExcludingNone {
            get {
                // The positional Where skips the none concept's slot. With responses {0,0,5} and
                // the none concept at index 2 this gives false, while HasResponse gives true.
                if (HasNoneConcept)
                    return Responses.Where((y, i) => i != NoneConceptIndex && y != 0).Count() > 0;
                return HasResponse;
            }
        }

        public bool HasBestWorstResponse {
            get { 
                // Requires exactly one 1 and exactly one -1. {1,0,-1} passes, but {1,1,-1} and
                // {1,0,0} do not; other values are not checked.
                return Responses.Where(y => y == 1).Count() == 1 && Responses.Where(y => y == -1).Count() == 1;
            }
        }
        #endregion

        #region Methods
        public static ChoiceTask Create(ConjointTask design, IEnumerable<double> responses)
        {
            // Throws when the response count differs from the design's concept count; otherwise
            // every design cell is copied. responses is enumerated twice, once for Count and once
            // for ToArray.
            if (design.NumConcepts != responses.Count())
                throw new Exception("The number of responses does not equal the number of concepts.");

            ChoiceTask obj = new ChoiceTask();
            obj.Concepts = new double[design.NumConcepts, design.NumAttributes];
            for (int i = 0; i < design.NumConcepts; i++)
            {
                for (int j = 0; j < design.NumAttributes; j++)
                {
                    obj[i, j] = design[i, j];
                }
            }
            obj.Responses = responses.ToArray();
            return obj;
        }

        public CBCData.ChoiceTaskListItem ToListItem()
        {
            // The third argument is true only for Random tasks.
            return new CBCData.ChoiceTaskListItem(TaskLabel, TaskType, TaskType == ChoiceTaskType.Random);
        }

        public ChoiceTask CopyWithoutNone()
        {
            ChoiceTask obj = new ChoiceTask();
            obj.TaskLabel = string.Copy(TaskLabel);
            obj.TaskType = TaskType;

            obj.TaskWeight = TaskWeight;
            obj.ResponseTime = ResponseTime;

            // When an all-zero row exists, the copy keeps rows and responses 0 through
            // NumConcepts-2 and leaves out the last row. With 4 concepts it keeps 3.
            int iConcepts = this.NumConcepts - (this.HasNoneConcept ? 1 : 0);
            obj.Concepts = new double[iConcepts, this.NumAttributes];
            obj.Responses = new double[iConcepts];
            for (int i = 0; i < iConcepts; i++)
            {
                for (int j = 0; j < obj.NumAttributes; j++)
                {
                    obj[i, j] = this[i, j];
                }
                obj.Responses[i] = Responses[i];
            }
            return obj;
        }

        public ChoiceTask CopyWithoutWorst()
        {
            ChoiceTask obj = new ChoiceTask();
            obj.TaskLabel = string.Copy(TaskLabel);
            obj.TaskType = TaskType;

            obj.TaskWeight = TaskWeight;
            obj.ResponseTime = ResponseTime;
            obj.DualResponseChoice = DualResponseChoice;
            obj.DualResponseTime = DualResponseTime;

            obj.Concepts = new double[NumConcepts, NumAttributes];
            obj.Responses = new double[NumConcepts];
            for (int i = 0; i < NumConcepts; i++)
            {
                for (int j = 0; j < obj.NumAttributes; j++)
                {
                    obj[i, j] = this[i, j];
                }
                // Responses of -1 stay at the new array's default of 0, so {1,0,-1} becomes
                // {1,0,0}.
                if (Responses[i] != -1)
                    obj.Responses[i] = Responses[i];
            }
            return obj;
        }

        public ChoiceTask CopyWithoutBest()
        {
            ChoiceTask obj = new ChoiceTask();
            obj.TaskLabel = string.Copy(TaskLabel);
            obj.TaskType = TaskType;

            obj.TaskWeight = TaskWeight;
            obj.ResponseTime = ResponseTime;
            obj.DualResponseChoice = DualResponseChoice;
            obj.DualResponseTime = DualResponseTime;

            obj.Concepts = new double[NumConcepts, NumAttributes];
            obj.Responses = new double[NumConcepts];
            for (int i = 0; i < NumConcepts; i++)
            {
                for (int j = 0; j < obj.NumAttributes; j++)
                {
                    obj[i, j] = this[i, j];
                }
                // Only the -1 response survives and becomes 1, while every other slot stays 0, so
                // {1,0,-1} becomes {0,0,1}.
                if (Responses[i] == -1)
                    obj.Responses[i] = 1;
            }
            return obj;
        }
        #endregion
    }
    #endregion


    public static class ChoToChsConverter
    {
        public static bool Convert(string strChs, string strCho, string strResponseFile, System.Globalization.CultureInfo locale, ref string strResults)
        {
            bool bResult = true;
            // Both files are opened outside the try, so a failure to open or create them reaches
            // the caller as an exception rather than as a false result. The writer is created with
            // the reader's none option.
            using (LegacyChoiceFileReader choFile = LegacyChoiceFileReader.Open(strCho))
            using (LegacyChoiceFileWriter chsFile = LegacyChoiceFileWriter.Create(strChs, choFile.NoneOption))
            {
                try
                {
                    ConstantSumResponses responses = null;
                    // An empty path skips loading and leaves responses null.
                    if (strResponseFile != string.Empty)
                    {
                        string strReadResults = string.Empty;
                        // ReadSumData reports data-row errors by returning null with a message.
                        // That message is thrown here so the catch below records it.
                        responses = ConstantSumResponses.ReadSumData(strResponseFile, locale, ref strReadResults);
                        if (responses == null) 
                            throw new Exception(strReadResults);
                    }
                    CBCRespondent resp;
                    while (choFile.ReadNextRespondent(out resp))
                    {
                        // iCount runs across all of a respondent's tasks, so values are consumed
                        // in order. With 2 tasks of 3 concepts, task 2 concept 1 reads value index
                        // 3, the fourth number after the ID.
                        int iCount = 0;
                        for (int i = 0; i < resp.TaskCount; ++i)
                        {
                            for (int j = 0; j < resp.Tasks[i].NumConcepts; ++j)
                            {
                                // The indexer throws if the ID is absent or the row is too short,
                                // which ends the whole conversion through the catch below.
                                resp.Tasks[i].Responses[j] = responses[resp.ID, iCount++];
                            }
                        }
                        chsFile.AddRespondent(resp);
                    }
                }
                catch (System.Exception e)
                {
                    strResults = e.Message;
                    bResult = false;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Maps each respondent ID string to the numbers that followed it on its CSV row.
        /// </summary>
        private class ConstantSumResponses
        {
            System.Collections.Generic.Dictionary<string, double[]> dicRespondents =
                new System.Collections.Generic.Dictionary<string, double[]>();

            public double this[string id, int idx]
            {
                get
                {
                    // Both a missing ID and a short row throw ArgumentException; the value number
                    // in the message is 1-based.
                    if (!dicRespondents.ContainsKey(id))
                        throw new ArgumentException(string.Format("The respondent ({0}) was not found in the response file.",id));
                    
                    double[] resps = dicRespondents[id];
                    if (idx >= resps.Length)
                        throw new ArgumentException(string.Format("Respondent {0} is missing a value (#{1}) in the response file.  " +
                            "Please check the file to make sure it is complete.",id, idx+1));
                    
                    return resps[idx];
                }
            }

            /// <summary>
            /// A failure on the header line is thrown, while errors on data rows return null with
            /// the message in strResults.
            /// </summary>
            public static ConstantSumResponses ReadSumData(string strFile, System.Globalization.CultureInfo locale, 
                ref string strResults)
            {
                ConstantSumResponses data = new ConstantSumResponses();
                BRASATEC.Data.IO.CSVFileReader rdr = BRASATEC.Data.IO.CSVFileReader.Open(strFile, locale);
                try
                {
                    // read first line as headers
                    string[] strHeaders = rdr.ReadLine();
                    // An empty file gives no first line. The exception this raises is replaced by
                    // the generic header message in the catch below.
                    if (strHeaders == null) throw new Exception();

                    // check to see if the first line is really data
                    bool bValidHeaders = false;
                    // The first line counts as a header when any field fails to parse as a number
                    // in the given culture. If every field parses, as in "101,10,0", the reader
                    // rewinds so that line is read as data.
                    foreach (string strHeader in strHeaders)
                    {
                        double d = 0; 
                        if (!double.TryParse(strHeader, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, locale, out d))
                        {
                            bValidHeaders = true;
                            break;
                        }
                    }
                    if(!bValidHeaders) 
                        rdr.SeekToBegin();
                }
                catch
                {
                    throw new Exception("There was an error attempting to read the header line.");
                }

                try
                {
                    string[] strLine = rdr.ReadLine();
                    // Reading stops at end of file or at the first line with no fields, so rows
                    // after such a line are not loaded.
                    while (strLine != null && strLine.Length > 0)
                    {
                        int iCol = 0;
                        string strID = strLine[iCol++];
                        // The first field is the ID and every remaining field becomes a value, so
                        // rows may differ in length.
                        double[] dats = new double[strLine.Length - 1];
                        for (int i = 0; i < dats.Length;i++)
                        {
                            try
                            {
                                dats[i] = 0;
                                // Blank cells stay 0 and other cells must parse in the locale. The
                                // error message counts columns from 1 including the ID, so the
                                // first value is column 2.
                                if (strLine[iCol].Trim().Length>0)
                                    dats[i] = double.Parse(strLine[iCol], locale);
                            }
                            catch (FormatException)
                            {
                                throw new FormatException(string.Format("The field '{0}' for respondent {1}, column {2} is not a valid number.",
                                    strLine[iCol], strID, iCol+1));
                            }
                            ++iCol;
                        }

                        // A repeated ID stops loading instead of overwriting the earlier row.
                        if (data.dicRespondents.ContainsKey(strID))
                            throw new ArgumentException(string.Format("At least two respondents have the same respondent number ({0}).  " +
                                "Please correct this before continuing.", strID));

                        data.dicRespondents[strID] = dats;
                        strLine = rdr.ReadLine();
                    }
                }
                catch (Exception e)
                {
                    strResults = e.Message;
                    return null;
                }

                return data;
            }
        }

    }
}
