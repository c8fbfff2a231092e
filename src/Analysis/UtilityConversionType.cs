namespace BRASATEC.Analysis
{
    #region UtilityConversionType
    /// <summary>
    /// Rescale and GetAverageUtilities leave utilities unchanged for any value outside these five.
    /// </summary>
    public enum UtilityConversionType
    {
        ZeroCentered,
        ZeroFloored,
        Points,
        Diffs,
        ZeroCenteredDiffs
    }
    #endregion
}
