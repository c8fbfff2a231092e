// Part of the stand-in for the outside spreadsheet grid library (FarPoint.Win.Spread, served by no
// registry): the cell store behind a sheet's data area and each of its headers.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Cells, rows and columns of one area of a sheet. Cells, rows and columns are made when first
    /// asked for; shrinking RowCount or ColumnCount drops what lies past the new end.
    /// </summary>
    internal sealed class CellArea
    {
        private const int CellPadding = 6;
        private static readonly GeneralCellType s_general = new GeneralCellType();

        private readonly Dictionary<long, Cell> m_dicCells = new Dictionary<long, Cell>();
        private readonly Dictionary<int, Row> m_dicRows = new Dictionary<int, Row>();
        private readonly Dictionary<int, Column> m_dicColumns = new Dictionary<int, Column>();
        /// <summary>
        /// Cells that span more than one column.
        /// </summary>
        private readonly List<Cell> m_lstSpans = new List<Cell>();

        internal CellArea(SheetView sheet, bool bData, int iRowCount, int iColumnCount, float fRowHeight, float fColumnWidth)
        {
            Sheet = sheet;
            IsData = bData;
            RowCount = iRowCount;
            ColumnCount = iColumnCount;
            DefaultRowHeight = fRowHeight;
            DefaultColumnWidth = fColumnWidth;
            DefaultRow = new Row(this, -1);
            DefaultColumn = new Column(this, -1);
            WidthSource = this;
        }

        internal SheetView Sheet { get; }
        /// <summary>
        /// True for the data area, whose cells grow the sheet when written past its end.
        /// </summary>
        internal bool IsData { get; }
        internal int RowCount { get; private set; }
        internal int ColumnCount { get; private set; }
        internal float DefaultRowHeight { get; }
        internal float DefaultColumnWidth { get; }
        internal Row DefaultRow { get; }
        internal Column DefaultColumn { get; }
        /// <summary>
        /// The area whose columns give this area's cell widths: the data area for the column
        /// header, the area itself otherwise.
        /// </summary>
        internal CellArea WidthSource { get; set; }

        internal IEnumerable<Cell> Cells
        {
            get { return m_dicCells.Values; }
        }

        internal IEnumerable<Column> ColumnsSet
        {
            get { return m_dicColumns.Values; }
        }

        internal Cell GetCell(int row, int column)
        {
            return FindCell(row, column) ?? (m_dicCells[Key(row, column)] = new Cell(this, row, column));
        }

        internal Cell FindCell(int row, int column)
        {
            return Find(m_dicCells, Key(row, column));
        }

        internal Row GetRow(int row)
        {
            return FindRow(row) ?? (m_dicRows[row] = new Row(this, row));
        }

        internal Row FindRow(int row)
        {
            return Find(m_dicRows, row);
        }

        internal Column GetColumn(int column)
        {
            return FindColumn(column) ?? (m_dicColumns[column] = new Column(this, column));
        }

        internal Column FindColumn(int column)
        {
            return Find(m_dicColumns, column);
        }

        internal float RowHeight(int row)
        {
            Row r = FindRow(row);
            return r == null ? DefaultRowHeight : r.Height;
        }

        /// <summary>
        /// The drawn width of a column: 0 when it is hidden.
        /// </summary>
        internal float ColumnWidth(int column)
        {
            Column c = FindColumn(column);
            return c == null ? DefaultColumnWidth : (c.Visible ? c.Width : 0);
        }

        internal void SetRowCount(int iCount)
        {
            if (iCount < RowCount)
            {
                Drop(m_dicCells.Values.Where(c => c.RowIndex >= iCount).ToList());
                foreach (int i in m_dicRows.Keys.Where(i => i >= iCount).ToList())
                {
                    m_dicRows.Remove(i);
                }
            }
            RowCount = iCount;
        }

        internal void SetColumnCount(int iCount)
        {
            if (iCount < ColumnCount)
            {
                Drop(m_dicCells.Values.Where(c => c.ColumnIndex >= iCount).ToList());
                foreach (int i in m_dicColumns.Keys.Where(i => i >= iCount).ToList())
                {
                    m_dicColumns.Remove(i);
                }
            }
            ColumnCount = iCount;
        }

        /// <summary>
        /// Called by a cell after one of its settings was written.
        /// </summary>
        internal void CellWritten(Cell cell)
        {
            if (cell.ColumnSpan > 1)
            {
                if (!m_lstSpans.Contains(cell))
                {
                    m_lstSpans.Add(cell);
                }
            }
            else
            {
                m_lstSpans.Remove(cell);
            }

            if (IsData)
            {
                Sheet.Grow(cell.RowIndex + 1, cell.ColumnIndex + 1);
            }
            Sheet.OnChanged();
        }

        /// <summary>
        /// The cell whose span covers (row, column), or null when no span does. A span is one row high.
        /// </summary>
        internal Cell SpanAt(int row, int column)
        {
            foreach (Cell cell in m_lstSpans)
            {
                if (row == cell.RowIndex && column >= cell.ColumnIndex && column < cell.ColumnIndex + cell.ColumnSpan)
                {
                    return cell;
                }
            }
            return null;
        }

        /// <summary>
        /// The cell type a cell shows with: its own, else its column's, else the sheet default.
        /// </summary>
        internal BaseCellType CellTypeAt(int row, int column)
        {
            Cell cell = FindCell(row, column);
            Column col = FindColumn(column);
            BaseCellType type = cell != null ? cell.CellType : null;
            type = type ?? (col != null ? col.CellType : null);
            if (IsData)
            {
                type = type ?? Sheet.DefaultStyle.CellType;
            }
            return type ?? s_general;
        }

        internal Font FontAt(Cell cell)
        {
            return (cell != null ? cell.Font : null) ?? Sheet.OwnerFont;
        }

        /// <summary>
        /// The size the cell's content needs on one line, or wrapped at the cell's width when the
        /// content is a header's.
        /// </summary>
        internal Size PreferredSize(int row, int column)
        {
            Cell cell = FindCell(row, column);
            Font font = FontAt(cell);
            BaseCellType type = CellTypeAt(row, column);
            if (type is CheckBoxCellType)
            {
                return new Size(16 + CellPadding, 16 + CellPadding);
            }

            string strText = type.Format(cell != null ? cell.Value : null);
            Size size;
            if (IsData)
            {
                size = TextRenderer.MeasureText(strText, font, Size.Empty, TextFormatFlags.NoPrefix);
            }
            else
            {
                int iSpan = cell != null ? cell.ColumnSpan : 1;
                float fWidth = 0;
                for (int c = column; c < column + iSpan; c++)
                {
                    fWidth += WidthSource.ColumnWidth(c);
                }
                size = TextRenderer.MeasureText(strText, font, new Size(System.Math.Max(1, (int)fWidth - CellPadding), int.MaxValue), TextFormatFlags.NoPrefix | TextFormatFlags.WordBreak);
            }
            return new Size(size.Width + CellPadding, System.Math.Max(size.Height, font.Height) + CellPadding);
        }

        internal float PreferredRowHeight(int row)
        {
            int iHeight = Sheet.OwnerFont.Height + CellPadding;
            foreach (Cell cell in m_dicCells.Values.Where(c => c.RowIndex == row).ToList())
            {
                iHeight = System.Math.Max(iHeight, PreferredSize(row, cell.ColumnIndex).Height);
            }
            return iHeight;
        }

        /// <summary>
        /// The widest single-column content of the column, in this area and, for the data area,
        /// in the column header.
        /// </summary>
        internal float PreferredColumnWidth(int column)
        {
            int iWidth = CellPadding;
            foreach (Cell cell in m_dicCells.Values.Where(c => c.ColumnIndex == column && c.ColumnSpan == 1).ToList())
            {
                iWidth = System.Math.Max(iWidth, PreferredSize(cell.RowIndex, column).Width);
            }
            if (IsData)
            {
                CellArea header = Sheet.ColumnHeader.Area;
                foreach (Cell cell in header.Cells.Where(c => c.ColumnIndex == column && c.ColumnSpan == 1 && c.Value != null).ToList())
                {
                    Size size = TextRenderer.MeasureText(System.Convert.ToString(cell.Value), FontAt(cell), Size.Empty, TextFormatFlags.NoPrefix);
                    iWidth = System.Math.Max(iWidth, size.Width + CellPadding);
                }
            }
            return iWidth;
        }

        /// <summary>
        /// A copy for a cloned sheet: cells and their settings, rows and columns.
        /// </summary>
        internal CellArea Clone(SheetView sheet)
        {
            CellArea area = new CellArea(sheet, IsData, RowCount, ColumnCount, DefaultRowHeight, DefaultColumnWidth);
            foreach (Cell cell in m_dicCells.Values)
            {
                Cell copy = cell.CopyTo(area);
                area.m_dicCells[Key(cell.RowIndex, cell.ColumnIndex)] = copy;
                if (copy.ColumnSpan > 1)
                {
                    area.m_lstSpans.Add(copy);
                }
            }
            foreach (Row row in m_dicRows.Values)
            {
                area.m_dicRows[row.Index] = row.CopyTo(area);
            }
            foreach (Column column in m_dicColumns.Values)
            {
                area.m_dicColumns[column.Index] = column.CopyTo(area);
            }
            return area;
        }

        private void Drop(List<Cell> lstCells)
        {
            foreach (Cell cell in lstCells)
            {
                m_dicCells.Remove(Key(cell.RowIndex, cell.ColumnIndex));
                m_lstSpans.Remove(cell);
            }
        }

        private static T Find<TKey, T>(Dictionary<TKey, T> dic, TKey key)
        {
            T value;
            dic.TryGetValue(key, out value);
            return value;
        }

        private static long Key(int row, int column)
        {
            return ((long)row << 32) | (uint)column;
        }
    }
}
