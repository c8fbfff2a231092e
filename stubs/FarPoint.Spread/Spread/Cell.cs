// Stand-in for FarPoint.Win.Spread.Cell (outside spreadsheet grid library, served by no registry).
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// One cell of a sheet or header. It keeps the object written to Value as it is; writing to a
    /// data cell past the sheet's end grows the sheet to take it in.
    /// </summary>
    public class Cell
    {
        private readonly CellArea m_area;
        private object m_value;
        private string m_strFormula;
        private Font m_font;
        private LineBorder m_border;
        private BaseCellType m_cellType;
        private bool m_bLocked = true;
        private CellHorizontalAlignment m_enumHorizontal;
        private int m_iColumnSpan = 1;

        internal Cell(CellArea area, int row, int column)
        {
            m_area = area;
            RowIndex = row;
            ColumnIndex = column;
        }

        internal int RowIndex { get; }
        internal int ColumnIndex { get; }
        /// <summary>
        /// The cell format index the cell had in the Excel file it was read from.
        /// </summary>
        internal uint? StyleIndex { get; set; }
        /// <summary>
        /// True once a setting was written after the cell was read from an Excel file.
        /// </summary>
        internal bool Dirty { get; set; }

        public object Value
        {
            get { return m_value; }
            set { m_value = value; Written(); }
        }

        /// <summary>
        /// The value as the cell's type shows it; setting it stores the text as the value.
        /// </summary>
        public string Text
        {
            get { return m_area.CellTypeAt(RowIndex, ColumnIndex).Format(m_value); }
            set { Value = value; }
        }

        /// <summary>
        /// Formula text without the leading "=", e.g. "SUM(A1:A3)". Nothing calculates it here;
        /// it is saved to Excel, which does.
        /// </summary>
        public string Formula
        {
            get { return m_strFormula; }
            set { m_strFormula = value; Written(); }
        }

        /// <summary>
        /// The cell's own font; null uses the grid's font.
        /// </summary>
        public Font Font
        {
            get { return m_font; }
            set { m_font = value; Written(); }
        }

        public LineBorder Border
        {
            get { return m_border; }
            set { m_border = value; Written(); }
        }

        /// <summary>
        /// The cell's own type; null uses the column's, then the sheet default's.
        /// </summary>
        public BaseCellType CellType
        {
            get { return m_cellType; }
            set { m_cellType = value; Written(); }
        }

        /// <summary>
        /// A locked cell cannot be edited while its sheet is protected (SheetView.Protect).
        /// </summary>
        public bool Locked
        {
            get { return m_bLocked; }
            set { m_bLocked = value; Written(); }
        }

        public CellHorizontalAlignment HorizontalAlignment
        {
            get { return m_enumHorizontal; }
            set { m_enumHorizontal = value; Written(); }
        }

        public CellVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Number of columns the cell covers, itself included.
        /// </summary>
        public int ColumnSpan
        {
            get { return m_iColumnSpan; }
            set { m_iColumnSpan = value; Written(); }
        }

        /// <summary>
        /// True when the cell holds nothing an Excel file would keep.
        /// </summary>
        internal bool IsBlank
        {
            get { return m_value == null && m_strFormula == null && m_font == null && m_border == null && m_enumHorizontal == CellHorizontalAlignment.General && StyleIndex == null; }
        }

        internal Cell CopyTo(CellArea area)
        {
            Cell cell = new Cell(area, RowIndex, ColumnIndex);
            cell.m_value = m_value;
            cell.m_strFormula = m_strFormula;
            cell.m_font = m_font;
            cell.m_border = m_border;
            cell.m_cellType = m_cellType;
            cell.m_bLocked = m_bLocked;
            cell.m_enumHorizontal = m_enumHorizontal;
            cell.VerticalAlignment = VerticalAlignment;
            cell.m_iColumnSpan = m_iColumnSpan;
            cell.StyleIndex = StyleIndex;
            cell.Dirty = true;
            return cell;
        }

        private void Written()
        {
            Dirty = true;
            m_area.CellWritten(this);
        }
    }
}
