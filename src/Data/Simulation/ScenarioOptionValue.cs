using System;
using System.Xml.Serialization;

namespace BRASATEC.Data.Simulation
{
    /// <summary>
    /// The text entered for one scenario variable: a number (in the current culture, as the
    /// grid writes it), "N/A" or "NA" for not available, or a formula starting with "=".
    /// </summary>
    public class ScenarioOptionValue
    {
        public string Value { get; set; }

        [XmlIgnore]
        public bool IsFormula
        {
            get { return Value != null && Value.Trim().StartsWith("="); }
        }

        [XmlIgnore]
        public bool IsNotAvailable
        {
            get
            {
                return Value != null &&
                    (string.Compare(Value.Trim(), "N/A", true) == 0 || string.Compare(Value.Trim(), "NA", true) == 0);
            }
        }

        [XmlIgnore]
        public bool IsNumber
        {
            get
            {
                double d;
                return double.TryParse(Value, out d);
            }
        }

        /// <summary>
        /// Throws FormatException when the value is not a number (and ArgumentNullException
        /// when unset).
        /// </summary>
        [XmlIgnore]
        public double NumericValue
        {
            get { return double.Parse(Value); }
        }

        public override bool Equals(object obj)
        {
            ScenarioOptionValue other = obj as ScenarioOptionValue;
            return other != null && string.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            return (Value == null) ? 0 : Value.GetHashCode();
        }
    }
}
