// Stand-in for FarPoint.Win.Spread.SplitBoxPolicy (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// When split boxes show; kept, the stand-in has no split boxes.
    /// </summary>
    public enum SplitBoxPolicy
    {
        AsNeeded,
        Never
    }
}
