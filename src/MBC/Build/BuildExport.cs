/*
 * Writes a delimited text export of the respondents that Build produces: a header line of column
 * labels, then one line per concept of every task. Build.Open yields respondents one at a time
 * through GetNextRespondent until it returns null, and each task's X matrix and Y vector fill the
 * rows. Output stops once the license's respondent limit is reached. The method returns true when
 * it finishes and false if anything throws, including opening the file.
 */
using BRASATEC.Application;
using System;
using System.IO;
using System.Text;
namespace BRASATEC.MBC.Build {
  using BRASATEC.Data.Conjoint;
  using BRASATEC.Data.IO;
  using BRASATEC.Data.MBC;
  using IBuildProgress = Application.IProgressMeter;
  
  public static class BuildExport {
    public static bool Export(string strFile, IData IData, Data.IDemographicData IDemographics, ITaskListInfo ITaskListInfo, Data.IRespondentFilterInfo IRespFilters,
      Data.IRespondentWeightInfo IRespWeights, IVariableInfo varinfo, IBuildModelInfoProvider model, Application.Licensing.ILicense license,
      IApplicationSettings appsettings, IBuildProgress progress) {
      try {
        // The false argument overwrites any existing file rather than appending, and the text is
        // written as UTF-8.
        using (var sw = new StreamWriter(strFile, false, Encoding.UTF8)) {
          var lstLabels = new System.Collections.Generic.List<string>();
          lstLabels.Add("Respondent");
          lstLabels.Add("Task");
          lstLabels.Add("Concept");

          lstLabels.AddRange(Build.CreateVariableLabelList(varinfo, model));

          lstLabels.Add("Response");

          // The header lists Respondent, Task and Concept, then the model's variable labels, then
          // Response, in the same order as the fields of each row below.
          sw.WriteLine(CSVFile.FormatLine(lstLabels, appsettings.CurrentCulture, true));

          using (var build = Build.Open(IData, IDemographics, ITaskListInfo, IRespFilters, IRespWeights, null, varinfo, model, progress)) {
            BuildRespondent resp = build.GetNextRespondent();
            int iRespondents = 0;
            int iLimit = license.GetLimit("MaxRespondents");
            while (resp != null) {
              if (resp.Tasks != null && resp.Tasks.Length > 0) {
                for (int t = 0; t < resp.Tasks.Length; t++) {
                  BuildRespondent.Task task = resp.Tasks[t];

                  for (int c = 0; c < task.Y.Length; c++) {
                    // Separators come from the current culture's list separator, and task and
                    // concept numbers are one-based: respondent 17 with t = 1 and c = 2, using
                    // ";", writes "17;2;3;".
                    sw.Write("{0}{3}{1}{3}{2}{3}", resp.ID, t + 1, c + 1, appsettings.CurrentCulture.TextInfo.ListSeparator);
                    for (int a = 0; a < task.X.GetLength(1); a++)
                      sw.Write("{0}{1}", task.X[c, a].ToString(appsettings.CurrentCulture), appsettings.CurrentCulture.TextInfo.ListSeparator);
                    sw.WriteLine("{0}", task.Y[c].ToString(appsettings.CurrentCulture));
                  }
                }
                // Only respondents with at least one task count toward the MaxRespondents limit,
                // and respondents without tasks are skipped without being counted.
                ++iRespondents;
                if (iRespondents >= iLimit)
                  break;
              }

              resp = build.GetNextRespondent();
            }
          }
        }
      } catch (Exception) {
        return false;
      }

      return true;
    }
  }
}
