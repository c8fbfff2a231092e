namespace BRASATEC.Application
{
    /// <summary>
    /// Handles an operation on a file, given its name.
    /// </summary>
    public delegate void FileOperationHandler(string strFile);
}
