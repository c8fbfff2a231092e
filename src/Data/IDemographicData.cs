using System.Collections.Generic;
using System;

using BRASATEC.Application;

namespace BRASATEC.Data
{
    /// <summary>
    /// Interface for accessing demographic data associated with some discrete choice data.
    /// </summary>
    public interface IDemographicData
    {
        /// <summary>
        /// Signals that the data has changed.
        /// </summary>
        event EventHandler DemographicFileChanged;

        /// <summary>
        /// Get the file name of the data.
        /// </summary>
        /// <returns>The file name or string.Empty if none is available.</returns>
        string GetDemographicFile();

        /// <summary>
        /// Set the demographic file.
        /// </summary>
        /// <param name="strDemoFile">The demographic file name.</param>
        /// <returns>True if the file name was set.</returns>
        bool SetDemographicFile(string strDemoFile);

        /// <summary>
        /// Is the demographic data available?
        /// </summary>
        bool IsDemographicDataAvailable { get; }

        /// <summary>
        /// Get the labels for the demographic data.
        /// </summary>
        IEnumerable<string> DemographicLabels { get; }

        /// <summary>
        /// Get a demographic data label at the specified index.
        /// </summary>
        /// <param name="idx">The index.</param>
        /// <returns>The demographic data label.</returns>
        string GetDemographicLabel(int idx);

        /// <summary>
        /// Get the number of unique values for each demographic data value for each respondent.
        /// </summary>
        IEnumerable<int> DemographicCategories { get; }

        /// <summary>
        /// The respondent IDs.
        /// </summary>
        IEnumerable<string> RespondentIDs { get; }

        /// <summary>
        /// Read the demographic file.
        /// </summary>
        void ReadDemographicFile(IProgressMeter progress);

        /// <summary>
        /// Get a specific respondent.
        /// </summary>
        /// <param name="strRespID">The respondent ID.</param>
        /// <param name="adDemographics">The demographic data for the respondents.</param>
        /// <returns>True if the respondent was retrieved.</returns>
        bool GetRespondent(string strRespID, out double[] adDemographics);
    }
}
