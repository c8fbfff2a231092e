// Stand-in for FarPoint.Win.Spread.CellType.RowHeaderRenderer (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Renderer named by the designer for the row header style.
    /// </summary>
    public class RowHeaderRenderer : HeaderRendererBase
    {
    }
}
