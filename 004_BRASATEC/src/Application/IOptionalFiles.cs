namespace BRASATEC.Application
{
    /// <summary>
    /// Tells which optional output files (by extension, e.g. "ALP") are to be written.
    /// </summary>
    public interface IOptionalFiles
    {
        bool GetFileOption(string strFile);
    }
}
