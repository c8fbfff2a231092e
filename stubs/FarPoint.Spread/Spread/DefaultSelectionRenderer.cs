// Stand-in for FarPoint.Win.Spread.DefaultSelectionRenderer (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Renderer the designer assigns; the stand-in keeps it and draws selections its own way.
    /// </summary>
    public class DefaultSelectionRenderer
    {
    }
}
