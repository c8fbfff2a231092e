// Stand-in for FarPoint.Excel.ExcelOpenFlags (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Excel
{
    /// <summary>
    /// Options of FpSpread.OpenExcel; the stand-in reads the same way with any of them.
    /// </summary>
    public enum ExcelOpenFlags
    {
        ShowCalcProgress = 1
    }
}
