using System.IO;

namespace BRASATEC.Application
{
    /// <summary>
    /// An object written sequentially to a binary file.
    /// </summary>
    public interface IBinaryFileSerialization
    {
        /// <summary>
        /// Writes the object at the writer's current position.
        /// </summary>
        void Serialize(BinaryWriter writer);
    }
}
