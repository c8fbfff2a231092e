// Stand-in for FarPoint.Win.Spread.EditorNotifyEventHandler (outside spreadsheet grid library, served by no registry).
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Handler of FpSpread.EditChange and FpSpread.ButtonClicked.
    /// </summary>
    public delegate void EditorNotifyEventHandler(object sender, EditorNotifyEventArgs e);
}
