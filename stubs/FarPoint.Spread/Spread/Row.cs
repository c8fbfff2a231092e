// Stand-in for FarPoint.Win.Spread.Row (outside spreadsheet grid library, served by no registry).
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A row of a sheet or of a header (a header's own rows are the column header's rows).
    /// </summary>
    public class Row
    {
        private readonly CellArea m_area;
        private float? m_fHeight;
        private Color m_backColor;

        internal Row(CellArea area, int index)
        {
            m_area = area;
            Index = index;
        }

        internal int Index { get; }

        /// <summary>
        /// Height in pixels.
        /// </summary>
        public float Height
        {
            get { return m_fHeight ?? m_area.DefaultRowHeight; }
            set { m_fHeight = value; m_area.Sheet.OnChanged(); }
        }

        /// <summary>
        /// Background of the row's cells; Color.Empty leaves the column's.
        /// </summary>
        public Color BackColor
        {
            get { return m_backColor; }
            set { m_backColor = value; m_area.Sheet.OnChanged(); }
        }

        public VisualStyles VisualStyles { get; set; }
        public bool Resizable { get; set; } = true;

        /// <summary>
        /// The height the row's cells need to show their content.
        /// </summary>
        public float GetPreferredHeight()
        {
            return m_area.PreferredRowHeight(Index);
        }

        internal Row CopyTo(CellArea area)
        {
            Row row = new Row(area, Index);
            row.m_fHeight = m_fHeight;
            row.m_backColor = m_backColor;
            row.VisualStyles = VisualStyles;
            row.Resizable = Resizable;
            return row;
        }
    }
}
