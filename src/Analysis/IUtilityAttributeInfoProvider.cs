using System; 
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Describes an object that can provide Attribute Information for its Utility Data
    /// </summary>
    public interface IUtilityAttributeInfoProvider
    {
        /// <summary>
        /// Indicates if this provider supports optional Attribute Labels
        /// </summary>
        bool SupportsAttributeLabels { get; } 

        /// <summary>
        /// Indicates if this provider supports optional Level Labels
        /// </summary>
        bool SupportsLevelLabels { get; } 

        /// <summary>
        /// Indicates if this provider supports optional Level's "Values"
        /// </summary>
        bool SupportsLevelValues { get; } 

        /// <summary>
        /// Indicates if this provider supports optional Effects
        /// </summary>
        bool SupportsEffects { get; } 

        /// <summary>
        /// Indicates if an optional "None" Parameter Effect is present, meaning the Utilities do not have a fixed sum-to-zero Effect 
        /// </summary>
        bool ContainsNoneParameter { get; } 

        /// <summary>
        /// Get the Attribute Information for this provider's utilities, if available
        /// </summary>
        /// <returns>The optional information. If non null, the possible parameter data will be used when possible.</returns>
        IAttributeInfo GetAttributeInfo(); 
    }
}
