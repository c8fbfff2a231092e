// Stand-in for FarPoint.Win.Spread.CellType.ComboBoxCellType (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A drop-down list: a click opens it (raising FpSpread.ButtonClicked) and choosing an item
    /// stores that item's text as the cell's value (raising FpSpread.EditChange). With Editable
    /// the user may also type a value.
    /// </summary>
    public class ComboBoxCellType : BaseCellType
    {
        public string[] Items { get; set; } = new string[0];
        /// <summary>
        /// Number of items the open list shows at once.
        /// </summary>
        public int MaxDrop { get; set; } = 8;
        public bool Editable { get; set; }
        public ButtonAlign ButtonAlign { get; set; } = ButtonAlign.Right;
    }
}
