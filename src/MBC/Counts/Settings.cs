using BRASATEC.Application;

namespace BRASATEC.MBC.Counts
{
    /// <summary>
    /// Describes the type of results that the counts module can generate.
    /// </summary>
    public enum CountsReportType
    {
        /// <summary>
        /// These values are explicit. Code that stores or compares a report type by number depends
        /// on them staying unchanged.
        /// </summary>
        OneWayFrequencies = 0,
        EffectsIVonDV = 1,
        MostFreqCombo = 2
    }

    /// <summary>
    /// Counts Settings Interface
    /// </summary>
    public interface ICountsSettings
    {
        /// <summary>
        /// Gets or sets the relationship p threshold.
        /// </summary>
        /// <value>The relationship p threshold.</value>
        double RelationshipPThreshold { get; set; }
        /// <summary>
        /// Holds the default values for RelationshipPThreshold.
        /// </summary>
        SettingDefaults<double> RelationshipPThresholdDefaults { get; }

        /// <summary>
        /// Gets or sets the non linearity p threshold.
        /// </summary>
        /// <value>The non linearity p threshold.</value>
        double NonLinearityPThreshold { get; set; }
        /// <summary>
        /// Holds the default values for NonLinearityPThreshold.
        /// </summary>
        SettingDefaults<double> NonLinearityPThresholdDefaults { get; }

        /// <summary>
        /// Gets or sets the top combinations to display.
        /// </summary>
        /// <value>The top combinations to display.</value>
        int TopCombinationsToDisplay { get; set; }
        /// <summary>
        /// Holds the default values for TopCombinationsToDisplay.
        /// </summary>
        SettingDefaults<int> TopCombinationsToDisplayDefaults { get; }
    }
}
