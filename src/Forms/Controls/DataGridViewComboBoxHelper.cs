using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// An item of a combo box column: the value itself and its display text (an enum member's
    /// [Description]). CreateHelpers fills a column with them, so its cells hold values of T.
    /// </summary>
    public class DataGridViewComboBoxHelper<T>
    {
        public T Value { get; private set; }

        public string Display { get; private set; }

        public override string ToString()
        {
            return Display;
        }

        public static void CreateHelpers(ref DataGridViewComboBoxColumn column, IEnumerable<T> values)
        {
            column.CellTemplate = new DataGridViewComboBoxMemberCell { FlatStyle = column.FlatStyle };
            column.ValueType = typeof(T);
            column.ValueMember = "Value";
            column.DisplayMember = "Display";
            column.DataSource = values.Select(v => new DataGridViewComboBoxHelper<T>
            {
                Value = v,
                Display = ((Enum)(object)v).ToDescription()
            }).ToList();
        }
    }
}
