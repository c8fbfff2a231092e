// Stand-in for FarPoint.Win.Spread.VerticalPosition (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Where ShowActiveCell scrolls the active row to; Nearest scrolls as little as needed.
    /// </summary>
    public enum VerticalPosition
    {
        Nearest
    }
}
