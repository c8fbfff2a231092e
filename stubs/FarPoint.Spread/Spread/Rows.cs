// Stand-in for FarPoint.Win.Spread.Rows (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The rows of a sheet or header; Default holds settings for all of them.
    /// </summary>
    public class Rows
    {
        private readonly CellArea m_area;

        internal Rows(CellArea area)
        {
            m_area = area;
        }

        public Row this[int row]
        {
            get { return m_area.GetRow(row); }
        }

        public Row Default
        {
            get { return m_area.DefaultRow; }
        }

        public Row Get(int row)
        {
            return m_area.GetRow(row);
        }
    }
}
