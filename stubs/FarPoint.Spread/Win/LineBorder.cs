// Stand-in for FarPoint.Win.LineBorder (outside spreadsheet grid library, served by no registry).
using System.Drawing;

namespace FarPoint.Win
{
    /// <summary>
    /// A solid line of one colour and thickness on the chosen sides of a cell.
    /// </summary>
    public class LineBorder
    {
        public LineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom)
        {
            Color = color;
            Thickness = thickness;
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public Color Color { get; }
        public int Thickness { get; }
        public bool Left { get; }
        public bool Top { get; }
        public bool Right { get; }
        public bool Bottom { get; }
    }
}
