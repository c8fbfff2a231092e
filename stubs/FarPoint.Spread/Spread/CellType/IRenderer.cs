// Stand-in for FarPoint.Win.Spread.CellType.IRenderer (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Something a style can name as its Renderer: a cell type or a header renderer.
    /// </summary>
    public interface IRenderer
    {
    }
}
