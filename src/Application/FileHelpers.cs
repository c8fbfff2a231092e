using System.IO;

namespace BRASATEC.Application
{
    /// <summary>
    /// File utilities.
    /// </summary>
    public static class FileHelpers
    {
        /// <summary>
        /// True when the file cannot be opened exclusively because another handle has it open.
        /// With bReadOnly the test asks for read access only, so a read-only file is not reported.
        /// </summary>
        public static bool IsFileOpen(string strFile, bool bReadOnly)
        {
            try
            {
                using (new FileStream(strFile, FileMode.Open, bReadOnly ? FileAccess.Read : FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            catch (IOException)
            {
                return true;
            }
            return false;
        }
    }
}
