namespace BRASATEC.Application
{
    /// <summary>
    /// A project stored in a file.
    /// </summary>
    public interface IProject
    {
        string GetProjectFileName();
    }
}
