// Stand-in for FarPoint.Win.Spread.DefaultFocusIndicatorRenderer (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Renderer the designer assigns; the stand-in keeps it and draws the active cell its own way.
    /// </summary>
    public class DefaultFocusIndicatorRenderer
    {
    }
}
