// Stand-in for FarPoint.Win.Spread.SelectionBlockOptions (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// What a user may select; kept, the stand-in selects cells and, from the row header, rows.
    /// </summary>
    public enum SelectionBlockOptions
    {
        Rows
    }
}
