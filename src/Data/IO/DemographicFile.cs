using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using BRASATEC.Application;

namespace BRASATEC.Data.IO
{
    public class DemographicFile
    {
        /// <summary>
        /// Gets the file extensions that are supported.
        /// </summary>
        public static string FileFilter
        {
            get
            {
                return CSVFile.FileFilter;
            }
        }

        #region Variable declarations
        /// <summary>
        /// The file that was read at construction.
        /// </summary>
        public string FileName
        {
            get { return strFileName; }
        }
        private string strFileName = string.Empty;

        /// <summary>
        /// Indicates whether the file contains labels for each variable.
        /// </summary>
        public bool HasLabels 
        {
            get { return lstLabels.Count > 0; }
        }
        
        /// <summary>
        /// Indicates the number of variables per respondent.
        /// </summary>
        public int NumVariables
        {
            // Every respondent has the same count, since rows are rectangular, so the first entry
            // is enough; an empty file gives zero.
            get
            {
                foreach (RespondentDemographicInfo i in dicRespondents.Values)
                    return i.NumVariables;
                return 0;
            }
        }

        /// <summary>
        /// Indicates the number of respondents.
        /// </summary>
        public int NumRespondents
        {
            get { return dicRespondents.Count; }
        }

        /// <summary>
        /// Gets the variable labels.
        /// </summary>
        public string[] VariableLabels
        {
            get
            {
                if(lstLabels.Count > 0)
                    return lstLabels.ToArray();
                // Default names are 1-based, matching GetVariableLabels: the first variable is
                // Variable1.
                string[] s = new string[NumVariables];
                for (int i = 0; i < NumVariables; i++)
                    s[i] = string.Format("Variable{0}", i + 1);
                return s;
            }
        }

        /// <summary>
        /// Gets the collection of respondent ids in the order which they are listed in the file.
        /// </summary>
        public IEnumerable<string> RespondentIDs
        {
            get { return dicRespondents.Keys; }
        }

        /// <summary>
        /// A string that indicates the column label for the respondent ids.
        /// </summary>
        public string RespondentColumnLabel
        {
            get { return strResponentLabel; }
        }
        private string strResponentLabel = "Respondent";

        /// <summary>
        /// Gets the information for the specified participant.
        /// </summary>
        /// <param name="strRespID">The respondent id.</param>
        /// <returns>A RespondentDemographicInfo object for the participant or null if the respondent id was not found.</returns>
        public RespondentDemographicInfo this[string strRespID]
        {
            get
            {
                RespondentDemographicInfo info = null;
                if (dicRespondents.TryGetValue(strRespID, out info))
                    return info;
                return null;
            }
        }

        private List<string> lstLabels = new List<string>();
        private Dictionary<string, RespondentDemographicInfo> dicRespondents = new Dictionary<string, RespondentDemographicInfo>();
        #endregion

        #region file read operations
        private DemographicFile(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            try
            {
                // setup the variable labels
                this.strFileName = strFile;
                this.lstLabels = GetVariableLabels(strFile, locale).ToList() ;

                using (CSVFileReader cur = CSVFileReader.Open(strFile, locale))
                {
                    if (progress != null)
                    {
                        progress.EnableVisualProgress(false);
                        progress.EnableCancel(true);
                        progress.Begin();
                    }
                    int iRow = 1;
                    string[] flds = cur.ReadLine();
                    int iNumCols = flds.Length;
                    // A first row judged to be a header is skipped, but its column count is kept
                    // as the width every data row must match.
                    if (CSVFile.IsNumericFileHeaderLine(flds, locale))
                    {
                        ++iRow;
                        flds = cur.ReadLine();
                    }

                    // column labels were read elsewhere
                    // we also check the number of columns
                    while (flds != null && (progress == null || !progress.CheckForCancel()))
                    {
                        try
                        {
                            // Rows must have the same column count as the first row of the file,
                            // header or not.
                            if (flds.Length != iNumCols)
                                throw new Exception(string.Format("On row {0}, {1} columns were expected but {2} were found.  Demographic files should be rectangular.", iRow, iNumCols, flds.Length));

                            // One value per column after the id, so a row of three fields yields
                            // two variables; a blank or whitespace-only field becomes NaN instead
                            // of failing the parse.
                            double[] adVars = new double[flds.Length - 1];
                            for (int i = 1; i < flds.Length; i++)
                            {
                                if (flds[i].Trim().Length == 0)
                                    adVars[i - 1] = double.NaN;
                                else
                                    adVars[i - 1] = double.Parse(flds[i], locale);
                            }
                            // Dictionary.Add throws ArgumentException on a repeated id, which the
                            // handler below reports as a duplicate respondent.
                            this.dicRespondents.Add(flds[0], new RespondentDemographicInfo(flds[0], adVars));
                            ++iRow;
                            flds = cur.ReadLine();
                        }
                        catch (ArgumentException)
                        {
                            throw new ArgumentException(string.Format("On or near line {0}: There is a duplicate respondent number in the demographic data.", iRow));
                        }
                        catch (FormatException)
                        {
                            throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", iRow));
                        }
                        catch (Exception exc)
                        {
                            // Every other failure in a row is rethrown with the row number, then
                            // wrapped again by the outer handler.
                            throw new Exception(string.Format("On or near line {0}: {1}", iRow, exc.Message));
                        }
                    }
                    if (progress != null)
                        progress.End();
                }
            }
            catch (System.IO.IOException exc)
            {
                throw new System.IO.IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFileName), exc);
            }
            catch (Exception exc)
            {
                throw new Exception(string.Format("An error occurred reading the demographics file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", exc.Message));
            }
        }
        
        /// <summary>
        /// Use this method to open a demographic file.  For large demographics files, use an IProgressMeter object.
        /// </summary>
        /// <param name="strFile">The file name.</param>
        /// <param name="progress">A reader that shows progress and to allow the user to cancel.</param>
        /// <param name="locale">The current locale.</param>
        public static DemographicFile Open(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            return new DemographicFile(strFile, locale, progress);
        }

        /// <summary>
        /// Analyzes a file.
        /// </summary>
        /// <param name="strFile">The file to analyze.</param>
        /// <param name="locale">The current locale.</param>
        public static string Analyze(string strFile, CultureInfo locale, IProgressMeter progress)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                if (progress != null && progress.CheckForCancel())
                {
                    sb.Append("**Canceled");
                }
                else
                {
                    DemographicFile file = Open(strFile, locale, progress);
                    sb.AppendFormat("Summary of {0}\n", strFile);
                    sb.AppendFormat("   Number of cases: {0}\n", file.NumRespondents);
                    sb.AppendFormat("   Number of variables per case: {0}\n", file.NumVariables);
                    if (file.HasLabels)
                    {
                        sb.AppendFormat("   The file contains these variable labels:\n");
                        foreach (string s in file.VariableLabels)
                        {
                            sb.AppendFormat("      {0}\n", s);
                        }
                    }
                    else
                    {
                        sb.AppendFormat("   The file does not contain labels.  Default labels will be used.\n");
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are returned as the report text instead of being thrown.
                return exc.Message;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Gets an array of variable labels maintained in the demographics file.
        /// </summary>
        public static string[] GetVariableLabels(string strFile, CultureInfo locale)
        {
            string[] flds = CSVFileReader.GetFirstRow(strFile, locale);
            if (flds == null)
            {
                return new string[0];
            }
            // The same test that makes the reader skip the first row as a header.
            bool hasLabels = CSVFile.IsNumericFileHeaderLine(flds, locale);

            // The first column is the respondent id, so the label array is one shorter than the
            // row.
            string[] s = new string[flds.Length - 1];
            if (hasLabels)
            {
                for (int i = 1; i < flds.Length; i++)
                {
                    s[i - 1] = flds[i];
                }
            }
            else
            {
                // always start with one because the first variable is an id
                for (int i = 1; i < flds.Length; i++)
                {
                    s[i - 1] = string.Format("Variable{0}", i);
                }
            }
            return s;
        }

        /// <summary>
        /// Counts the categories of each variable in the demographics file.
        /// </summary>
        /// <returns>int[], where each entry corresponds to a variable.  A value of -1 indicates the variable is probably continuous.  Otherwise, the value
        /// is the number of categories defined by the variable.  Zero is not allowed.</returns>
        public static int[] BuildDemographicCategories(string strFile, CultureInfo locale)
        {
            try
            {
                // The whole file is reread and parsed on each call; no cached data is used.
                DemographicFile demFile = DemographicFile.Open(strFile, locale, null);

                // build the demographic category count list
                int[] aiDemCats = new int[demFile.NumVariables];
                aiDemCats.InitializeZero();
                foreach (DemographicFile.RespondentDemographicInfo rdi in demFile.dicRespondents.Values)
                {
                    for (int i = 0; i < rdi.NumVariables; i++)
                    {
                        if (aiDemCats[i] >= 0)
                        {
                            // A value counts toward categories only if it is a whole number above
                            // zero; NaN fails the floor/ceiling equality, so a blank field also
                            // marks the variable continuous.
                            if (Math.Floor(rdi.Variables[i]) == Math.Ceiling(rdi.Variables[i]) && rdi.Variables[i] > 0)
                            {
                                // The category count is the largest whole value seen, so values 1,
                                // 3 and 2 give 3 categories.
                                aiDemCats[i] = Math.Max(aiDemCats[i], Convert.ToInt32(rdi.Variables[i]));
                            }
                            else
                            {
                                // Once -1, the variable stays continuous because the check above
                                // skips it for all later respondents.
                                aiDemCats[i] = -1; // detected a non-integer value, so assume the variable is continuous.
                            }
                        }
                    }
                }
                return aiDemCats;
            }
            catch
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Demographic information for a respondent.
        /// </summary>
        public class RespondentDemographicInfo
        {
            /// <summary>
            /// The respondent id.
            /// </summary>
            public string RespondentID {get;private set;}
            /// <summary>
            /// An array of the variables for the respondent.
            /// </summary>
            public double[] Variables {get;private set;}
            public int NumVariables
            {
                get { return (Variables == null ? 0 : Variables.Length); }
            }
            internal RespondentDemographicInfo(string strRespID, double[] adVars)
            {
                this.RespondentID = strRespID;
                this.Variables = adVars;
            }
        }
    }
}
