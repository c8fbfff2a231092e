// Stand-in for FarPoint.Win.Spread.SheetSkin (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A look for one sheet; kept, the stand-in draws its own way.
    /// </summary>
    public class SheetSkin
    {
    }
}
