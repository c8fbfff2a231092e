using System.IO.MemoryMappedFiles;

namespace BRASATEC.Application
{
    /// <summary>
    /// An object written to and read from a view of a memory-mapped file.
    /// </summary>
    public interface IMemoryMappedFileSerialization
    {
        /// <summary>
        /// Number of bytes Serialize writes.
        /// </summary>
        int SerializedSize { get; }

        /// <summary>
        /// Writes the object from position 0 of the view.
        /// </summary>
        void Serialize(MemoryMappedViewAccessor va);

        /// <summary>
        /// Reads the object from position 0 of the view.
        /// </summary>
        void Deserialize(MemoryMappedViewAccessor va);
    }
}
