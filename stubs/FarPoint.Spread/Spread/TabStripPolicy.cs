// Stand-in for FarPoint.Win.Spread.TabStripPolicy (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// When the sheet tabs show; AsNeeded shows them when there is more than one sheet.
    /// </summary>
    public enum TabStripPolicy
    {
        AsNeeded
    }
}
