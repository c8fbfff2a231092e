// Stand-in for FarPoint.Win.Spread.DefaultSpreadSkins (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Ready-made looks for FpSpread.Skin.
    /// </summary>
    public static class DefaultSpreadSkins
    {
        public static SpreadSkin Classic
        {
            get { return new SpreadSkin { Name = "Classic" }; }
        }
    }
}
