// Stand-in for FarPoint.Win.Spread.Column (outside spreadsheet grid library, served by no registry).
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A column of a sheet or of a header (a header's own columns are the row header's columns).
    /// Its settings apply to the cells of the column that do not set their own.
    /// </summary>
    public class Column
    {
        private readonly CellArea m_area;
        private float? m_fWidth;
        private BaseCellType m_cellType;
        private CellHorizontalAlignment m_enumHorizontal;
        private LineBorder m_border;

        internal Column(CellArea area, int index)
        {
            m_area = area;
            Index = index;
        }

        internal int Index { get; }
        /// <summary>
        /// True once Width was set after the column was read from an Excel file.
        /// </summary>
        internal bool WidthDirty { get; set; }
        internal bool WidthSet
        {
            get { return m_fWidth.HasValue; }
        }

        /// <summary>
        /// Width in pixels.
        /// </summary>
        public float Width
        {
            get { return m_fWidth ?? m_area.DefaultColumnWidth; }
            set { m_fWidth = value; WidthDirty = true; Changed(); }
        }

        public bool Visible { get; set; } = true;
        /// <summary>
        /// Text of the column's cell in the last column header row when that cell has no value.
        /// </summary>
        public string Label { get; set; }

        public BaseCellType CellType
        {
            get { return m_cellType; }
            set { m_cellType = value; Changed(); }
        }

        public CellHorizontalAlignment HorizontalAlignment
        {
            get { return m_enumHorizontal; }
            set { m_enumHorizontal = value; Changed(); }
        }

        public CellVerticalAlignment VerticalAlignment { get; set; }

        /// <summary>
        /// Background of the column's cells; Color.Empty leaves the default.
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// Border of the column's cells that have none of their own.
        /// </summary>
        public LineBorder Border
        {
            get { return m_border; }
            set { m_border = value; Changed(); }
        }

        public VisualStyles VisualStyles { get; set; }
        public bool Resizable { get; set; } = true;

        /// <summary>
        /// The width the column's widest content needs, its column header text included.
        /// </summary>
        public float GetPreferredWidth()
        {
            return m_area.PreferredColumnWidth(Index);
        }

        internal Column CopyTo(CellArea area)
        {
            Column column = new Column(area, Index);
            column.m_fWidth = m_fWidth;
            column.Visible = Visible;
            column.Label = Label;
            column.m_cellType = m_cellType;
            column.m_enumHorizontal = m_enumHorizontal;
            column.VerticalAlignment = VerticalAlignment;
            column.BackColor = BackColor;
            column.m_border = m_border;
            column.VisualStyles = VisualStyles;
            column.Resizable = Resizable;
            column.WidthDirty = m_fWidth.HasValue;
            return column;
        }

        private void Changed()
        {
            m_area.Sheet.OnChanged();
        }
    }
}
