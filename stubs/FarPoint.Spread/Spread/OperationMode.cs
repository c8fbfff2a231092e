// Stand-in for FarPoint.Win.Spread.OperationMode (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// How a sheet reacts to the user; ReadOnly allows selecting but no editing.
    /// </summary>
    public enum OperationMode
    {
        Normal,
        ReadOnly
    }
}
