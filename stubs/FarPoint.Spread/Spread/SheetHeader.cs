// Stand-in for the header objects of FarPoint.Win.Spread.SheetView (ColumnHeader, RowHeader,
// ColumnFooter, SheetCorner) of the outside spreadsheet grid library, served by no registry.
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A header of a sheet: the column header above the columns (one column per sheet column),
    /// the row header left of the rows (one row per sheet row), the column footer, or the sheet
    /// corner. A header cell with no value shows the AutoText of its place.
    /// </summary>
    public class SheetHeader
    {
        private HeaderAutoText m_enumAutoText;
        private bool m_bVisible = true;

        internal SheetHeader(CellArea area, HeaderAutoText enumAutoText)
        {
            Area = area;
            m_enumAutoText = enumAutoText;
            Cells = new Cells(area);
            Rows = new Rows(area);
            Columns = new Columns(area);
        }

        internal CellArea Area { get; }

        public Cells Cells { get; }
        public Rows Rows { get; }
        public Columns Columns { get; }
        public NamedStyle DefaultStyle { get; } = new NamedStyle(string.Empty);

        public HeaderAutoText AutoText
        {
            get { return m_enumAutoText; }
            set { m_enumAutoText = value; Area.Sheet.OnChanged(); }
        }

        public bool Visible
        {
            get { return m_bVisible; }
            set { m_bVisible = value; Area.Sheet.OnChanged(); }
        }

        public int RowCount
        {
            get { return Area.RowCount; }
            set { Area.SetRowCount(value); Area.Sheet.OnChanged(); }
        }

        public int ColumnCount
        {
            get { return Area.ColumnCount; }
            set { Area.SetColumnCount(value); Area.Sheet.OnChanged(); }
        }

        internal SheetHeader CopyTo(CellArea area)
        {
            SheetHeader header = new SheetHeader(area, m_enumAutoText);
            header.m_bVisible = m_bVisible;
            return header;
        }
    }
}
