using System.Globalization;

namespace BRASATEC.Application
{
    /// <summary>
    /// Application-wide settings that the parts of the program read.
    /// </summary>
    public interface IApplicationSettings
    {
        /// <summary>
        /// The culture used to read and write numbers in data files.
        /// </summary>
        CultureInfo CurrentCulture { get; set; }

        /// <summary>
        /// Keeps the size and position of forms between sessions.
        /// </summary>
        IFormStateManager FormStateManager { get; }
    }
}
