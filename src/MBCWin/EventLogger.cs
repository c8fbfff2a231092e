/*
 * Appends timestamped, formatted messages to a per-user log file kept beside the settings file,
 * echoes the same text to Trace, and creates the file with a header line on first use.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace BRASATEC.MBCWin
{
    public static class EventLogger
    {
        private static readonly string strLogFile = Path.Combine(System.Windows.Forms.Application.UserAppDataPath.Replace(System.Windows.Forms.Application.ProductVersion, string.Empty), "MBC.log");
        /// <summary>
        /// Serializes writers within this process so the existence check, header write and append
        /// do not interleave.
        /// </summary>
        private static System.Object obj = new System.Object();

        public static void WriteEntry(string str, params object[] parameters)
        {
            try
            {
                lock (obj)
                {
                    DateTime time = DateTime.Now;

                    if (!File.Exists(strLogFile))
                    {
                        File.WriteAllText(strLogFile, string.Format("MBC Log File Created {0} {1}\r\n==================================================", time.ToShortDateString(), time.ToShortTimeString()));
                    }

                    // Each entry starts on a new line with the short date and time, then the
                    // message formatted with the given parameters; any error, including a format
                    // string that does not fit them, is swallowed so logging never throws to the
                    // caller.
                    File.AppendAllText(strLogFile, string.Format("\r\n{0} {1}: ", time.ToShortDateString(), time.ToShortTimeString()) + string.Format(str, parameters));
                    Trace.WriteLine(string.Format("\r\n{0} {1}: ", time.ToShortDateString(), time.ToShortTimeString()) + string.Format(str, parameters));
                }
            }
            catch { }
        }
    }
}
