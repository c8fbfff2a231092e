using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BRASATEC.Data
{
    /// <summary>
    /// Provides an interface for adding filtering capability to a discrete choice model.
    /// </summary>
    public interface IRespondentFilterInfo
    {
        /// <summary>
        /// Get or set whether the filter is enabled.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Get a list of the filter variables.
        /// </summary>
        IEnumerable<int> FilterVariables { get; }

        /// <summary>
        /// Get the number of filters.
        /// </summary>
        int FilterCount { get; }
        
        /// <summary>Get a human readable summary of the filter.</summary>
        string GetFilterSummary(Boolean bIncludeHeader, IDemographicData demographics);

        /// <summary>
        /// Get the respondent filter.
        /// </summary>
        /// <param name="iIdx">The filter index.</param>
        /// <param name="iVariable">The filtering variable.</param>
        /// <param name="comparator">The comparator.</param>
        /// <param name="dCompareValue">The comparison value.</param>
        void GetRespondentFilter(int iIdx, ref int iVariable, ref RespondentFilterComparator comparator,ref Double dCompareValue);
        /// <summary>Set the respondent filter.</summary>
        /// <param name="iIdx">The respondent filter index.</param>
        /// <param name="iVariable">The filtering variable.</param>
        /// <param name="comparator">The comparator.</param>
        /// <param name="dCompareValue">The value to compare.</param>
        /// <returns>True if the filter was set.</returns>
        Boolean SetRespondentFilter(Int32 iIdx, Int32 iVariable, RespondentFilterComparator comparator, double dCompareValue);
        /// <summary>
        /// Add a respondent filter.
        /// </summary>
        /// <param name="filter">The respondent filter to add.</param>
        /// <returns>True if the respondent filter was added.</returns>
        Boolean AddRespondentFilter(RespondentFilter filter);
        /// <summary>
        /// Overload that builds the filter from its parts.
        /// </summary>
        Boolean AddRespondentFilter(Int32 iVariable, RespondentFilterComparator comparator, double dCompareValue);
        bool RemoveRespondentFilter(Int32 iIdx);
        Boolean IsFilterValid(Int32 idx);

        /// <summary>
        /// adVariables is one respondent's demographic row, indexed by the filter variables.
        /// </summary>
        bool IsQualified(double[] adVariables);
    }

    /// <summary>
    /// Each Description holds the operator text, for display in filter summaries.
    /// </summary>
    public enum RespondentFilterComparator
    {
        [Description("=")]
        Equal,
        [Description("!=")]
        NotEqual,
        [Description(">")]
        GreaterThan,
        [Description("<")]
        LessThan,
        [Description(">=")]
        GreaterThanOrEqual,
        [Description("<=")]
        LessThanOrEqual,
    }
}
