// Stand-in for FarPoint.Win.Spread.DrawingSpace.Sizing (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Whether the user may resize an embedded control; the stand-in never resizes them.
    /// </summary>
    public enum Sizing
    {
        None
    }
}
