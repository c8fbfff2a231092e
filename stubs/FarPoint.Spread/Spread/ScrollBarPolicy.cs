// Stand-in for FarPoint.Win.Spread.ScrollBarPolicy (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// When a scroll bar of the grid shows.
    /// </summary>
    public enum ScrollBarPolicy
    {
        AsNeeded,
        Always
    }
}
