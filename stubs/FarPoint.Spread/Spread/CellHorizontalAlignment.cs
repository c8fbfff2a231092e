// Stand-in for FarPoint.Win.Spread.CellHorizontalAlignment (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Horizontal placement of a cell's content; General puts numbers right and other values left.
    /// </summary>
    public enum CellHorizontalAlignment
    {
        General,
        Left,
        Center,
        Right
    }
}
