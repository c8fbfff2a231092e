/*
 * Builds CBC respondents by pairing a design file with a separate response file. Open reads every
 * design version into memory through DesignFile, opens the response file, and reconciles the
 * requested response type with the none option found in the design. Each ReadNextRespondent call
 * then reads one response row, looks up that respondent's design version, copies the version's
 * concepts into ChoiceTask objects and turns the flat row of numbers into per-concept responses,
 * following the response type. Close, Dispose and the finalizer release only the response file;
 * the in-memory design stays loaded, so SeekToBegin rewinds the responses alone. The static
 * helpers open the design file on their own and need no instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Each instance is built only through Open. After a failed read it closes itself, so any later
    /// ReadNextRespondent call throws "The file has not been opened."
    /// </summary>
    public class DualCSVChoiceFile : ICBCDataFile, IDisposable
    {
        // Instance members
        private ConjointDesign design = new ConjointDesign();
        /// <summary>
        /// Kept only for reference. Open copies every version into the design field, so this file
        /// is not read again after opening.
        /// </summary>
        private string strDesignFile = string.Empty;
        /// <summary>
        /// Null once Close has run. ReadNextRespondent checks it to decide whether the file is
        /// still usable.
        /// </summary>
        private RespondentFile filResponses = null;
        private string strResponseFile = string.Empty;
        /// <summary>
        /// Selects which branch of ReadNextRespondent turns a response row into task responses, and
        /// so how many values a row must hold.
        /// </summary>
        private ChoiceTaskResponseType enumResponseType = ChoiceTaskResponseType.PerConcept;
        /// <summary>
        /// May differ from the value passed to Open: a per-concept design that already contains a
        /// none concept forces this to Present.
        /// </summary>
        private ChoiceTaskNoneOption enumNoneType;
        /// <summary>
        /// True when the first task of the first design version has a concept whose attributes are
        /// all zero. In that case no extra none row is appended to any task, even when the none
        /// type is Present.
        /// </summary>
        private bool bDesignNasNoneOption = false;

        // Construction
        private DualCSVChoiceFile()
        { }

        // Destruction
        ~DualCSVChoiceFile()
        { Close(); }

        // Factory
        public static DualCSVChoiceFile Open(string strDesignFile, string strResponseFile, ChoiceTaskResponseType enumResponseType, ChoiceTaskNoneOption enumNoneType, System.Globalization.CultureInfo locale)
        {
            DualCSVChoiceFile datThis = new DualCSVChoiceFile();
            datThis.strDesignFile = strDesignFile;
            // The design is opened a second time just for this check, before the full read below.
            // Because the check swallows errors, a design it cannot read yields false here, and
            // the failure surfaces only in the full read.
            datThis.bDesignNasNoneOption = DesignHasNoneOption(datThis.strDesignFile, locale);

            // Read the design file
            using (DesignFile f = DesignFile.Open(strDesignFile, locale))
            {
                ConjointDesignVersion ver = null;
                // DesignFile puts its version-0 (fixed) tasks in front of each version's own
                // tasks. It throws if two versions differ in attribute count, so every stored
                // version shares one attribute width.
                while (f.ReadNextVersion(out ver))
                { datThis.design.AddVersion(ver); }
            }

            // Open the response file
            datThis.strResponseFile = strResponseFile;
            datThis.filResponses = RespondentFile.Open(strResponseFile, locale);
            datThis.enumResponseType = enumResponseType;
            // The none type is stored before the checks below, because those checks may override
            // it or reject it.
            datThis.enumNoneType = enumNoneType;

            // Do some basic sanity checks
            if (datThis.enumResponseType == ChoiceTaskResponseType.PerConcept && datThis.bDesignNasNoneOption)
            { datThis.enumNoneType = ChoiceTaskNoneOption.Present; }

            // A design none concept has already forced Present for per-concept data, so this
            // throws only when the design lacks a none concept. Example: a per-concept design with
            // no all-zero concept, opened with DualResponse, fails here.
            if (datThis.enumResponseType == ChoiceTaskResponseType.PerConcept && datThis.enumNoneType == ChoiceTaskNoneOption.DualResponse)
            { throw new Exception("Dual none responses cannot be used with per-concept (constant sum) responses."); }
            
            // Reached for per-task and best-worst data, where a design none concept does not
            // override the caller's none type.
            if (datThis.bDesignNasNoneOption && datThis.enumNoneType == ChoiceTaskNoneOption.DualResponse)
            { throw new Exception("Dual none responses cannot be used with none concepts in the design."); }

            // Return the response file
            return datThis;
        }
        /// <summary>
        /// Safe to call more than once, because the reference is nulled after the first close. The
        /// finalizer and Dispose both rely on this.
        /// </summary>
        public void Close()
        {
            if (filResponses != null)
            {
                filResponses.Close();
                filResponses = null;
            }
        }

        /// <summary>
        /// Rewinds only the response file. The design versions read in Open stay as they are.
        /// </summary>
        public void SeekToBegin()
        {
            filResponses.SeekToBegin();
        }

        /// <summary>
        /// Returns false with resp null once the response file has no more respondents. On any
        /// parse or consistency error it closes the file and throws, with the response file name in
        /// the message.
        /// </summary>
        public bool ReadNextRespondent(out CBCRespondent resp)
        {
            resp = null;

            // Make sure the file is actually opened
            if (filResponses == null)
            { throw new Exception("The file has not been opened."); }

            try
            {
                // Read the response data
                string strID = string.Empty;
                // The version number in the response row picks the design version, and adblData
                // holds the raw response values that follow it.
                int iVersion = 0;
                double[] adblData = null;
                if (!filResponses.ReadNextRespondent(out strID, out iVersion, out adblData))
                { return false; }

                // Find the matching version
                ConjointDesignVersion version = design[iVersion];
                // A respondent whose version number does not match any design version stops the
                // read. The message carries the respondent ID.
                if (version == null)
                { throw new Exception(string.Format("Respondent {0} has an invalid version ({1}).", strID, iVersion)); }

                // Create the CBC respondent
                resp = new CBCRespondent();
                resp.ID = strID;
                // Counts fixed and random tasks together, because the version already includes the
                // fixed tasks added by DesignFile.
                int iNumTasks = version.NumTasks;

                // Based on the response format, create the ChoiceTask candidate objects 
                // and assign the responses
                switch (enumResponseType)
                {
                    // Expects one chosen-concept number per task, or, with dual none, pairs of
                    // (choice, dual answer) interleaved task by task. Example: 10 tasks with
                    // DualResponse need 20 values, ordered choice1, dual1, choice2, dual2, and so
                    // on.
                    case ChoiceTaskResponseType.PerTask:
                        {
                            // Determine how many responses exist (1 per task plus optional dual-none per task)
                            int iNumResponses = iNumTasks;
                            if (enumNoneType == ChoiceTaskNoneOption.DualResponse)
                            { iNumResponses *= 2; }

                            // Verify we have the correct number of responses
                            if (adblData.Length != iNumResponses)
                            {
                                if (enumNoneType == ChoiceTaskNoneOption.DualResponse)
                                { throw new Exception(string.Format("The number of responses ({0}) should be twice the number of tasks ({1}) (task response and dual none response).", adblData.Length, iNumTasks)); }
                                else
                                { throw new Exception(string.Format("The number of responses ({0}) should be equal to the number of tasks ({1}).", adblData.Length, iNumTasks)); }
                            }

                            // Shared cursor into adblData. It advances once per choice and once
                            // more per dual answer, so the order of values must match the task
                            // order.
                            int iResponseRow = 0;

                            // Loop through the tasks and determine task responses
                            for (int t = 0; t < iNumTasks; t++)
                            {
                                // Find the designed task
                                int iNumConcepts = version[t].NumConcepts;

                                // Account for the none option
                                if (!bDesignNasNoneOption && enumNoneType == ChoiceTaskNoneOption.Present)
                                { iNumConcepts++; }

                                // When a none option is appended, the concept matrix gets one more
                                // row than the design has. That last row is never written, so it
                                // stays all zeros and acts as the none concept. Example: 3 design
                                // concepts give a 4-row matrix whose row 3 is zero.
                                ChoiceTask task = new ChoiceTask();
                                task.Concepts = new double[iNumConcepts, version[t].NumAttributes];

                                // Copy over the concepts
                                for (int c = 0; c < version[t].NumConcepts; c++)
                                {
                                    for (int a = 0; a < version[t].NumAttributes; a++)
                                    { task[c, a] = version[t][c, a]; }
                                }

                                // Create a temporary response matrix for the task
                                double[] adblResponses = new double[iNumConcepts];

                                // Parse the task response
                                if (adblData[iResponseRow] >= 1 && adblData[iResponseRow] <= iNumConcepts)
                                {
                                    // Choices are 1-based. Example: a value of 2 with 4 concepts
                                    // sets adblResponses[1] = 1. A value below 1, such as 0,
                                    // matches neither branch, so every response for the task stays
                                    // zero.
                                    int iResponse = Convert.ToInt32(adblData[iResponseRow]);
                                    adblResponses[iResponse - 1] = 1;
                                }
                                else if (adblData[iResponseRow] > iNumConcepts)
                                {
                                    // The limit counts the appended none row, so with 3 design
                                    // concepts plus none, 4 is accepted and 5 throws. The task
                                    // number in the message is 1-based.
                                    throw new Exception(string.Format("The response for task {0} ({1}) is greater than the number of concepts (plus any none option).", t+1, adblData[iResponseRow]));
                                }
                                iResponseRow++;

                                // Responses holds 1 for the chosen concept and 0 for the rest, one
                                // entry per row of the concept matrix.
                                task.Responses = adblResponses;

                                // Now check for the dual-none response
                                if (enumNoneType == ChoiceTaskNoneOption.DualResponse)
                                {
                                    // Dual-none codes are 0 = Missing, 1 = WouldChoose, 2 =
                                    // WouldNotChoose. Any other value, after conversion to an
                                    // integer, aborts the respondent.
                                    switch (Convert.ToInt32(adblData[iResponseRow]))
                                    {
                                        case 0:
                                            task.DualResponseChoice = DualNoneResponse.Missing;
                                            break;
                                        case 1:
                                            task.DualResponseChoice = DualNoneResponse.WouldChoose;
                                            break;
                                        case 2:
                                            task.DualResponseChoice = DualNoneResponse.WouldNotChoose;
                                            break;
                                        default:
                                            throw new Exception(string.Format("The dual-none response for task {0} ({1}) is not valid.", t+1, adblData[iResponseRow]));
                                    }

                                    // Account for the dual-none responses
                                    iResponseRow++;
                                }

                                // Add the task
                                resp.AddTask(task);
                            }
                        }
                        break;
                    // Expects one value for every concept of every task, plus one for each
                    // appended none row. Example: 4 tasks of 3 concepts with none Present and no
                    // design none need 4 × (3 + 1) = 16 values.
                    case ChoiceTaskResponseType.PerConcept:
                        {
                            int iNumResponses = 0;
                            foreach (ConjointTask task in version.Tasks)
                            { iNumResponses += task.NumConcepts; }

                            // Account for none option
                            if (!bDesignNasNoneOption && enumNoneType == ChoiceTaskNoneOption.Present)
                            { iNumResponses += iNumTasks; }

                            // Checking the total up front ensures the cursor loop below cannot run
                            // past the end of the row.
                            if (adblData.Length != iNumResponses)
                            {
                                throw new Exception(string.Format("The number of responses ({0}) is not equal to the total number of concepts (including none) for all tasks ({1}).", adblData.Length, iNumResponses));
                            }

                            // Now go through the tasks
                            int iResponseRow = 0;
                            for (int t = 0; t < iNumTasks; t++)
                            {
                                // Uses the same none-row rule as the per-task branch, so the count
                                // per task matches the total checked above.
                                int iNumConcepts = version[t].NumConcepts;

                                // Account for the none option
                                if (!bDesignNasNoneOption && enumNoneType == ChoiceTaskNoneOption.Present)
                                { iNumConcepts++; }

                                ChoiceTask task = new ChoiceTask();
                                task.Concepts = new double[iNumConcepts, version[t].NumAttributes];

                                // Copy over the concepts
                                for (int c = 0; c < version[t].NumConcepts; c++)
                                {
                                    for (int a = 0; a < version[t].NumAttributes; a++)
                                    { task[c, a] = version[t][c, a]; }
                                }

                                // Create a temporary response matrix for the task
                                double[] dblResponses = new double[iNumConcepts];

                                // Parse the task response
                                for (int c = 0; c < iNumConcepts; c++)
                                { dblResponses[c] = adblData[iResponseRow++]; }

                                // Values are copied unchanged, with no range check, so allocation
                                // or rating values pass straight through in concept order.
                                task.Responses = dblResponses;
                                resp.AddTask(task);
                            }
                        }
                        break;
                    // Expects a best choice and then a worst choice for each task, plus a dual
                    // answer after them when dual none is on. Example: 8 tasks with DualResponse
                    // need 24 values, ordered best1, worst1, dual1, best2, and so on.
                    case ChoiceTaskResponseType.BestWorst:
                        {
                            // Determine how many responses exist (best and worst per task plus optional dual-none per task)
                            int iNumResponses = iNumTasks * 2;
                            if (enumNoneType == ChoiceTaskNoneOption.DualResponse)
                            { iNumResponses += iNumTasks; }

                            // Verify we have the correct number of responses
                            if (adblData.Length != iNumResponses)
                            {
                                if (enumNoneType == ChoiceTaskNoneOption.DualResponse)
                                { throw new Exception(string.Format("The number of responses ({0}) should be three times the number of tasks ({1}) (best and worst responses, plus a dual none response).", adblData.Length, iNumTasks)); }
                                else
                                { throw new Exception(string.Format("The number of responses ({0}) should be twice the number of tasks ({1}) (best and worst responses).", adblData.Length, iNumTasks)); }
                            }

                            int iResponseRow = 0;

                            // Loop through the tasks and determine task responses
                            for (int t = 0; t < iNumTasks; t++)
                            {
                                // Find the designed task
                                int iNumConcepts = version[t].NumConcepts;

                                // Account for the none option
                                if (!bDesignNasNoneOption && enumNoneType == ChoiceTaskNoneOption.Present)
                                { iNumConcepts++; }

                                ChoiceTask task = new ChoiceTask();
                                task.Concepts = new double[iNumConcepts, version[t].NumAttributes];

                                // Copy over the concepts
                                for (int c = 0; c < version[t].NumConcepts; c++)
                                {
                                    for (int a = 0; a < version[t].NumAttributes; a++)
                                    { task[c, a] = version[t][c, a]; }
                                }

                                // Create a temporary response matrix for the task
                                double[] adblResponses = new double[iNumConcepts];

                                // Parse the best response
                                if (adblData[iResponseRow] >= 1 && adblData[iResponseRow] <= iNumConcepts)
                                {
                                    int iResponse = Convert.ToInt32(adblData[iResponseRow]);
                                    // The best concept is marked +1. If the worst value names the
                                    // same concept, the assignment at the worst step overwrites it
                                    // with -1.
                                    adblResponses[iResponse - 1] = 1;
                                }
                                else if (adblData[iResponseRow] > iNumConcepts)
                                {
                                    throw new Exception(string.Format("The best response for task {0} ({1}) is greater than the number of concepts (plus any none option).", t + 1, adblData[iResponseRow]));
                                }
                                iResponseRow++;

                                // Parse the worst response
                                if (adblData[iResponseRow] >= 1 && adblData[iResponseRow] <= iNumConcepts)
                                {
                                    int iResponse = Convert.ToInt32(adblData[iResponseRow]);
                                    // The worst concept is marked -1, so a task's Responses hold
                                    // +1, -1 and zeros. A value below 1 leaves that mark unset.
                                    adblResponses[iResponse - 1] = -1;
                                }
                                else if (adblData[iResponseRow] > iNumConcepts)
                                {
                                    // The same 1-based bound as the best response, including any
                                    // appended none row.
                                    throw new Exception(string.Format("The worst response for task {0} ({1}) is greater than the number of concepts (plus any none option).", t + 1, adblData[iResponseRow]));
                                }
                                iResponseRow++;

                                task.Responses = adblResponses;

                                // Now check for the dual-none response
                                if (enumNoneType == ChoiceTaskNoneOption.DualResponse)
                                {
                                    // The cursor advances inside the switch expression, so the
                                    // error message below reads the value back at iResponseRow -
                                    // 1.
                                    switch (Convert.ToInt32(adblData[iResponseRow++]))
                                    {
                                        case 0:
                                            task.DualResponseChoice = DualNoneResponse.Missing;
                                            break;
                                        case 1:
                                            task.DualResponseChoice = DualNoneResponse.WouldChoose;
                                            break;
                                        case 2:
                                            task.DualResponseChoice = DualNoneResponse.WouldNotChoose;
                                            break;
                                        default:
                                            throw new Exception(string.Format("The dual-none response for task {0} ({1}) is not valid.", t + 1, adblData[iResponseRow - 1]));
                                    }
                                }

                                // Add the task
                                resp.AddTask(task);
                            }
                        }
                        break;
                    // Reached only for a response type that none of the three branches handles.
                    default:
                        {
                            throw new Exception("Unknown response type");
                        }
                }
            }
            catch (Exception e)
            {
                // Closing here makes the instance unusable. The original message is wrapped with
                // the response file name, and the line number is not included.
                Close();
                throw new Exception(string.Format("Error in '{0}':\n{1}", strResponseFile, e.Message));
            }

            // Every branch that reaches this point has created resp, so a completed read returns
            // true.
            return (resp != null);
        }

        /// <summary>
        /// Read in the design file and check if it contains any none options.
        /// </summary>
        public static bool DesignHasNoneOption(string strFile, System.Globalization.CultureInfo locale)
        {
            // Any exception, including a missing or malformed design file, is swallowed, and the
            // method reports no none option.
            try
            {
                if (File.Exists(strFile))
                {
                    using (DesignFile f = DesignFile.Open(strFile, locale))
                    {
                        // Read the first version
                        ConjointDesignVersion ver = null;
                        if (f.ReadNextVersion(out ver))
                        {
                            // Check for a none concept in the first task only
                            ConjointTask t0 = ver[0];
                            // Only the first task of the first version is inspected. When fixed
                            // tasks exist, that task is the first version-0 task, because
                            // DesignFile places fixed tasks first.
                            for (int c = 0; c < t0.NumConcepts; c++)
                            {
                                bool bAllZeroes = true;

                                // Check all attributes
                                for (int a = 0; a < t0.NumAttributes; a++)
                                {
                                    // Exact comparison with zero, so a concept counts as the none
                                    // concept only when every attribute parses to exactly 0.
                                    if (t0[c, a] != 0)
                                    {
                                        bAllZeroes = false;
                                        break;
                                    }
                                }

                                // Found a concept with all zeroes
                                if (bAllZeroes)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// For each attribute, finds the largest level value and a coding across all versions. An
        /// attribute whose values are all non-negative integers keeps Ignore, with the maximum as
        /// its level count. Example: values 1, 2 and 3 give 3 levels. Any negative or fractional
        /// value marks the attribute Categorical and resets its level count to 0.
        /// </summary>
        public static void BuildAttributeTable(string strDesignFile, System.Globalization.CultureInfo locale, ref int[] aiNumLevels, ref AttributeCodingMethod[] aenumCodings, ref string[] astrAttLabels)
        {
            //
            // Parse the attributes / variables from each version
            //

            using (DesignFile design = DesignFile.Open(strDesignFile, locale))
            {
                // Becomes true once the arrays have been allocated from the first version read, so
                // they are sized only once.
                bool bFirstVersion = false;
                // Labels come from the design's header line, after its first three columns are
                // removed. With no header, the caller receives null.
                if (design.AttributeLabels.Length > 0)
                { astrAttLabels = design.AttributeLabels; }
                else
                { astrAttLabels = null; }

                ConjointDesignVersion ver = null;
                while (design.ReadNextVersion(out ver))
                {
                    // Initialize the design variables the first time
                    if (!bFirstVersion)
                    {
                        // DesignFile sets this from the fixed tasks or from the first version, and
                        // rejects later versions with a different width, so it also sizes these
                        // arrays.
                        int iNumAtts = design.NumAttributes;
                        aiNumLevels = new int[iNumAtts];
                        aenumCodings = new AttributeCodingMethod[iNumAtts];

                        for (int i = 0; i < iNumAtts; i++)
                        { aenumCodings[i] = AttributeCodingMethod.Ignore; }

                        bFirstVersion = true;
                    }

                    foreach (ConjointTask t in ver.Tasks)
                    {
                        // Find the number of levels and whether the variable is categorical
                        // You cannot use simple linear methods to check for categorical vars
                        // because some categorical variables are numeric (all positive) w/ base=0

                        foreach (ConjointConcept c in t.Concepts)
                        {
                            for (int iAtt = 0; iAtt < c.NumAttributes; iAtt++)
                            {
                                // No need to check this attribute if we've already determined it's categorical
                                if (aenumCodings[iAtt] == AttributeCodingMethod.Categorical)
                                { continue; }

                                // Once an attribute is Categorical it is skipped, so a later
                                // integer value cannot raise its level count above 0 again.
                                double dVal = c[iAtt];

                                // If its not an integer, it is categorical.  The same is true if it's < 0.
                                if (dVal >= 0 && dVal % 1 == 0)
                                { aiNumLevels[iAtt] = Math.Max(aiNumLevels[iAtt], Convert.ToInt32(dVal)); }
                                else
                                {
                                    aenumCodings[iAtt] = AttributeCodingMethod.Categorical;
                                    aiNumLevels[iAtt] = 0;
                                }
                            }
                        }
                    }
                }
            }


            // Check for completely effects coded variables
            bool bAllIgnored = true;
            // When no attribute has more than one level and none was marked Categorical, every
            // attribute is switched to Categorical. Example: a design whose attributes only ever
            // take the values 0 or 1 ends with all attributes Categorical.
            for (int i = 0; i < aiNumLevels.Length && bAllIgnored != false; i++)
            { if (aiNumLevels[i] > 1 || aenumCodings[i] != AttributeCodingMethod.Ignore) bAllIgnored = false; }
            if (bAllIgnored)
            {
                for (int i = 0; i < aenumCodings.Length; i++)
                { aenumCodings[i] = AttributeCodingMethod.Categorical; }
            }
        }
        /// <summary>
        /// Produces one list item per task position, up to the largest task count of any version,
        /// fixed tasks included. Example: versions with 12 and 14 tasks give Task1 through Task14,
        /// each of type Random.
        /// </summary>
        public static IEnumerable<CBCData.ChoiceTaskListItem> BuildTaskList(string strDesignFile, System.Globalization.CultureInfo locale)
        {
            List<CBCData.ChoiceTaskListItem> lstTasks = new List<CBCData.ChoiceTaskListItem>();
            using (DesignFile design = DesignFile.Open(strDesignFile, locale))
            {
                int iNumTasks = 0;
                ConjointDesignVersion ver = null;
                while (design.ReadNextVersion(out ver))
                { iNumTasks = Math.Max(iNumTasks, ver.NumTasks); }

                for (int i = 0; i < iNumTasks; i++)
                {
                    lstTasks.Add(new CBCData.ChoiceTaskListItem("Task" + (i + 1), ChoiceTaskType.Random, true));
                }
            }
            return lstTasks;
        }
        /// <summary>
        /// Releases only the response file, by the same path as Close and the finalizer.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
