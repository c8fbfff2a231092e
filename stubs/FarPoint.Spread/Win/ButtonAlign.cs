// Stand-in for FarPoint.Win.ButtonAlign (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win
{
    /// <summary>
    /// Side of a cell on which a combo box cell draws its drop-down button.
    /// </summary>
    public enum ButtonAlign
    {
        Right
    }
}
