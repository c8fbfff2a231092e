// Stand-in for FarPoint.Win.Spread.GridLineType (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// How the lines between cells are drawn.
    /// </summary>
    public enum GridLineType
    {
        Flat,
        None
    }
}
