// Stand-in for the common members of the header renderers of FarPoint.Win.Spread.CellType (outside spreadsheet grid library, served by no registry).
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Drawing settings of a header renderer. They keep their values; the stand-in draws all
    /// headers the same way.
    /// </summary>
    public abstract class HeaderRendererBase : IRenderer
    {
        public Color BackColor { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public string Name { get; set; }
        public RightToLeft RightToLeft { get; set; }
        public int TextRotationAngle { get; set; }
    }
}
