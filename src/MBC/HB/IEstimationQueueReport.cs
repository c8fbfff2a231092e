using System.Collections.Generic;
using System.Drawing;

namespace BRASATEC.MBC.HB
{
    /// <summary>
    /// The progress and results of one queued estimation run, as the estimation view shows them.
    /// </summary>
    public interface IEstimationQueueReport
    {
        EstimationType Type { get; }

        /// <summary>
        /// The model's name; empty when unknown.
        /// </summary>
        string Model { get; }

        /// <summary>
        /// The logit report text, lines separated by "\n".
        /// </summary>
        string LogitReport { get; }

        string HBStatistics { get; }

        /// <summary>
        /// Null until the labels are known.
        /// </summary>
        IEnumerable<string> HBUtilityLabels { get; }

        /// <summary>
        /// The current utilities, in HBUtilityLabels order; null until available.
        /// </summary>
        double[] HBUtilities { get; }

        /// <summary>
        /// True when the labels have changed and the display must be rebuilt.
        /// </summary>
        bool ResetDisplay { get; }

        /// <summary>
        /// The HB graph drawn at the given size, or null when there is none. Called from a
        /// worker thread.
        /// </summary>
        Bitmap GetHBGraph(Size size);
    }
}
