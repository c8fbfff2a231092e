// Stand-in for FarPoint.Win.Spread.CellVerticalAlignment (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Vertical placement of a cell's content; General centres it.
    /// </summary>
    public enum CellVerticalAlignment
    {
        General,
        Center
    }
}
