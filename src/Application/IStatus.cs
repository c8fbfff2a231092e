namespace BRASATEC.Application
{
    /// <summary>
    /// A status display for an operation.
    /// </summary>
    public interface IStatus
    {
        void Begin();
        void SetPosition(int iPosition, string strMsg);
        void End();
    }
}
