// Stand-in for FarPoint.Excel.ExcelSaveFlags (outside spreadsheet grid library, served by no registry).
using System;

namespace FarPoint.Excel
{
    /// <summary>
    /// Options of FpSpread.SaveExcel. Bits the stand-in does not name are accepted and ignored.
    /// </summary>
    [Flags]
    public enum ExcelSaveFlags
    {
        /// <summary>Cells are saved with their values only, without formulas.</summary>
        NoFormulas = 1
    }
}
