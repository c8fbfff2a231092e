// Stand-in for FarPoint.Win.Spread.CellType.CornerRenderer (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Renderer named by the designer for the sheet corner style.
    /// </summary>
    public class CornerRenderer : HeaderRendererBase
    {
    }
}
