using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A combo box cell bound to a DataSource that shows the DisplayMember of the item whose
    /// ValueMember is the cell's value, and stores the ValueMember of the item picked. The combo
    /// box cell of Mono's Windows Forms shows and stores the picked text itself.
    /// </summary>
    public class DataGridViewComboBoxMemberCell : DataGridViewComboBoxCell
    {
        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle,
            TypeConverter valueTypeConverter, TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            object item = FindItem(ValueMember, value);
            if (item != null)
                return Convert.ToString(GetMember(item, DisplayMember));
            return base.GetFormattedValue(value, rowIndex, ref cellStyle, valueTypeConverter, formattedValueTypeConverter, context);
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle,
            TypeConverter formattedValueTypeConverter, TypeConverter valueTypeConverter)
        {
            object item = FindItem(DisplayMember, Convert.ToString(formattedValue));
            if (item != null)
                return GetMember(item, ValueMember);
            return base.ParseFormattedValue(formattedValue, cellStyle, formattedValueTypeConverter, valueTypeConverter);
        }

        /// <summary>
        /// Mono's cell selects the shown item only among Items: with a DataSource the editing combo
        /// box opens on the item last picked in the column. It opens on this cell's item instead.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            ComboBox combo = (ComboBox)DataGridView.EditingControl;
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            combo.SelectedItem = FindItem(DisplayMember, Convert.ToString(initialFormattedValue));
        }

        /// <summary>
        /// The first item of the DataSource whose member (as text for the DisplayMember) equals the
        /// value, or null.
        /// </summary>
        private object FindItem(string strMember, object value)
        {
            IList items = DataSource as IList;
            if (items == null || value == null || string.IsNullOrEmpty(strMember))
                return null;
            foreach (object item in items)
            {
                object member = GetMember(item, strMember);
                if (value is string ? value.Equals(Convert.ToString(member)) : value.Equals(member))
                    return item;
            }
            return null;
        }

        private static object GetMember(object item, string strMember)
        {
            return TypeDescriptor.GetProperties(item)[strMember].GetValue(item);
        }
    }
}
