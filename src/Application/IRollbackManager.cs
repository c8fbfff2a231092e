namespace BRASATEC.Application
{
    /// <summary>
    /// Marker for an undo manager that project parts may be connected to.
    /// </summary>
    public interface IRollbackManager
    {
    }
}
