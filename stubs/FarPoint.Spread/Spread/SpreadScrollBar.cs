// Stand-in for the scroll bar settings of FarPoint.Win.Spread.FpSpread (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Settings of FpSpread.HorizontalScrollBar and VerticalScrollBar; they keep their values.
    /// </summary>
    public class SpreadScrollBar
    {
        public FpScrollBarButtonCollection Buttons { get; set; }
        public string Name { get; set; }
        public DefaultScrollBarRenderer Renderer { get; set; }
        public int TabIndex { get; set; }
    }
}
