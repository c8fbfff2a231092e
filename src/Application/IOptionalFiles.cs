using System.Collections.Generic;

namespace BRASATEC.Application
{
    /// <summary>
    /// Tells which optional output files (by extension, e.g. "ALP") are to be written.
    /// </summary>
    public interface IOptionalFiles
    {
        /// <summary>
        /// The extensions that can be chosen.
        /// </summary>
        IEnumerable<string> Files { get; }

        bool GetFileOption(string strFile);
        void SetFileOption(string strFile, bool bInclude);
    }
}
