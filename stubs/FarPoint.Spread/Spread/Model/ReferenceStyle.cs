// Stand-in for FarPoint.Win.Spread.Model.ReferenceStyle (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// How formulas of a sheet refer to cells; kept, the stand-in stores formula text as given.
    /// </summary>
    public enum ReferenceStyle
    {
        A1,
        R1C1
    }
}
