// Stand-in for FarPoint.Win.Spread.GridLine (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The lines drawn between the cells of a sheet.
    /// </summary>
    public class GridLine
    {
        public GridLine(GridLineType type)
        {
            Type = type;
        }

        public GridLineType Type { get; }
    }
}
