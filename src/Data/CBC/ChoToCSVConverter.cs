/*
 * Writes the respondents of a legacy choice file into one delimited text file, with one row for
 * each concept shown in each task. A quick read first rejects the dual-response none option. The
 * reader then streams respondents, and a header row is written once from the first respondent's
 * layout. Errors turn into a false result with the message in strResults. The reader is closed and
 * any progress meter is ended on every path.
 */
using System;
using System.IO;
using System.Text;
using BRASATEC.Application;

namespace BRASATEC.Data.CBC
{
    public static class ChoToCSVConverter
    {
        public static bool Convert(string strCsv, string strCho, 
            System.Globalization.CultureInfo locale, IProgressMeter progress, ref string strResults)
        {
            bool bResult = true;

            LegacyChoiceFileReader reader = null;
            try
            {
                // This check runs before the full open, so an unsupported layout fails before the
                // output file is created. The exception is caught below and reported through
                // strResults.
                var q = LegacyChoiceFileReader.GetQuickNoneOption(strCho);
                if (q == ChoiceTaskNoneOption.DualResponse)
                    throw new Exception("Using a dual response none option is not compatible with single CSV file layouts.  " +
                        "Conversion cannot continue.");
                
                reader = LegacyChoiceFileReader.Open(strCho);
                {
                    // ASCII encoding with append set to false, so any existing file at strCsv is
                    // replaced.
                    using (StreamWriter writer = new StreamWriter(strCsv, false, Encoding.ASCII))
                    {
                        bool wroteIntro = false;
                        if (progress != null)
                        {
                            progress.EnableCancel(true);
                            progress.EnableVisualProgress(false);
                            progress.Begin();
                        }
                        CBCRespondent resp;
                        while (reader.ReadNextRespondent(out resp))
                        {
                            // On cancel the partial file is closed and deleted and the loop stops.
                            // bResult stays true, so a cancelled run still returns true.
                            if (progress != null && progress.CheckForCancel())
                            {
                                writer.Close();
                                File.Delete(strCsv);
                                break;
                            }
                            // The header waits until the first respondent is read, so an input
                            // with no respondents produces an empty file with no header. Attribute
                            // columns are counted from that respondent's first task only.
                            if (!wroteIntro)
                            {
                                wroteIntro = true;
                                // The separator comes from the locale. For en-US with three
                                // attributes this gives
                                // "RespondentNumber,Task,Concept,Attribute1,Attribute2,Attribute3,Response".
                                writer.Write("RespondentNumber{0}Task{0}Concept",
                                    locale.TextInfo.ListSeparator);
                                int iAtt = 0;
                                if (resp.TaskCount > 0)
                                    iAtt = resp.Tasks[0].NumAttributes;
                                for (int i = 0; i < iAtt; ++i)
                                    writer.Write("{0}Attribute{1}",
                                        locale.TextInfo.ListSeparator, i + 1);
                                writer.WriteLine("{0}Response",
                                    locale.TextInfo.ListSeparator);
                            }
                            for (int i = 0; i < resp.TaskCount; ++i)
                            {
                                for (int j = 0; j < resp.Tasks[i].NumConcepts; ++j)
                                {
                                    writer.Write(resp.ID);
                                    // Task and concept numbers are written 1-based, so the first
                                    // concept of the second task appears as "2,1" after the ID.
                                    writer.Write("{0}{1}{0}{2}", locale.TextInfo.ListSeparator, i + 1, j + 1);
                                    for (int k = 0; k < resp.Tasks[i].NumAttributes; ++k)
                                        writer.Write("{0}{1}", locale.TextInfo.ListSeparator, resp.Tasks[i].Concepts[j, k]);
                                    writer.WriteLine("{0}{1}", locale.TextInfo.ListSeparator, resp.Tasks[i].Responses[j]);
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                strResults = e.Message;
                bResult = false;
            }
            finally
            {
                if (reader != null && reader.IsOpen)
                    reader.Close();
                if (progress != null)
                    progress.End();
            }
            return bResult;
        }
    }
}
