namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// The header check box was clicked; bState is its new state.
    /// </summary>
    public delegate void DataGridViewCheckBoxHeaderCellClickedHandler(bool bState);
}
