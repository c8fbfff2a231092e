namespace BRASATEC.Analysis.HB
{
    /// <summary>
    /// Describes the possible outcomes of a HB estimation instance
    /// </summary>
    public enum EstimationResult
    {
        /// <summary>
        /// The estimation succeeded
        /// </summary>
        Success, 

        /// <summary>
        /// The estimation was canceled before completion
        /// </summary>
        Canceled,

        /// <summary>
        /// The estimation failed
        /// </summary>
        Failure
    }
}
