// Stand-in for FarPoint.Win.Spread.HeaderAutoText (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Text a header shows in a cell that has no value: none, row numbers from 1, or column letters.
    /// </summary>
    public enum HeaderAutoText
    {
        Blank,
        Numbers,
        Letters
    }
}
