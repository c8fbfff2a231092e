// Stand-in for FarPoint.Win.Spread.TitleInfo (outside spreadsheet grid library, served by no registry).
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Settings of the title bar above the grid, which the stand-in does not show.
    /// </summary>
    public class TitleInfo
    {
        public Color BackColor { get; set; }
    }
}
