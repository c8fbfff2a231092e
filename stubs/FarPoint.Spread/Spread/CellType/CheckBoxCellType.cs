// Stand-in for FarPoint.Win.Spread.CellType.CheckBoxCellType (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A check box: a click toggles the cell's value between true and false (null counts as
    /// false) and raises FpSpread.ButtonClicked.
    /// </summary>
    public class CheckBoxCellType : BaseCellType
    {
        internal override string Format(object value)
        {
            return string.Empty;
        }

        internal static bool IsChecked(object value)
        {
            return value is bool && (bool)value;
        }
    }
}
