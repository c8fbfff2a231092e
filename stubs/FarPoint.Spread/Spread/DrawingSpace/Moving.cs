// Stand-in for FarPoint.Win.Spread.DrawingSpace.Moving (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Whether the user may move an embedded control; the stand-in never moves them.
    /// </summary>
    public enum Moving
    {
        None
    }
}
