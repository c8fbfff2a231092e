using System.Collections.Generic; 
using System.Linq; 

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Describes the kind of utilities available from a data provider: Individual, Aggregate, Segments, or Draws
    /// </summary>
    public enum UtilityType
    {
        /// <summary>
        /// The utilities are individual, meaning one utility struct per respondent
        /// </summary>
        Individual,

        /// <summary>
        /// The utilities are aggregate, meaning a single utility structure is present
        /// </summary>
        Aggregate,

        /// <summary>
        /// The utilities are segmented, meaning multiple utility structs are present, one per respondent/subgroup combo (EDUCATION/1, EDUCATION/2, etc...)
        /// </summary>
        Segments,

        /// <summary>
        /// The utilities are sampling draws
        /// </summary>
        Draws
    }

    /// <summary>
    /// Describes the origin of utilities in an IUtilityDataProvider
    /// </summary>
    public enum UtilityProviderType
    {
        /// <summary>
        /// The utilities are supplied by the provider from a file (counter to Interface), meaning the utilities context menu should expose Export and Open and Close options
        /// </summary>
        File, 

        /// <summary>
        /// The utilities are supplied by the provider from somewhere other than a file (counter to File), and are likely exposed via some other interface. Utilities context menu only exposes Export option.
        /// </summary>
        Interface 
    }

    /// <summary>
    /// A set of sample draws, having Utility data for each respondent
    /// </summary>
    public interface IUtilityDraws : IUtilityDataProvider
    {
        /// <summary>
        /// The total number of respondents in the draw, i.e. the total number of IDs available
        /// </summary>
        int RespondentCount { get; } 

        /// <summary>
        /// The total number of draws per respondent
        /// </summary>
        int DrawCount { get; } 

        /// <summary>
        /// All respondent IDs in this draw set
        /// </summary>
        IEnumerable<string> RespondentIDs { get; } 

        /// <summary>
        /// Get a value indicating if the respondent for the specified ID is available from the draw set
        /// </summary>
        /// <param name="strID">The ID of interest</param>
        /// <returns>True if the respondent is available, otherwise false</returns>
        bool IsRespondentAvailable(string strID); 

        /// <summary>
        /// Get a specific Draw for the specified draw index for the respondent having the specified ID
        /// </summary>
        /// <param name="strID">The respondent ID of interest</param>
        /// <param name="draw">The draw index of interest</param>
        /// <returns>The draw for the specified respondent's ID for the specified index</returns>
        UtilityCase GetDraw(string strID, int draw); 

        /// <summary>
        /// Get a specific Draw for the specified draw index for the respondent having the specified "flat" respondent index
        /// </summary>
        /// <param name="idx">The "flat" respondent manager index</param>
        /// <param name="draw">The draw index of interest</param>
        /// <returns>The draw for the respondent's "flat" index for the specified index</returns>
        UtilityCase GetDraw(int idx, int draw); 
    }

    /// <summary>
    /// Describes the actual provider of Utility data
    /// </summary>
    public interface IUtilityDataProvider
    {
        /// <summary>
        /// The name of the analysis or exercise
        /// </summary>
        string Name { get; } 

        /// <summary>
        /// Get the origin of the utilities: i.e. from file, or from some other interface
        /// </summary>
        UtilityProviderType ProviderType { get; } 

        /// <summary>
        /// Get the type of utilities available: individual, aggregate, segments, or draws
        /// </summary>
        UtilityType UtilityType { get; } 

        /// <summary>
        /// Indicates if this provider supports a "Fit Statistic", i.e. some analyses may not have fit statistics available, and therefore should not expose them
        /// </summary>
        bool SupportsFitStatistic { get; } 
    }

    /// <summary>
    /// Describes a utility data provider whose origins are from an external storage file of some kind
    /// </summary>
    public interface IUtilityFileDataProvider : IUtilityDataProvider
    {
        /// <summary>
        /// The file filter (in a Name1|Ext1|Name2|Ext2 format) for a save file dialog
        /// </summary>
        string FileFilter { get; } 

        /// <summary>
        /// The file name of the backing file
        /// </summary>
        string DataFile { get; } 
    }
}
