// Stand-in for FarPoint.Win.VisualStyles (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win
{
    /// <summary>
    /// Whether headers use the system's visual styles; kept, the stand-in draws flat headers.
    /// </summary>
    public enum VisualStyles
    {
        Auto,
        On,
        Off
    }
}
