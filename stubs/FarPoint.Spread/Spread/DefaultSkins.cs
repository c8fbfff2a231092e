// Stand-in for FarPoint.Win.Spread.DefaultSkins (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Ready-made looks for SheetView.ActiveSkin.
    /// </summary>
    public static class DefaultSkins
    {
        public static SheetSkin Classic
        {
            get { return new SheetSkin(); }
        }
    }
}
