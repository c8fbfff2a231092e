using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Reads a single CSV file where each line is one concept: respondent, task, concept, the
    /// attribute values, then a response. Lines are grouped into respondents by consecutive
    /// respondent IDs.
    /// </summary>
    public class CSVChoiceFile : ICBCDataFile, IDisposable
    {
        /// <summary>
        /// One parsed line of the combined file. Respondent stays a string, so IDs do not have to
        /// be numeric.
        /// </summary>
        private class CSVChoiceFileLine
        {
            public string Respondent = string.Empty;
            public int Task = -1;
            public int Concept = -1;
            public double[] Attributes = null;
            public double Response = 0;

            public CSVChoiceFileLine() { }

            /// <summary>
            /// Returns null for a null token array. Fewer than five tokens throws, because three ID
            /// columns and a response leave room for at least one attribute.
            /// </summary>
            public static CSVChoiceFileLine Create(string[] astrTokens, IFormatProvider locale)
            {
                // Skip any empty lines
                if (astrTokens == null)
                { return null; }

                // Make sure there are enough tokens
                if (astrTokens.Length < 5)
                { throw new Exception("There are not enough tokens to create a task."); }

                // Create the new task
                CSVChoiceFileLine line = new CSVChoiceFileLine();

                // Any conversion or count failure, including a culture-specific number format
                // error, is rethrown with one generic message. The original exception text is
                // lost.
                try
                {
                    int iCurToken = 0;

                    line.Respondent = astrTokens[iCurToken++];
                    line.Task = Convert.ToInt32(astrTokens[iCurToken++]);
                    line.Concept = Convert.ToInt32(astrTokens[iCurToken++]);

                    // The attribute count is the token count minus four (respondent, task,
                    // concept, response). For example, 9 tokens give 5 attributes.
                    line.Attributes = new double[astrTokens.Length - 4];
                    for (int j = 0; j < astrTokens.Length - 4; j++)
                    {
                        // A blank attribute cell is kept as 0 and does not throw. A blank response
                        // cell likewise leaves Response at 0.
                        if(!string.IsNullOrWhiteSpace(astrTokens[iCurToken]))
                        { line.Attributes[j] = Convert.ToDouble(astrTokens[iCurToken], locale); }
                        iCurToken++;
                    }

                    if(!string.IsNullOrWhiteSpace(astrTokens[iCurToken]))
                    { line.Response = Convert.ToDouble(astrTokens[iCurToken], locale); }
                    iCurToken++;

                    // Left as a guard on the token count. With the arithmetic above, the index
                    // always ends exactly at the array length.
                    if (iCurToken != astrTokens.Length)
                    { throw new Exception(); }
                }
                catch
                { throw new Exception("There was an error parsing a line."); }

                return line;
            }
        }

        // Instance members
        private CSVFileReader filData = null;
        private string strFileName = string.Empty;
        private System.Globalization.CultureInfo cultLocale = null;
        /// <summary>
        /// Holds the line that ended the previous respondent. That line belongs to the next
        /// respondent, so ReadNextRespondent has to replay it first.
        /// </summary>
        private string[] astrLastLine = null;
        private List<string> lstAttributeLabels = new List<string>();
        /// <summary>
        /// Set once when the file is opened. Finding it needs a separate pass over the first
        /// respondent.
        /// </summary>
        private ChoiceTaskNoneOption enumNoneType;

        // Construction
        private CSVChoiceFile()
        { }

        // Factory
        public static CSVChoiceFile Open(string strFileName, System.Globalization.CultureInfo locale)
        {
            CSVChoiceFile datThis = new CSVChoiceFile();
            datThis.strFileName = strFileName;
            datThis.cultLocale = locale;

            // Open the file
            datThis.filData = CSVFileReader.Open(strFileName, locale);
            // This reopens the file independently, so the file is read twice while opening. Any
            // failure there is swallowed and the result falls back to Present.
            datThis.enumNoneType = GetQuickNoneOption(strFileName, locale);

            // Read the header line
            datThis.ReadHeader();

            // Return the respondent file
            return datThis;
        }
        /// <summary>
        /// Unlike Dispose, this does not check for null. Calling it twice throws.
        /// </summary>
        public void Close()
        {
            filData.Close();
            filData = null;
        }

        /// <summary>
        /// Clears astrLastLine and rereads the header, so reading starts again at the first
        /// respondent.
        /// </summary>
        public void SeekToBegin()
        {
            filData.SeekToBegin();
            astrLastLine = null;
            ReadHeader();
        }

        /// <summary>
        /// Returns false only once no lines remain. Lines for the same respondent have to be
        /// contiguous; a respondent ID that appears again later in the file becomes a second
        /// respondent.
        /// </summary>
        public bool ReadNextRespondent(out CBCRespondent resp)
        {
            resp = null;

            // Make sure the file is actually opened
            if (filData == null)
            { throw new Exception("The file has not been opened."); }

            try
            {
                List<CSVChoiceFileLine> lstLines = new List<CSVChoiceFileLine>();

                // Add the previously read line (if there was one)
                if (astrLastLine != null && astrLastLine.Length > 0)
                { lstLines.Add(CSVChoiceFileLine.Create(astrLastLine, cultLocale)); }

                // Read all the lines for the respondent
                while (true)
                {
                    // An empty token array is treated as end of data. A blank line in the middle
                    // of the file therefore stops all further reading.
                    astrLastLine = filData.ReadLine();

                    // If null or empty, we're done reading respondents
                    if (astrLastLine == null || astrLastLine.Length == 0)
                    { break; }

                    CSVChoiceFileLine line = CSVChoiceFileLine.Create(astrLastLine, cultLocale);

                    // Done reading the respondent when we've reached a new respondent
                    if (lstLines.Count >= 1 && lstLines[0].Respondent != line.Respondent)
                    { break; }

                    lstLines.Add(line);
                }

                // lstLines is only non-empty when at least one line was read, so ConvertToTaskList
                // never sees an empty list.
                if (lstLines.Count > 0)
                { resp = CBCRespondent.Create(lstLines[0].Respondent, ConvertToTaskList(lstLines)); }
            }
            catch (Exception e)
            { throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filData.Line, e.Message)); }

            return (resp != null);
        }

        /// <summary>
        /// Read the first line of data and determine whether it contains the variable
        /// labels or the data itself.  If it is the variable labels, parse them out,
        /// otherwise, seek to the beggining of the file.
        /// </summary>
        private void ReadHeader()
        {
            try
            {
                // Attempt to read the first line of data
                string[] astrLine = filData.ReadLine();
                // An empty file fails here, so Open throws on a file with no lines.
                if (astrLine == null)
                { throw new Exception(); }

                // Check to see if any tokens are not numeric (which would imply that this is a header)
                bool bIsHeaderLine = false;
                double dTemp;

                foreach (string str in astrLine)
                {
                    dTemp = 0;
                    // If any single token is not numeric, the whole line is treated as a header.
                    // TryParse uses the current culture here, not the locale passed to Open.
                    if (!double.TryParse(str, out dTemp))
                    {
                        bIsHeaderLine = true;
                        break;
                    }
                }

                if (bIsHeaderLine)
                {
                    // Parse out the variable labels
                    lstAttributeLabels.Clear();
                    // The header is expected to be R, T, C, the attributes, then the response. A
                    // header with fewer than four tokens throws and is reported as a header error.
                    lstAttributeLabels.AddRange(astrLine);

                    // Remove the first tokens (R, T, C)
                    lstAttributeLabels.RemoveRange(0, 3);

                    // Remove the last token (response)
                    lstAttributeLabels.RemoveAt(lstAttributeLabels.Count - 1);

                    // Remove any extraneous double-quotes
                    for (int l = 0; l < lstAttributeLabels.Count; l++)
                    {
                        // A label that is only one double-quote character passes both checks. The
                        // second Remove then fails on the now-empty string.
                        if (lstAttributeLabels[l].StartsWith("\"") && lstAttributeLabels[l].EndsWith("\""))
                        {
                            lstAttributeLabels[l] = lstAttributeLabels[l].Remove(0, 1);
                            lstAttributeLabels[l] = lstAttributeLabels[l].Remove(lstAttributeLabels[l].Length - 1, 1);
                        }
                    }
                }
                else
                { filData.SeekToBegin(); }
            }
            catch
            { throw new Exception("There was an error attempting to read the header line."); }
        }

        /// <summary>
        /// Parse the CSV lines into tasks
        /// </summary>
        private List<ChoiceTask> ConvertToTaskList(List<CSVChoiceFileLine> lstDesign)
        {
            // Consecutive lines with the same task number form one task. A task number that
            // appears again later, out of order, starts a separate task.
            List<ChoiceTask> lstTasks = new List<ChoiceTask>();
            ConjointTask curTask = ConjointTask.Empty;
            List<double> lstContextResponses = new List<double>();
            // Needs at least one line. The caller guarantees this.
            int iCurTask = lstDesign[0].Task;

            for (int i = 0; i < lstDesign.Count; i++)
            {
                // Check to see if we're done with the current task
                if (lstDesign[i].Task != iCurTask)
                {
                    // Each line's Response is one entry per concept. The list is cleared for the
                    // next task.
                    lstTasks.Add(ChoiceTask.Create(curTask, lstContextResponses));
                    curTask = ConjointTask.Empty;
                    lstContextResponses.Clear();
                    iCurTask = lstDesign[i].Task;
                }

                // Add the concept to the task
                curTask.AddConcept(ConjointConcept.Create(lstDesign[i].Attributes));
                lstContextResponses.Add(lstDesign[i].Response);
            }

            // Always true when lstDesign is non-empty, because the last concept has just been
            // added.
            if (curTask.NumConcepts > 0)
            {
                // NOTE: the none concept will have been added already
                lstTasks.Add(ChoiceTask.Create(curTask, lstContextResponses));
            }

            return lstTasks;
        }

        /// <summary>
        /// Safe to call repeatedly because filData is nulled after closing. Close does not have
        /// this guard.
        /// </summary>
        public void Dispose()
        {
            if (filData != null)
            {
                filData.Close();
                filData = null;
            }
        }

        /// <summary>
        /// Quickly read in the specified file and determine if the default
        /// none option (all 0s) is present or not.
        /// </summary>
        public static ChoiceTaskNoneOption GetQuickNoneOption(string strFile, System.Globalization.CultureInfo locale)
        {
            // Reports NotPresent as soon as any task of the first respondent lacks a none concept.
            // A missing file, a parse error or an empty file all give Present.
            try
            {
                if (File.Exists(strFile))
                {
                    // Builds the object directly instead of calling Open, so it does not recurse
                    // back into GetQuickNoneOption.
                    using (CSVChoiceFile f = new CSVChoiceFile())
                    {
                        f.strFileName = strFile;
                        f.cultLocale = locale;

                        // Open the file
                        f.filData = CSVFileReader.Open(strFile, locale);

                        // Read the header line
                        f.ReadHeader();

                        CBCRespondent resp = null;
                        if (f.ReadNextRespondent(out resp))
                        {
                            foreach (ChoiceTask task in resp.Tasks)
                            {
                                if (!task.HasNoneConcept)
                                {
                                    return ChoiceTaskNoneOption.NotPresent;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
            return ChoiceTaskNoneOption.Present;
        }

        /// <summary>
        /// Read in the first respondents of the file and attempt to determine what the response format is.
        /// If any task has a best worst response, then the assumption is the response format is best
        /// worst or MaxDiff. Otherwise the assumption is that the response format is per concept.
        /// </summary>
        /// <param name="strFile">File name</param>
        /// <param name="locale">Locale of the file</param>
        public static ChoiceTaskResponseType GetResponseType(string strFile, System.Globalization.CultureInfo locale)
        {
            // Samples at most the first 10 respondents. Any exception is swallowed and the result
            // defaults to PerConcept.
            try
            {
                if (File.Exists(strFile))
                {
                    using (CSVChoiceFile f = CSVChoiceFile.Open(strFile, locale))
                    {
                        CBCRespondent resp = null;
                        for (int i = 0; i < 10; i++)
                        {
                            if (!f.ReadNextRespondent(out resp))
                            { break; }

                            foreach (ChoiceTask task in resp.Tasks)
                            {
                                if (task.HasBestWorstResponse)
                                {
                                    return ChoiceTaskResponseType.BestWorst;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
            return ChoiceTaskResponseType.PerConcept;
        }

        /// <summary>
        /// Scans every respondent to infer, per attribute, the highest level and whether it must be
        /// Categorical. The result arrays are replaced, not merged.
        /// </summary>
        public static void BuildAttributeTable(string strFile, System.Globalization.CultureInfo locale, ref int[] aiNumLevels, ref AttributeCodingMethod[] aenumCodings, ref string[] astrAttLabels)
        {
            int iNumAtts = 0;
            aiNumLevels = null;
            aenumCodings = null;

            //
            // Parse the attributes / variables from each version
            //

            using (CSVChoiceFile reader = CSVChoiceFile.Open(strFile, locale))
            {
                // Labels come only from a detected header row. Otherwise the caller gets null.
                if (reader.lstAttributeLabels.Count > 0)
                { astrAttLabels = reader.lstAttributeLabels.ToArray(); }
                else
                { astrAttLabels = null; }

                CBCRespondent resp = null;
                while (reader.ReadNextRespondent(out resp))
                {
                    // Initialize the design variables the first time
                    if (iNumAtts == 0)
                    {
                        // The attribute count is taken from the first task of the first
                        // respondent. If no respondent exists, both arrays stay null.
                        iNumAtts = resp.Tasks[0].NumAttributes;
                        aiNumLevels = new int[iNumAtts];
                        aenumCodings = new AttributeCodingMethod[iNumAtts];

                        for (int i = 0; i < iNumAtts; i++)
                        { aenumCodings[i] = AttributeCodingMethod.Ignore; }
                    }

                    foreach (ChoiceTask t in resp.Tasks)
                    {
                        // Find the number of levels and whether the variable is categorical
                        // You cannot use simple linear methods to check for categorical vars
                        // because some categorical variables are numeric (all positive) w/ base=0

                        for (int c = 0; c < t.NumConcepts; c++)
                        {
                            for (int iAtt = 0; iAtt < t.NumAttributes; iAtt++)
                            {
                                // No need to check this attribute if we've already determined it's categorical
                                if (aenumCodings[iAtt] == Conjoint.AttributeCodingMethod.Categorical)
                                { continue; }

                                double dVal = t.Concepts[c, iAtt];

                                // If its not an integer, it is categorical.  The same is true if it's < 0.
                                if (dVal >= 0 && dVal % 1 == 0)
                                { aiNumLevels[iAtt] = Math.Max(aiNumLevels[iAtt], Convert.ToInt32(dVal)); }
                                else
                                {
                                    // Once an attribute is Categorical it is skipped from then on,
                                    // so its level count stays 0.
                                    aenumCodings[iAtt] = Conjoint.AttributeCodingMethod.Categorical;
                                    aiNumLevels[iAtt] = 0;
                                }
                            }
                        }
                    }
                }
            }

            // Check for completely effects coded variables
            bool bAllIgnored = true;
            // If every attribute has at most one level and is still Ignore, nothing would be
            // estimated. In that case all attributes are switched to Categorical.
            for (int i = 0; i < iNumAtts && bAllIgnored != false; i++)
            { if (aiNumLevels[i] > 1 || aenumCodings[i] != Conjoint.AttributeCodingMethod.Ignore) bAllIgnored = false; }
            if (bAllIgnored)
            {
                for (int i = 0; i < iNumAtts; i++)
                { aenumCodings[i] = Conjoint.AttributeCodingMethod.Categorical; }
            }
        }
        /// <summary>
        /// Produces one Random task entry for each position up to the largest task count any
        /// respondent has.
        /// </summary>
        public static IEnumerable<CBCData.ChoiceTaskListItem> BuildTaskList(string strFile, System.Globalization.CultureInfo locale)
        {
            List<CBCData.ChoiceTaskListItem> lstTasks = new List<CBCData.ChoiceTaskListItem>();
            using (CSVChoiceFile reader = CSVChoiceFile.Open(strFile, locale))
            {
                int iNumTasks = 0;
                CBCRespondent resp = null;
                while (reader.ReadNextRespondent(out resp))
                { iNumTasks = Math.Max(iNumTasks, resp.TaskCount); }

                for (int i = 0; i < iNumTasks; i++)
                {
                    lstTasks.Add(new CBCData.ChoiceTaskListItem("Task" + (i+1), ChoiceTaskType.Random, true));
                }
            }
            return lstTasks;
        }
    }
}
