using System.Xml.Serialization;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Represents the utilities of an individual respondent.
    /// </summary>
    public class UtilityCase
    {
        /// <summary>
        /// Gets or sets the respondent ID.
        /// </summary>
        [XmlAttribute("ID")]
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the respondent weight.
        /// </summary>
        [XmlAttribute("Weight")]
        public double Weight { get; set; }

        /// <summary>
        /// Gets or sets the respondent fit statistic.
        /// </summary>
        [XmlAttribute("Fit")]
        public double UtilityFit { get; set; }

        /// <summary>
        /// Gets or sets the utilities.
        /// </summary>
        [XmlAttribute("Utilities")]
        public double[] Utilities { get; set; }
    }
}
