namespace BRASATEC.Analysis.HB
{
    /// <summary>
    /// Describes the kinds of data to display in the graph during estimation
    /// </summary>
    public enum GraphData
    {
        /// <summary>
        /// Indicates normal graphing (IEstimator.CurrentLogLikelihood)
        /// </summary>
        Normal,

        /// <summary>
        /// Indicates exponential averages graphing (IEstimator.LogLikelihoodRollingAverage)
        /// </summary>
        ExponentialAverages
    }

    /// <summary>
    /// A settable interface for graphing estimation data
    /// </summary>
    public interface IGraphData
    {
        /// <summary>
        /// What data to display in the Graph window
        /// </summary>
        GraphData GraphData { get; set; }
    }
}
