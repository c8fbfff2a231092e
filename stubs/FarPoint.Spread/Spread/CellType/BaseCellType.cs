// Stand-in for FarPoint.Win.Spread.CellType.BaseCellType (outside spreadsheet grid library, served by no registry).
using System;
using System.Globalization;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// What a cell shows and how the user edits it. The grid asks the cell type for the text of a
    /// value and for the value of edited text.
    /// </summary>
    public abstract class BaseCellType : IRenderer
    {
        /// <summary>
        /// The text shown for value; null shows as "".
        /// </summary>
        internal virtual string Format(object value)
        {
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// The value stored for text typed into the cell's editor.
        /// </summary>
        internal virtual object Parse(string text)
        {
            return text;
        }
    }
}
