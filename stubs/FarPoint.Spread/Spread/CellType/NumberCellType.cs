// Stand-in for FarPoint.Win.Spread.CellType.NumberCellType (outside spreadsheet grid library, served by no registry).
using System;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A number: shown with DecimalPlaces decimals (all of them with FixedPoint, else without
    /// trailing zeros) and edited as text that is stored as a double.
    /// </summary>
    public class NumberCellType : BaseCellType
    {
        public int DecimalPlaces { get; set; } = 2;
        public bool FixedPoint { get; set; } = true;

        internal override string Format(object value)
        {
            if (value == null || value is string || value is bool || !(value is IConvertible))
            {
                return base.Format(value);
            }
            double d = Convert.ToDouble(value, CultureInfo.CurrentCulture);
            return FixedPoint ? d.ToString("F" + DecimalPlaces, CultureInfo.CurrentCulture) : d.ToString("0." + new string('#', DecimalPlaces), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Text that is no number in the current culture is kept as text; empty text clears.
        /// </summary>
        internal override object Parse(string text)
        {
            double d;
            if (text.Length == 0)
            {
                return null;
            }
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? (object)d : text;
        }
    }
}
