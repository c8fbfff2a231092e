// Stand-in for FarPoint.Win.Spread.SpreadSkin (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A look for the whole control; kept, the stand-in draws its own way.
    /// </summary>
    public class SpreadSkin
    {
        public string Name { get; set; }
        public NamedStyle DefaultStyle { get; set; }
        public NamedStyle ColumnHeaderDefaultStyle { get; set; }
        public NamedStyle ColumnFooterDefaultStyle { get; set; }
        public NamedStyle RowHeaderDefaultStyle { get; set; }
        public NamedStyle CornerDefaultStyle { get; set; }
        public DefaultFocusIndicatorRenderer FocusRenderer { get; set; }
        public DefaultScrollBarRenderer ScrollBarRenderer { get; set; }
        public DefaultSelectionRenderer SelectionRenderer { get; set; }
    }
}
