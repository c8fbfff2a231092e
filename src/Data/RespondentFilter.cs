using System;
using System.Xml.Serialization;

namespace BRASATEC.Data
{
    /// <summary>
    /// One respondent filter: a demographic variable (1-based), a comparator and a value. A
    /// variable below 1 means none was chosen, and a NaN value means none was entered.
    /// </summary>
    public class RespondentFilter
    {
        /// <summary>
        /// Creates an empty filter: no variable, Equal, and no value.
        /// </summary>
        public RespondentFilter()
            : this(0, RespondentFilterComparator.Equal, double.NaN)
        {
        }

        public RespondentFilter(int iVariable, RespondentFilterComparator comparator, double dCompareValue)
        {
            Variable = iVariable;
            Comparator = comparator;
            CompareValue = dCompareValue;
        }

        /// <summary>
        /// The 1-based demographic variable; 0 or -1 when none is chosen.
        /// </summary>
        public int Variable { get; set; }

        public RespondentFilterComparator Comparator { get; set; }

        /// <summary>
        /// NaN when no value has been entered.
        /// </summary>
        public double CompareValue { get; set; }

        /// <summary>
        /// True when neither a variable nor a value is set, whatever the comparator.
        /// </summary>
        [XmlIgnore]
        public bool IsEmpty
        {
            get { return !IsValidVariable && !IsValidValue; }
        }

        /// <summary>
        /// Only a filter with both a variable and a value takes part in filtering.
        /// </summary>
        [XmlIgnore]
        public bool IsValid
        {
            get { return IsValidVariable && IsValidValue; }
        }

        [XmlIgnore]
        public bool IsValidValue
        {
            get { return !double.IsNaN(CompareValue); }
        }

        [XmlIgnore]
        public bool IsValidVariable
        {
            get { return Variable >= 1; }
        }

        /// <summary>
        /// Two NaN values count as equal, so two empty filters are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            RespondentFilter other = obj as RespondentFilter;

            return other != null &&
                Variable == other.Variable &&
                Comparator == other.Comparator &&
                CompareValue.Equals(other.CompareValue);
        }

        public override int GetHashCode()
        {
            return Variable.GetHashCode() ^ ((int)Comparator << 16) ^ CompareValue.GetHashCode();
        }
    }
}
