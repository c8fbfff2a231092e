// Stand-in for FarPoint.Win.Spread.Model.CellRange (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// A block of cells. A Column of -1 stands for whole rows.
    /// </summary>
    public class CellRange
    {
        public CellRange(int row, int column, int rowCount, int columnCount)
        {
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int Row { get; }
        public int Column { get; }
        public int RowCount { get; }
        public int ColumnCount { get; }

        internal bool Contains(int row, int column)
        {
            return row >= Row && row < Row + RowCount && (Column < 0 || (column >= Column && column < Column + ColumnCount));
        }
    }
}
