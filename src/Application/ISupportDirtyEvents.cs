namespace BRASATEC.Application
{
    /// <summary>
    /// An object that tracks unsaved changes and reports when that state changes.
    /// </summary>
    public interface ISupportDirtyEvents
    {
        event DirtyEventHandler DirtyChanged;
        bool IsDirty { get; }
        void SetDirty();
        void ClearDirty();
    }
}
