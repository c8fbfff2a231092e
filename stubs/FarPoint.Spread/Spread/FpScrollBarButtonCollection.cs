// Stand-in for FarPoint.Win.Spread.FpScrollBarButtonCollection (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The buttons a scroll bar shows, as a comma-separated list of names; ignored, the stand-in
    /// uses standard scroll bars.
    /// </summary>
    public class FpScrollBarButtonCollection
    {
        public FpScrollBarButtonCollection(string buttons)
        {
        }
    }
}
