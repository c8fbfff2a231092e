using System.Drawing;
using BRASATEC.Application;

namespace BRASATEC.MBCWin
{
    /// <summary>
    /// The MBC program's settings, kept in the settings file.
    /// </summary>
    public interface IMBCSettings : IApplicationSettings, IPersistentSettings, IUpdateCheckSettings
    {
        /// <summary>
        /// The folder the project wizard starts in.
        /// </summary>
        string ProjectFolder { get; set; }

        /// <summary>
        /// The recently used projects, newest first; empty entries are unused.
        /// </summary>
        string[] MostRecentlyUsed { get; set; }

        StartupOption StartupOption { get; set; }

        /// <summary>
        /// The data editor's font; each read returns a new Font that the caller disposes.
        /// </summary>
        Font DataEditorFont { get; set; }
    }
}
