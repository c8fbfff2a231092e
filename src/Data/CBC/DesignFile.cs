using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Data.Conjoint;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Reads a design CSV in the form version, task, concept, attributes. Lines with version 0 at
    /// the start of the file are fixed tasks, and these are put in front of every version.
    /// </summary>
    public class DesignFile : IDisposable
    {
        private class DesignFileLine
        {
            public int Version = -1;
            public int Task = -1;
            public int Concept = -1;
            public double[] Attributes = null;

            public DesignFileLine() { }

            /// <summary>
            /// Needs at least four tokens: three IDs and one attribute. Unlike the combined file,
            /// there is no response column, and a blank attribute cell throws instead of becoming
            /// 0.
            /// </summary>
            public static DesignFileLine Create(string[] astrTokens, IFormatProvider locale)
            {
                // Skip any empty lines
                if (astrTokens == null)
                {
                    return null;
                }

                // Make sure there are enough tokens
                if (astrTokens.Length < 4)
                {
                    throw new Exception("There are not enough tokens to create a task.");
                }

                // Create the new task
                DesignFileLine line = new DesignFileLine();

                try
                {
                    int iCurToken = 0;

                    line.Version = Convert.ToInt32(astrTokens[iCurToken++]);
                    line.Task = Convert.ToInt32(astrTokens[iCurToken++]);
                    line.Concept = Convert.ToInt32(astrTokens[iCurToken++]);

                    line.Attributes = new double[astrTokens.Length - 3];
                    for (int j = 0; j < line.Attributes.Length; j++)
                    {
                        line.Attributes[j] = Convert.ToDouble(astrTokens[iCurToken++], locale);
                    }

                    if (iCurToken != astrTokens.Length)
                    { throw new Exception(); }
                }
                catch
                {
                    throw new Exception("There was an error parsing a line.");
                }

                return line;
            }
        }

        // Instance members
        private CSVFileReader filData = null;
        /// <summary>
        /// Stays -1 until fixed tasks or the first version are read. After that, every version has
        /// to match it.
        /// </summary>
        public int NumAttributes { get; private set; }
        public string[] AttributeLabels
        {
            get { return lstAttributeLabels.ToArray(); }
        }
        private string strFileName = string.Empty;
        private System.Globalization.CultureInfo cultLocale = null;
        private List<ConjointTask> lstFixedDesign = new List<ConjointTask>();
        private string[] astrLastLine = null;
        private List<string> lstAttributeLabels = new List<string>();

        // Construction
        private DesignFile()
        { NumAttributes = -1; }

        // Destruction
        ~DesignFile()
        { Close(); }

        // Factory
        public static DesignFile Open(string strFileName, System.Globalization.CultureInfo locale)
        {
            DesignFile datThis = new DesignFile();
            datThis.strFileName = strFileName;
            datThis.cultLocale = locale;

            // Open the file
            datThis.filData = CSVFileReader.Open(strFileName, locale);

            // Read the header line
            datThis.ReadHeader();

            // Read any fixed design
            datThis.ReadFixedDesigns();

            // Return the design file
            return datThis;
        }
        public void Close()
        {
            if (filData != null)
            {
                filData.Close();
                filData = null;
            }
        }

        /// <summary>
        /// Lines for a version have to be contiguous. Every version gets the same fixed task list
        /// in front of its own tasks.
        /// </summary>
        public bool ReadNextVersion(out ConjointDesignVersion ver)
        {
            ver = null;

            // Make sure the file is actually opened
            if (filData == null)
            { throw new Exception("The file has not been opened."); }

            try
            {
                List<DesignFileLine> lstLines = new List<DesignFileLine>();

                // Add the previously read line (if there was one)
                if (astrLastLine != null && astrLastLine.Length > 0)
                { lstLines.Add(DesignFileLine.Create(astrLastLine, cultLocale)); }

                // Read all the lines for the version
                while (true)
                {
                    astrLastLine = filData.ReadLine();

                    // If null or empty, we're done reading versions
                    if (astrLastLine == null || astrLastLine.Length == 0)
                    { break; }

                    DesignFileLine line = DesignFileLine.Create(astrLastLine, cultLocale);

                    // Done reading the version when we've reached a new version
                    if (lstLines.Count >= 1 && lstLines[0].Version != line.Version)
                    { break; }

                    lstLines.Add(line);
                }

                if (lstLines.Count > 0)
                {
                    ver = new ConjointDesignVersion();
                    ver.Version = lstLines[0].Version;

                    // Add all of the fixed tasks
                    ver.AddTaskRange(lstFixedDesign);

                    // Add all of the randomized tasks
                    ver.AddTaskRange(ConvertToTaskList(lstLines));

                    // ver[0] is the first fixed task if there is one. So the attribute check
                    // compares the fixed design against itself, and does not check the version's
                    // own tasks.
                    if (NumAttributes == -1)
                    {
                        NumAttributes = ver[0].NumAttributes;
                    }
                    else if (NumAttributes != ver[0].NumAttributes)
                    {
                        throw new Exception("Two design versions have different numbers of attributes.");
                    }
                }
            }
            catch (Exception e)
            { throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filData.Line, e.Message)); }

            return (ver != null);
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
                if (astrLine == null)
                { throw new Exception(); }

                // Check to see if any tokens are not numeric (which would imply that this is a header)
                bool bIsHeaderLine = false;
                double dTemp;

                foreach (string str in astrLine)
                {
                    dTemp = 0;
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
                    lstAttributeLabels.AddRange(astrLine);

                    // Remove the first three tokens (V, T, C)
                    lstAttributeLabels.RemoveRange(0, 3);

                    // Remove any extraneous double-quotes
                    for (int l = 0; l < lstAttributeLabels.Count; l++)
                    {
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
        /// Collects the leading run of version-0 lines. A version-0 line that comes later is read
        /// as an ordinary version.
        /// </summary>
        private void ReadFixedDesigns()
        {
            try
            {
                List<DesignFileLine> lstLines = new List<DesignFileLine>();

                // Add the previously read line (if there was one)
                if (astrLastLine != null && astrLastLine.Length > 0)
                { lstLines.Add(DesignFileLine.Create(astrLastLine, cultLocale)); }

                // Read all the lines for the version
                while (true)
                {
                    astrLastLine = filData.ReadLine();

                    // If null or empty, we're done reading versions
                    if (astrLastLine == null || astrLastLine.Length == 0)
                    { break; }

                    DesignFileLine line = DesignFileLine.Create(astrLastLine, cultLocale);

                    // Done reading the version when we've reached a new version
                    if (line.Version != 0)
                    { break; }

                    lstLines.Add(line);
                }

                if (lstLines.Count > 0)
                {
                    lstFixedDesign = ConvertToTaskList(lstLines);
                    NumAttributes = lstFixedDesign[0].NumAttributes;
                }
            }
            catch (Exception e)
            { throw new Exception(string.Format("Error in '{0}' on line {1}:\n{2}", strFileName, filData.Line, e.Message)); }
        }

        /// <summary>
        /// Parse the CSV lines into tasks
        /// </summary>
        private List<ConjointTask> ConvertToTaskList(List<DesignFileLine> lstDesign)
        {
            List<ConjointTask> lstTasks = new List<ConjointTask>();
            ConjointTask curTask = ConjointTask.Empty;
            // Groups consecutive lines with the same task number into one task. Needs a non-empty
            // list.
            int iCurTask = lstDesign[0].Task;

            for (int i = 0; i < lstDesign.Count; i++)
            {
                // Check to see if we're done with the current task
                if (lstDesign[i].Task != iCurTask)
                {
                    lstTasks.Add(curTask);
                    curTask = ConjointTask.Empty;
                    iCurTask = lstDesign[i].Task;
                }

                // Add the concept to the task
                curTask.AddConcept(ConjointConcept.Create(lstDesign[i].Attributes));
            }

            if (curTask.NumConcepts > 0)
            {
                // NOTE: the none concept will have been added already
                lstTasks.Add(curTask);
            }

            return lstTasks;
        }

        public void Dispose()
        {
            Close();
        }
    }
}
