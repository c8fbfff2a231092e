/*
 * Holds the path of a demographic CSV file, reports its column labels and category counts, and
 * serves each respondent's numeric variables by id once the file has been read. Label and category
 * queries parse the file again on every call through DemographicFile. GetRespondent and
 * RespondentIDs use the data loaded by ReadDemographicFile, so that call must come first. Changing
 * the path raises DemographicFileChanged and sets the dirty flag, which stays set until
 * ClearDirty. QueryErrors checks that the stored path exists, whether another application holds it
 * open, and whether its extension is listed in the file filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Serialization;
using BRASATEC.Data.IO;
using BRASATEC.Application;

namespace BRASATEC.Data
{
    /// <summary>
    /// Class that represents a list of observations, each with a set of variables.
    /// </summary>
    public class DemographicData: IRequireApplicationSettings, IDemographicData, ISupportDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// An event indicating that the demographic file has changed.
        /// </summary>
        public event EventHandler DemographicFileChanged;

        /// <summary>
        /// The name of a file containing demographic data.  The first column should contain the case id, and the remaining
        /// columns should contain the data for that case.
        /// </summary>
        public string DemographicsFile { get; set; }

        public DemographicData()
        {
            // Starts as an empty string so that an unset path reads as no file in
            // IsDemographicDataAvailable and QueryErrors.
            DemographicsFile = string.Empty;
        }

        /// <summary>
        /// Excluded from XML serialization. It supplies the culture used to parse numbers, so it
        /// must be set before any member that reads the file.
        /// </summary>
        [XmlIgnore]
        public IApplicationSettings ApplicationSettings { get; set; }

        #region IDemographicData implementation
        public string GetDemographicFile()
        {
            return DemographicsFile;
        }

        public bool SetDemographicFile(string strDemoFile)
        {
            // The comparison ignores case, so changing only letter case, such as data.csv to
            // DATA.csv, neither raises the event nor marks the object dirty.
            if (string.Compare(DemographicsFile, strDemoFile, true) != 0)
            {
                DemographicsFile = strDemoFile;

                if (DemographicFileChanged != null)
                {
                    DemographicFileChanged(this, EventArgs.Empty);
                }
                ((ISupportDirtyEvents)this).SetDirty();
            }
            // Returns the dirty flag, not whether this call changed anything, so it stays true
            // after an earlier change until ClearDirty runs.
            return bIsDirty;
        }

        public bool IsDemographicDataAvailable
        {
            get
            { 
                // False for an empty path or for a file missing on disk, in which case
                // DemographicLabels returns an empty array.
                return !string.IsNullOrEmpty(DemographicsFile) 
                        && File.Exists(DemographicsFile);
            }
        }

        public IEnumerable<string> DemographicLabels
        {
            get 
            {
                if (!IsDemographicDataAvailable)
                    return new string[0];

                return DemographicFile.GetVariableLabels(DemographicsFile, ApplicationSettings.CurrentCulture);
            }
        }
        public string GetDemographicLabel(int idx)
        {
            // Parses the first row again on each call; idx is zero-based over the columns after
            // the id column.
            string[] labs = DemographicFile.GetVariableLabels(DemographicsFile, ApplicationSettings.CurrentCulture);
            return labs[idx];
        }

        public IEnumerable<int> DemographicCategories
        {
            get 
            { 
                // Opens and parses the whole file on every access. An entry is -1 once a variable
                // holds any non-integer, zero, negative or blank value; otherwise it is the
                // variable's largest value, so values 1, 3, 2 give 3.
                return DemographicFile.BuildDemographicCategories(DemographicsFile, ApplicationSettings.CurrentCulture); 
            }
        }

        public IEnumerable<string> RespondentIDs
        {
            get
            {
                // Reads from the data loaded by ReadDemographicFile; before that call
                // filDemographics is null.
                return filDemographics.RespondentIDs;
            }
        }

        public void ReadDemographicFile(IProgressMeter progress)
        {
            // Replaces any previously loaded data. If DemographicFile.Open throws, the assignment
            // never happens, so the earlier data stays in place.
            filDemographics = DemographicFile.Open(DemographicsFile, ApplicationSettings.CurrentCulture, progress);
        }

        private DemographicFile filDemographics;

        /// <summary>
        /// Get the demographic information for a respondent.
        /// </summary>
        /// <param name="strRespID">The respondent id.</param>
        /// <param name="adDemographics">An array of variables for  the respondent.</param>
        /// <returns>True if the respondent has demographic information, false otherwise.</returns>
        public bool GetRespondent(string strRespID, out double[] adDemographics)
        {
            if (filDemographics == null)
            {
                adDemographics = null;
                return false;
            }
            // Looks up the exact id string; the indexer returns null for an unknown id.
            DemographicFile.RespondentDemographicInfo info = filDemographics[strRespID];
            if (info == null)
            {
                adDemographics = null;
                return false;
            }
            // Hands out the stored array itself, in which blank fields appear as NaN.
            adDemographics = info.Variables;
            return true;
        }
        #endregion

        #region ISupportDirtyEvents implementation
        private event DirtyEventHandler eventDirtyChanged;
        event DirtyEventHandler ISupportDirtyEvents.DirtyChanged
        {
            // Adds a handler only once, so subscribing the same delegate twice still gives one
            // notification per change.
            add { if (eventDirtyChanged == null || !eventDirtyChanged.GetInvocationList().Contains(value)) eventDirtyChanged += value; }
            remove { eventDirtyChanged -= value; }
        }
        private bool bIsDirty;
        bool ISupportDirtyEvents.IsDirty
        {
            get { return bIsDirty; }
        }
        void ISupportDirtyEvents.SetDirty()
        {
            bIsDirty = true;
            // Raises DirtyChanged on every call, even when the flag was already set. Here the
            // argument is always Dirty.
            if (eventDirtyChanged != null)
                eventDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }
        void ISupportDirtyEvents.ClearDirty()
        {
            bIsDirty = false;
            // Here the argument is always NotDirty, since the flag was just cleared.
            if (eventDirtyChanged != null)
                eventDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }
        #endregion

        #region ISupportErrorQueries Members

        IEnumerable<ErrorQueryInfo> ISupportErrorQueries.QueryErrors(object obj)
        {
            ErrorQueryList queries = new ErrorQueryList();

            // if a demographic data file is set, make sure file is valid
            if (!string.IsNullOrEmpty(this.DemographicsFile))
            {
                // Each path through these branches adds at most one entry, so a missing file skips
                // the open-file and extension checks.
                if (!File.Exists(this.DemographicsFile))
                {
                    queries.Add("Error: The demographic data file does not exist.");
                }
                else if (this.filDemographics == null && FileHelpers.IsFileOpen(this.DemographicsFile, true))
                {
                    // Reached only when nothing has been loaded yet and the file is held open
                    // elsewhere; it is reported as a warning rather than an error.
                    queries.Add(ErrorQueryType.Warning, "The demogaphic data file '{0}' is open in another application.", this.DemographicsFile);
                }
                else
                {
                    // Builds a pattern such as *.csv from the path so it can be compared with the
                    // filter's pattern entries.
                    string ext = "*" + Path.GetExtension(this.DemographicsFile);
                    string fileFilter = DemographicFile.FileFilter;
                    // A filter alternates descriptions and patterns separated by '|', so an odd
                    // number of pieces means a half is missing, and the method throws.
                    string[] allFilters = fileFilter.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (allFilters.Length % 2 == 1)
                        throw new Exception("The file filter could not be parsed correctly.");
                    List<string> testExtensions = new List<string>();
                    // Odd indexes hold the pattern lists. For a filter such as CSV
                    // files|*.csv;*.txt, index 1 splits into *.csv and *.txt.
                    for (int i = 1; i < allFilters.Length; i += 2)
                    {
                        testExtensions.AddRange(allFilters[i].Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
                    }
                    bool hasExt = false;
                    foreach (string testExt in testExtensions)
                    {
                        // Patterns are trimmed and compared without regard to case, so *.CSV
                        // matches *.csv.
                        if (string.Compare(testExt.Trim(), ext, true) == 0)
                        {
                            hasExt = true;
                            break;
                        }
                    }
                    if (!hasExt)
                    {
                        queries.Add("Error: The response file requires one of the following extensions: {0}", string.Join("; ", testExtensions.ToArray()));
                    }
                }
            }

            // An empty list means no problems were found.
            return queries;
        }
        #endregion
    }

}
