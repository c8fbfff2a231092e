/*
 * Defines a grid column whose cells read and show numbers as double in the column's Locale and
 * whose editing text box rejects keys that cannot form such a number. Each cell reads its settings
 * from its owning column at every call, so changing AllowDecimal, AllowNegative or Locale affects
 * later edits without recreating cells. The key filter is attached when editing starts and looks
 * up the current cell's column on every key.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A text box column for numbers: typing is limited to digits, and a decimal separator and a
    /// leading minus sign where allowed; edited cells hold a boxed double parsed with Locale.
    /// </summary>
    public class DataGridViewNumericTextBoxColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Parses and formats with the owning column's Locale and filters the keys typed.
        /// </summary>
        private class NumericCell : DataGridViewTextBoxCell
        {
            private DataGridViewNumericTextBoxColumn Column
            {
                // The cast fails when the cell is owned by a column of any other type.
                get { return (DataGridViewNumericTextBoxColumn)OwningColumn; }
            }

            public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
                TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
            {
                string str = Convert.ToString(formattedValue);
                // Empty text stores the style's null value rather than zero.
                if (string.IsNullOrEmpty(str))
                    return cellStyle.DataSourceNullValue;
                // Float allows a sign, a decimal separator and an exponent but no group
                // separators, so "1,5" in a culture using '.' throws FormatException.
                return double.Parse(str, NumberStyles.Float, Column.Locale);
            }

            protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
                TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
            {
                // Only doubles get the style's Format string and Locale; anything else, such as
                // null, falls to the base formatting.
                if (value is double)
                    return ((double)value).ToString(cellStyle.Format, Column.Locale);
                return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
            }

            public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
                TextBox txt = DataGridView.EditingControl as TextBox;
                if (txt != null)
                {
                    // Removed before adding because the grid reuses the same text box across
                    // edits; without it each edit would add another handler.
                    txt.KeyPress -= EditingControl_KeyPress;
                    txt.KeyPress += EditingControl_KeyPress;
                }
            }

            /// <summary>
            /// The grid shares its editing text box among columns, so the current cell's column
            /// decides.
            /// </summary>
            private static void EditingControl_KeyPress(object sender, KeyPressEventArgs e)
            {
                TextBox txt = (TextBox)sender;
                System.Windows.Forms.DataGridView grid = ((IDataGridViewEditingControl)sender).EditingControlDataGridView;
                DataGridViewNumericTextBoxColumn column = (grid == null || grid.CurrentCell == null) ? null
                    : grid.CurrentCell.OwningColumn as DataGridViewNumericTextBoxColumn;
                // Returning leaves the key unhandled, so it is typed: control keys such as
                // backspace and every digit pass, and no key is filtered when the current column
                // is not numeric.
                if (column == null || char.IsControl(e.KeyChar) || char.IsDigit(e.KeyChar))
                    return;

                NumberFormatInfo format = column.Locale.NumberFormat;
                // Only one decimal separator is let in: in en-US a '.' typed into "3" passes, but
                // another typed into "3.1" is blocked.
                if (column.AllowDecimal && format.NumberDecimalSeparator.IndexOf(e.KeyChar) >= 0
                    && txt.Text.IndexOf(format.NumberDecimalSeparator, StringComparison.Ordinal) == -1)
                    return;
                // The minus sign passes only with the caret at the start and only while the text
                // holds none.
                if (column.AllowNegative && format.NegativeSign.IndexOf(e.KeyChar) >= 0
                    && txt.SelectionStart == 0 && txt.Text.IndexOf(format.NegativeSign, StringComparison.Ordinal) == -1)
                    return;
                // Every other key is swallowed and never reaches the text.
                e.Handled = true;
            }
        }

        public DataGridViewNumericTextBoxColumn()
        {
            CellTemplate = new NumericCell();
            ValueType = typeof(double);
            AllowDecimal = true;
            AllowNegative = true;
            Locale = CultureInfo.CurrentCulture;
        }

        [DefaultValue(true)]
        public bool AllowDecimal { get; set; }

        [DefaultValue(true)]
        public bool AllowNegative { get; set; }

        /// <summary>
        /// The culture numbers are typed, parsed and shown in.
        /// </summary>
        public CultureInfo Locale { get; set; }
    }
}
