using System;

namespace BRASATEC.Data.MBC
{
    /// <summary>
    /// Information about the variables in the data file
    /// </summary>
    public interface IData
    {
        string FileFilter { get; }
        string GetDataFile();
        bool SetDataFile(string strDataFile);
        string GetSummary(BRASATEC.Application.IStatus IStatus);
        string GetDataFileString();
        
        /// <summary>
        /// The returned IDataFile is IDisposable, so callers should dispose it, for example with a
        /// using block.
        /// </summary>
        IDataFile OpenDataFile();
    }

    /// <summary>
    /// Provides access to the data contained in the data file
    /// </summary>
    public interface IDataFile : IDisposable
    {           
        void Close();
        
        /// <summary>
        /// The respondent comes back through the out parameter.
        /// </summary>
        bool ReadNextRespondent(out Respondent respondent);
    }
}
