using System;

namespace BRASATEC.Application
{
    /// <summary>
    /// Makes names that are unique, e.g. for memory-mapped files.
    /// </summary>
    public static class UniqueIdentifier
    {
        public static string Generate()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
