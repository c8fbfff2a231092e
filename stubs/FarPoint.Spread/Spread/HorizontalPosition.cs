// Stand-in for FarPoint.Win.Spread.HorizontalPosition (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Where ShowActiveCell scrolls the active column to; Nearest scrolls as little as needed.
    /// </summary>
    public enum HorizontalPosition
    {
        Nearest
    }
}
