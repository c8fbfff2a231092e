// Stand-in for FarPoint.Win.Spread.CellType.ColumnHeaderRenderer (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Renderer named by the designer for the column header style.
    /// </summary>
    public class ColumnHeaderRenderer : HeaderRendererBase
    {
    }
}
