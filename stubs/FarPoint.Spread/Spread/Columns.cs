// Stand-in for FarPoint.Win.Spread.Columns (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The columns of a sheet or header; Default holds settings for all of them.
    /// </summary>
    public class Columns
    {
        private readonly CellArea m_area;

        internal Columns(CellArea area)
        {
            m_area = area;
        }

        public Column this[int column]
        {
            get { return m_area.GetColumn(column); }
        }

        public Column Default
        {
            get { return m_area.DefaultColumn; }
        }

        public Column Get(int column)
        {
            return m_area.GetColumn(column);
        }
    }
}
