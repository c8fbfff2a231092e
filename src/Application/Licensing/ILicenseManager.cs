namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// Base of the object that shows the licence manager.
    /// </summary>
    public abstract class ILicenseManager
    {
        public abstract void DisplayManager();
    }
}
