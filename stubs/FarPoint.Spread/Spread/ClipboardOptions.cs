// Stand-in for FarPoint.Win.Spread.ClipboardOptions (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// What a copy puts on the clipboard; kept, the stand-in has no clipboard support.
    /// </summary>
    public enum ClipboardOptions
    {
        NoHeaders
    }
}
