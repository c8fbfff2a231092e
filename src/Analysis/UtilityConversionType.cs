namespace BRASATEC.Analysis
{
    #region UtilityConversionType
    /// <summary>
    /// Describes the conversion for a specific operation 
    /// Rescale and GetAverageUtilities leave utilities unchanged for Raw and any value outside the five conversions.
    /// </summary>
    public enum UtilityConversionType
    {
        /// <summary>
        /// Utility values are displayed "Raw"
        /// </summary>
        Raw,

        /// <summary>
        /// Utility values are displayed with a zero-centering conversion applied
        /// </summary>
        ZeroCentered,

        /// <summary>
        /// Utility values are displayed with a zero-flooring applied
        /// </summary>
        ZeroFloored,

        /// <summary>
        /// Utility values are displayed with a point conversion
        /// </summary>
        Points,

        /// <summary>
        /// Utility values are displayed with a conversion presenting difference values (for each possible two level pairings) as opposed to raw values
        /// </summary>
        Diffs,

        /// <summary>
        /// Utility values are displayed with a to-both-worlds  conversion, presenting difference values (for each possible two level pairings) in addition to individual zero-centered utilities 
        /// </summary>
        ZeroCenteredDiffs
    }
    #endregion
}
