using System.ComponentModel;

namespace BRASATEC.Data.Conjoint
{
    /// <summary>
    /// The coding methods for attributes.
    /// </summary>
    public enum AttributeCodingMethod
    {
        /// <summary>
        /// Each Description holds the display text used in the UI; the order of the members fixes
        /// their integer values.
        /// </summary>
        [Description("Part Worth")]
        PartWorth,
        [Description("Linear")]
        Linear,
        [Description("User-specified")]
        UserSpecified,        
        [Description("Log-linear")]
        LogLinear,
        [Description("Piecewise")]
        Piecewise,
        [Description("Excluded")]
        Excluded,
    }
}
