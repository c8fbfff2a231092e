/*
 * Writes a respondent's ID, weight, demographics and choice tasks to a memory-mapped view in a
 * fixed binary layout, and reads them back. The layout is an int32-prefixed UTF-8 ID, a double
 * weight, an int32 count followed by the demographic doubles, then an int32 task count, and for
 * each task int32 rows, int32 cols, X in row-major order and then Y. SerializedSize must count
 * exactly the bytes Serialize writes, so callers can size the view first. Deserialize reads the
 * same fields in the same order from offset 0, so any layout change must be made in all three
 * members.
 */
using System.Text;
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;

namespace BRASATEC.MBC.Build
{
    public class BuildRespondent : IMemoryMappedFileSerialization
    {
        public string ID { get; set; }
        public double Weight { get; set; }
        public double[] Demographics { get; set; }

        /// <summary>
        /// Deserialize allocates Y with X's row count, so the layout expects one Y value per row of
        /// X.
        /// </summary>
        public class Task
        {
            public double[,] X;
            public double[] Y;
        }
        public Task[] Tasks { get; set; }

        public BuildRespondent()
        {
            Weight = 1;
        }

        #region Serialization member functions

        /// <summary>
        /// Example: ID "R1", 3 demographics and one 2x3 task give 4+2+8+4+24+4+(8+48+16) = 118
        /// bytes.
        /// </summary>
        public int SerializedSize
        {
            get
            {
                int size = 4; // ID string length

                size += System.Text.UTF8Encoding.UTF8.GetByteCount(ID);

                size += 8; // weight
                size += 4; // demographic vector length
                if (Demographics != null)
                    size += 8 * Demographics.Length;
                size += 4; // number of tasks
                if (Tasks != null)
                {
                    foreach (Task task in Tasks)
                    {
                        // This covers the two int32 dimension fields, rows and cols.
                        size += 8; // x dimensions
                        size += task.X.GetLength(0) * task.X.GetLength(1) * 8;
                        size += task.Y.Length * 8;
                    }
                }

                return size;
            }
        }

        /// <summary>
        /// Writing starts at offset 0 of the view, so the view must hold at least SerializedSize
        /// bytes.
        /// </summary>
        public void Serialize(MemoryMappedViewAccessor va)
        {
            long offset = 0;

            byte[] aID = System.Text.UTF8Encoding.UTF8.GetBytes(ID);
            // The prefix counts bytes, not characters, so multi-byte UTF-8 characters read back
            // correctly.
            va.Write(offset, aID.Length);
            offset += 4;
            va.WriteArray(offset, aID, 0, aID.Length);
            offset += aID.Length;

            va.Write(offset, Weight);
            offset += 8;

            if (Demographics != null)
            {
                va.Write(offset, Demographics.Length);
                offset += 4;
                va.WriteArray(offset, Demographics, 0, Demographics.Length);
                offset += Demographics.Length * 8;
            }
            else
            {
                // Null demographics are written as a zero count. Deserialize turns a zero count
                // back into null, so an empty array comes back as null.
                va.Write(offset, 0);
                offset += 4;
            }

            if (Tasks != null)
            {
                va.Write(offset, Tasks.Length);
                offset += 4;

                foreach (Task task in Tasks)
                {
                    int iRows = task.X.GetLength(0);
                    va.Write(offset, iRows);
                    offset += 4;

                    int iCols = task.X.GetLength(1);
                    va.Write(offset, iCols);
                    offset += 4;

                    // X is written element by element in row-major order, matching the nested read
                    // loop in Deserialize.
                    for (int i = 0; i < iRows; i++)
                    {
                        for (int j = 0; j < iCols; j++)
                        {
                            va.Write(offset, task.X[i, j]);
                            offset += 8;
                        }

                    }

                    // Y has no length prefix of its own; the reader takes its length from the row
                    // count.
                    va.WriteArray(offset, task.Y, 0, task.Y.Length);
                    offset += task.Y.Length * 8;
                }
            }
            else
            {
                va.Write(offset, 0);
                offset += 4;
            }
        }

        public void Deserialize(MemoryMappedViewAccessor va)
        {
            long offset = 0;
            int nIDBytes = va.ReadInt32(offset);
            offset += 4;

            byte[] aID = new byte[nIDBytes];
            va.ReadArray(offset, aID, 0, nIDBytes);
            offset += nIDBytes;

            ID = System.Text.UTF8Encoding.UTF8.GetString(aID);

            Weight = va.ReadDouble(offset);
            offset += 8;

            int nDemographics = va.ReadInt32(offset);
            offset += 4;

            // A zero count leaves Demographics null rather than an empty array.
            if (nDemographics > 0)
            {
                Demographics = new double[nDemographics];
                va.ReadArray(offset, Demographics, 0, nDemographics);
                offset += Demographics.Length * 8;
            }
            else
            {
                Demographics = null;
            }

            int nTasks = va.ReadInt32(offset);
            offset += 4;

            // A zero task count leaves Tasks null, as Serialize writes 0 for null Tasks.
            if (nTasks > 0)
            {
                Tasks = new Task[nTasks];

                for (int i = 0; i < nTasks; i++)
                {
                    Tasks[i] = new Task();

                    int rows = va.ReadInt32(offset);
                    offset += 4;

                    int cols = va.ReadInt32(offset);
                    offset += 4;

                    Tasks[i].X = new double[rows, cols];
                    // Y's length is not stored, so it is taken from the row count written for X.
                    Tasks[i].Y = new double[rows];
                    for (int j = 0; j < rows; j++)
                    {
                        for (int k = 0; k < cols; k++)
                        {
                            Tasks[i].X[j, k] = va.ReadDouble(offset);
                            offset += 8;
                        }
                    }

                    va.ReadArray(offset, Tasks[i].Y, 0, Tasks[i].Y.Length);
                    offset += Tasks[i].Y.Length * 8;
                }
            }
            else
            {
                Tasks = null;
            }
        }
        #endregion
    }
}
