// Stand-in for FarPoint.Win.Spread.CellType.GeneralCellType (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// A plain cell: shows its value as text and edits it in a text box.
    /// </summary>
    public class GeneralCellType : BaseCellType
    {
    }
}
