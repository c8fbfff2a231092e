namespace BRASATEC.Application
{
    /// <summary>
    /// Handles a change of the dirty state.
    /// </summary>
    public delegate void DirtyEventHandler(object sender, DirtyEventArgs e);
}
