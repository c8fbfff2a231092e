// Stand-in for FarPoint.Win.Spread.DrawingSpace.ChildActivationPolicy (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// When an embedded control is live; the stand-in keeps every embedded control live.
    /// </summary>
    public enum ChildActivationPolicy
    {
        ActivateAlways
    }
}
