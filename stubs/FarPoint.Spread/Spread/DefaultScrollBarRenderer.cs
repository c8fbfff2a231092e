// Stand-in for FarPoint.Win.Spread.DefaultScrollBarRenderer (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Renderer the designer assigns; the stand-in keeps it and draws standard scroll bars its own way.
    /// </summary>
    public class DefaultScrollBarRenderer
    {
    }
}
