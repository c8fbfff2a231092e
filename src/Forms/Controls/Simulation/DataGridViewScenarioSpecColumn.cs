using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls.Simulation
{
    /// <summary>
    /// The value column of the scenario grid: a typed number is stored as a double parsed with
    /// Locale, any other text (an option label) as the string typed.
    /// </summary>
    public class DataGridViewScenarioSpecColumn : DataGridViewTextBoxColumn
    {
        private class SpecCell : DataGridViewTextBoxCell
        {
            private CultureInfo Locale
            {
                get { return ((DataGridViewScenarioSpecColumn)OwningColumn).Locale; }
            }

            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
                TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                string str = Convert.ToString(formattedValue);
                if (string.IsNullOrEmpty(str))
                    return cellStyle.DataSourceNullValue;
                double d;
                if (double.TryParse(str, NumberStyles.Float, Locale, out d))
                    return d;
                return str;
            }

            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
                TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                if (value is double)
                    return ((double)value).ToString(cellStyle.Format, Locale);
                return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }
        }

        public DataGridViewScenarioSpecColumn()
        {
            CellTemplate = new SpecCell();
            ValueType = typeof(object);
            Locale = CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// The culture numbers are parsed and shown in.
        /// </summary>
        public CultureInfo Locale { get; set; }
    }
}
