using System.Diagnostics;

namespace BRASATEC.Application
{
    /// <summary>
    /// Times a piece of work and writes the elapsed time to the trace output.
    /// </summary>
    public class TraceTimer
    {
        private readonly string strName;
        private readonly Stopwatch oWatch;

        public TraceTimer(string strName)
        {
            this.strName = strName;
            oWatch = Stopwatch.StartNew();
        }

        /// <summary>
        /// Writes the time since the start.
        /// </summary>
        public void Finish(bool bRestart)
        {
            Trace.WriteLine(string.Format("{0}: {1} ms", strName, oWatch.ElapsedMilliseconds));
        }
    }
}
