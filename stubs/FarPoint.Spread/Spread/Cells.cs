// Stand-in for FarPoint.Win.Spread.Cells (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The cells of a sheet or header, by row and column.
    /// </summary>
    public class Cells
    {
        private readonly CellArea m_area;

        internal Cells(CellArea area)
        {
            m_area = area;
        }

        public Cell this[int row, int column]
        {
            get { return m_area.GetCell(row, column); }
        }

        public Cell Get(int row, int column)
        {
            return m_area.GetCell(row, column);
        }
    }
}
