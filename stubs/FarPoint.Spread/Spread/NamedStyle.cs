// Stand-in for FarPoint.Win.Spread.NamedStyle (outside spreadsheet grid library, served by no registry).
using System.Drawing;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A set of cell settings. A sheet's DefaultStyle gives the cell type and alignment of cells
    /// that set none themselves; the other settings keep their values.
    /// </summary>
    public class NamedStyle
    {
        public NamedStyle(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
        public string Parent { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Color NoteIndicatorColor { get; set; }
        public CellHorizontalAlignment HorizontalAlignment { get; set; }
        public CellVerticalAlignment VerticalAlignment { get; set; }
        public BaseCellType CellType { get; set; }
        public IRenderer Renderer { get; set; }

        internal NamedStyle Copy()
        {
            return (NamedStyle)MemberwiseClone();
        }
    }
}
