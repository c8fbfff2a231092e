namespace BRASATEC.Application
{
    /// <summary>
    /// An object that can say roughly how much memory it holds, so a Cache can size it.
    /// </summary>
    public interface ICacheable
    {
        /// <summary>
        /// Approximate size in bytes.
        /// </summary>
        int MemorySize { get; }
    }
}
