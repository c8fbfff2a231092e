using System;

using System.Xml.Schema;
using System.IO;

using BRASATEC.Application;
using BRASATEC.Data.IO;

namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// Enumeration of all available Choice File types
    /// </summary>
    public enum DataFileTypes { LegacyChoice, SingleCSV, DualCSV }

    /// <summary>
    /// Interface of an object that exposes properties/methods for retrieving Choice-Based Conjoint data
    /// </summary>
    public interface ICBCData
    {
        #region Events

        /// <summary>
        /// Event that gets raised whenever some data property changes -- always use this event
        /// instead of specific event properties (Choice File Type/File/Respondents File).
        /// </summary>
        event EventHandler DataFileChanged;

        #endregion

        #region Methods
        #region File Information Methods
        /// <summary>
        /// Returns the enumerated choice file type.
        /// </summary>
        DataFileTypes GetFileType();

        /// <summary>
        /// Sets the enumerated choice file type.
        /// </summary>
        bool SetFileType(DataFileTypes enumType);

        /// <summary>
        /// Gets the file filter for the specified file.
        /// </summary>
        string GetFileFilter(DataFileTypes enumType);

        /// <summary>
        /// Returns the choice file name.
        /// </summary>
        string GetDataFile();

        /// <summary>
        /// Sets the choice file name.
        /// </summary>
        bool SetDataFile(string strDataFile);

        /// <summary>
        /// Returns the respondent file name.
        /// </summary>
        string GetRespondentFile();

        /// <summary>
        /// Sets the respondent file name.
        /// </summary>
        bool SetRespondentFile(string strRespFile);
        #endregion

        #region Survey Information Methods

        /// <summary>
        /// Returns the commonly used response type of all choice files.
        /// </summary>
        ChoiceTaskResponseType GetResponseType();

        /// <summary>
        /// Sets the commonly used response type of all choice files.
        /// </summary>
        bool SetResponseType(ChoiceTaskResponseType enumType);

        /// <summary>
        /// Returns the commonly used none option type of all choice files.
        /// </summary>
        ChoiceTaskNoneOption GetNoneOption();

        /// <summary>
        /// Sets the commonly used none option type of all choice files.
        /// </summary>
        bool SetNoneOption(ChoiceTaskNoneOption enumNone);

        #endregion

        #region Analysis Methods
        /// <summary>
        /// Retrieves a summary describing the data file usage
        /// </summary>
        string GetSummary(IProgressMeter progress);
        #endregion

        #region Data Retrieval Methods

        string GetDataFileString();

        void OpenDataFile();

        void CloseDataFile();
        
        /// <summary>
        /// Same out-parameter shape as ICBCDataFile.ReadNextRespondent.
        /// </summary>
        bool ReadNextRespondent(out CBCRespondent resp);

        #endregion
        #endregion
    }
}
