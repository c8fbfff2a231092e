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

        // The ACBC build file's codes 0-5 (with Linear and Piecewise above), its level coding and
        // its constraint coding.
        Attribute,
        OneIn,
        Quadratic,
        Square_Root,
        Dummy,
        Linear2,
        NotLevelCoded,
        CTE_FREE,
        CTE_MONOTONE,
        CTE_LINEAR,
        MTE_LINEAR,
        CTE_CATEGORICAL,

        // The CBC data files and constraint forms.
        Categorical,
        Ignore,
        Monotone,
        Ratio,
    }
}
