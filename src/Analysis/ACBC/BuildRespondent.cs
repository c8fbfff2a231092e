/*
 * Holds one respondent's data (an ID, a weight, demographic values, included-level flags,
 * constraints, and tasks that each pair a matrix X with a vector Y) and can deep-copy it or write
 * it in a compact binary layout. Both Serialize paths emit the same field order: an optional
 * length-prefixed UTF-8 ID, the weight, then each array as an Int32 count followed by its items. A
 * null array is written as count 0. Deserialize reads the memory-mapped form back from offset 0
 * and returns how many bytes it consumed. MemorySize and SerializedSize estimate the space a
 * respondent needs in memory and in the mapped file.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;
using BRASATEC.Application;

#pragma warning disable 1591

namespace BRASATEC.Analysis.ACBC
{
    public class BuildRespondent: ICacheable, IMemoryMappedFileSerialization, IBinaryFileSerialization
    {
        public string ID { get; set; }
        public double Weight { get; set; }
        public double[] Demographics { get; set; }
        public bool[] IncludedLevels { get; set; }
        public Constraint[] Constraints { get; set; }
        public Task[] Tasks { get; set; }

        public BuildRespondent()
        {
            // Starting from an empty string rather than null lets Encoding.UTF8.GetBytes in
            // Serialize and ID.Length in MemorySize work on a freshly constructed instance.
            ID = string.Empty;
            Weight = 1.0;
        }

        /// <summary>
        /// Deep copy: arrays, constraints and tasks are duplicated so the clone can be changed
        /// independently. A null Demographics, IncludedLevels, Constraints or Tasks array stays
        /// null in the clone.
        /// </summary>
        public BuildRespondent Clone()
        {
            return new BuildRespondent()
            {
                ID = ID.Copy(),
                Weight = Weight,
                Demographics = (double[])Demographics?.Clone(),
                IncludedLevels = (bool[])IncludedLevels?.Clone(),
                Constraints = Constraints?.Select(c => c.Clone()).ToArray(),
                Tasks = Tasks?.Select(t => t.Clone()).ToArray()
            };
        }
            
        /// <summary>
        /// BinaryWriter writes its primitives little-endian: counts as Int32, constraint and
        /// task-type codes as Int16, numbers as 8-byte doubles. For example, one Level constraint
        /// adds a 4-byte count plus an 8-byte record.
        /// </summary>
        internal void Serialize(BinaryWriter writer, bool bIncludeID)
        {
            if (bIncludeID)
            {
                byte[] idBytes = Encoding.UTF8.GetBytes(ID);
                writer.Write(idBytes.Length);
                writer.Write(idBytes);
            }
            writer.Write(Weight);
            if (Demographics != null)
            {
                writer.Write(Demographics.Length);
                foreach (double demo in Demographics)
                {
                    writer.Write(demo);
                }
            }
            else
            {
                writer.Write(0);
            }
            if (IncludedLevels != null)
            {
                writer.Write(IncludedLevels.Length);
                foreach (bool level in IncludedLevels)
                {
                    // Each flag takes exactly one byte, 1 for true and 0 for false, so this
                    // section is the count plus one byte per level.
                    writer.Write((byte)(level ? 1 : 0));
                }
            }
            else
            {
                writer.Write(0);
            }
            if (Constraints != null)
            {
                writer.Write(Constraints.Length);
                foreach (var c in Constraints)
                {
                    // A Level constraint is written as code 0, the attribute and both levels, 8
                    // bytes in all. Any other type is written as code 1, the attribute and a
                    // comparator code, 6 bytes in all.
                    if (c.Type == ConstraintType.Level)
                    {
                        writer.Write((short)0);
                        writer.Write((short)c.Attribute);
                        writer.Write((short)c.Level1);
                        writer.Write((short)c.Level2);
                    }
                    else
                    {
                        writer.Write((short)1);
                        writer.Write((short)c.Attribute);
                        // Only GreaterThan maps to 0; every other comparator is written as 1, and
                        // Deserialize reads 1 back as LessThan.
                        if (c.Comparator == ConstraintComparator.GreaterThan)
                        {
                            writer.Write((short)0);
                        }
                        else
                        {
                            writer.Write((short)1);
                        }
                    }
                }
            }
            else
            {
                writer.Write(0);
            }
            if (Tasks != null)
            {
                writer.Write(Tasks.Length);
                foreach (var task in Tasks)
                {
                    switch (task.Type)
                    {
                        case TaskType.BYO:
                            writer.Write((short)0);
                            break;

                        case TaskType.Screener:
                            writer.Write((short)1);
                            break;

                        case TaskType.Standard:
                            writer.Write((short)2);
                            break;
                    }
                    // Each row is written as its X values followed by the matching Y entry, so Y
                    // must have at least as many entries as X has rows. For example, a 2x3 task
                    // takes 2 + 4 + 4 + 2*(3+1)*8 = 74 bytes.
                    int rowCount = task.X.RowCount();
                    writer.Write(rowCount);
                    int colCount = task.X.ColumnCount();
                    writer.Write(colCount);
                    for (int i = 0; i < rowCount; i++)
                    {
                        for (int j = 0; j < colCount; j++)
                        {
                            writer.Write(task.X[i][j]);
                        }
                        writer.Write(task.Y[i]);
                    }
                }
            }
            else
            {
                writer.Write(0);
            }
        }

        /// <summary>
        /// Writes the same field order at explicit offsets counted from the start of the view, with
        /// pos holding the running offset. The view must be large enough for the whole record,
        /// which SerializedSize estimates.
        /// </summary>
        internal void Serialize(MemoryMappedViewAccessor va, bool bIncludeID)
        {
            long pos = 0;
            if (bIncludeID)
            {
                byte[] idBytes = Encoding.UTF8.GetBytes(ID);
                va.Write(pos, idBytes.Length); pos += 4;
                va.WriteArray(pos, idBytes, 0, idBytes.Length); pos += idBytes.Length;
            }
            va.Write(pos, Weight); pos += 8;
            if (Demographics != null)
            {
                va.Write(pos, Demographics.Length); pos += 4;
                // WriteArray copies all the doubles in one call, so pos moves forward by 8 bytes
                // per element.
                va.WriteArray(pos, Demographics, 0, Demographics.Length); pos += Demographics.Length * 8;
            }
            else
            {
                va.Write(pos, 0); pos += 4;
            }
            if (IncludedLevels != null)
            {
                va.Write(pos, IncludedLevels.Length); pos += 4;
                // The layout counts one byte per flag here, matching the advance Deserialize makes
                // when it reads this section.
                va.WriteArray(pos, IncludedLevels, 0, IncludedLevels.Length); pos += IncludedLevels.Length;
            }
            else
            {
                va.Write(pos, 0); pos += 4;
            }
            if (Constraints != null)
            {
                va.Write(pos, Constraints.Length); pos += 4;
                foreach (var c in Constraints)
                {
                    if (c.Type == ConstraintType.Level)
                    {
                        va.Write(pos, (short)0); pos += 2;
                        va.Write(pos, (short)c.Attribute); pos += 2;
                        va.Write(pos, (short)c.Level1); pos += 2;
                        va.Write(pos, (short)c.Level2); pos += 2;
                    }
                    else
                    {
                        va.Write(pos, (short)1); pos += 2;
                        va.Write(pos, (short)c.Attribute); pos += 2;
                        if (c.Comparator == ConstraintComparator.GreaterThan)
                        {
                            va.Write(pos, (short)0);
                        }
                        else
                        {
                            va.Write(pos, (short)1);
                        }
                        // The offset moves past the comparator code outside the if/else, so both
                        // branches advance by the same 2 bytes.
                        pos += 2;
                    }
                }
            }
            else
            {
                va.Write(pos, 0); pos += 4;
            }
            if (Tasks != null)
            {
                va.Write(pos, Tasks.Length); pos += 4;
                foreach (var task in Tasks)
                {
                    switch (task.Type)
                    {
                        case TaskType.BYO:
                            va.Write(pos, (short)0);
                            break;

                        case TaskType.Screener:
                            va.Write(pos, (short)1);
                            break;

                        case TaskType.Standard:
                            va.Write(pos, (short)2);
                            break;
                    }
                    // The type code is written inside the switch, but its 2 bytes are skipped here
                    // so the row and column counts always land after it.
                    pos += 2;
                    int rowCount = task.X.RowCount();
                    va.Write(pos, rowCount); pos += 4;
                    int colCount = task.X.ColumnCount();
                    va.Write(pos, colCount); pos += 4;
                    for (int i = 0; i < rowCount; i++)
                    {
                        for (int j = 0; j < colCount; j++)
                        {
                            va.Write(pos, task.X[i][j]); pos += 8;
                        }
                        va.Write(pos, task.Y[i]); pos += 8;
                    }
                }
            }
            else
            {
                va.Write(pos, 0); pos += 4;
            }
        }

        /// <summary>
        /// bIncludeID must match the value used when writing; otherwise every later offset shifts
        /// and all the following fields are misread. The method returns the offset just past the
        /// last field, which is the length of the record in bytes.
        /// </summary>
        internal long Deserialize(MemoryMappedViewAccessor va, bool bIncludeID)
        {
            long pos = 0;
            if (bIncludeID)
            {
                int len = va.ReadInt32(pos);
                pos += 4;
                var data = new byte[len];
                va.ReadArray(pos, data, 0, len);
                pos += len;
                ID = Encoding.UTF8.GetString(data);
            }
            Weight = va.ReadDouble(pos); pos += 8;
            int demos = va.ReadInt32(pos); pos += 4;
            // A count of zero or less yields null, so an empty array that was serialized comes
            // back as null rather than as an empty array.
            if (demos > 0)
            {
                Demographics = new double[demos];
                va.ReadArray(pos, Demographics, 0, demos);
                pos += Demographics.Length * 8;
            }
            else
            {
                Demographics = null;
            }
            int levels = va.ReadInt32(pos); pos += 4;
            if (levels > 0)
            {
                IncludedLevels = new bool[levels];
                va.ReadArray(pos, IncludedLevels, 0, levels);
                pos += IncludedLevels.Length;
            }
            else
            {
                IncludedLevels = null;
            }
            int cons = va.ReadInt32(pos); pos += 4;
            if (cons > 0)
            {
                Constraints = new Constraint[cons];
                for (int i = 0; i < cons; i++)
                {
                    // Alignment on consts of different sizes makes singles hard to handle in m.f.file, therefore we always grab 2.
                    int type = va.ReadInt16(pos); pos += 2;
                    int attr = va.ReadInt16(pos); pos += 2;
                    // Code 0 is read as a Level constraint and any other code as LinearZero. Level
                    // records carry no comparator code, so GreaterThan is assigned to them.
                    if (type == 0)
                    {
                        Constraints[i] = new Constraint()
                        {
                            Type = ConstraintType.Level,
                            Comparator = ConstraintComparator.GreaterThan,
                            Attribute = attr
                        };
                        Constraints[i].Level1 = va.ReadInt16(pos); pos += 2;
                        Constraints[i].Level2 = va.ReadInt16(pos); pos += 2;
                    }
                    else
                    {
                        Constraints[i] = new Constraint()
                        {
                            Type = ConstraintType.LinearZero,
                            Attribute = attr
                        };
                        int comparator = va.ReadInt16(pos);
                        pos += 2;
                        // Code 0 means GreaterThan and any other value means LessThan, the reverse
                        // of the mapping used by Serialize.
                        Constraints[i].Comparator = (comparator == 0)? ConstraintComparator.GreaterThan : ConstraintComparator.LessThan;
                    }
                }
            }
            else
            {
                Constraints = null;
            }
            int num_tasks = va.ReadInt32(pos); pos += 4;
            if (num_tasks > 0)
            {
                Tasks = new Task[num_tasks];
                for (int i = 0; i < num_tasks; i++)
                {
                    Tasks[i] = new Task();
                    int type = va.ReadInt16(pos); pos += 2;
                    switch (type)
                    {
                        case 0:
                            Tasks[i].Type = TaskType.BYO;
                            break;

                        case 1:
                            Tasks[i].Type = TaskType.Screener;
                            break;

                        case 2:
                            Tasks[i].Type = TaskType.Standard;
                            break;
                    }
                    int rows = va.ReadInt32(pos); pos += 4;
                    int cols = va.ReadInt32(pos); pos += 4;
                    // X is allocated as rows by cols and Y gets one entry per row. The loop then
                    // reads them interleaved, row by row, as they were written.
                    Tasks[i].X = ArrayExtensions.AllocateMatrix<double>(rows, cols);
                    Tasks[i].Y = new double[rows];
                    for (int j = 0; j < rows; j++)
                    {
                        for (int k = 0; k < cols; k++)
                        {
                            Tasks[i].X[j][k] = va.ReadDouble(pos); pos += 8;
                        }
                        Tasks[i].Y[j] = va.ReadDouble(pos); pos += 8;
                    }
                }
            }
            else
            {
                Tasks = null;
            }
            return pos;
        }

        /// <summary>
        /// A single task. Y holds one value per row of X, and both serializers depend on that
        /// pairing.
        /// </summary>
        public class Task
        {
            public TaskType Type { get; set; }
            public double[][] X;
            public double[] Y;

            /// <summary>
            /// X is duplicated through the Copy extension and Y through array Clone, so the new
            /// task does not share its arrays with the original.
            /// </summary>
            public Task Clone()
            {
                return new Task()
                {
                    Type = this.Type,
                    X = this.X.Copy(),
                    Y = (double[])Y.Clone()
                };
            }

            /// <summary>
            /// Counts 2 bytes for the type plus 8 bytes per matrix cell and per Y entry. For
            /// example, a 2x3 task gives 2 + 48 + 16 = 66.
            /// </summary>
            public int MemorySize
            {
                get
                {
                    int size = 2;
                    size += (X.RowCount() * X.ColumnCount() * 8);
                    size += Y.Length * 8;
                    return size;
                }
            }

            /// <summary>
            /// Adds 8 bytes to MemorySize for the Int32 row and column counts, which gives exactly
            /// the bytes a task's record takes in the serialized layout.
            /// </summary>
            public int SerializedSize
            {
                get
                {
                    int size = 2;
                    size += 8;
                    size += (X.RowCount() * X.ColumnCount() * 8);
                    size += Y.Length * 8;
                    return size;
                }
            }
        }

        /// <summary>
        /// The ID is counted at two bytes per character, and each constraint at a flat 16 bytes,
        /// whatever its serialized size.
        /// </summary>
        public int MemorySize
        {
            get
            {
                // Only an estimate -- avoids duplicating the string and using a lot of space and complexity
                int mem = ID.Length * 2;
                mem += 8; // weight
                if (Demographics != null)
                {
                    mem += 8 * Demographics.Length;
                }
                if (IncludedLevels != null)
                {
                    mem += IncludedLevels.Length;
                }
                if (Constraints != null)
                {
                    mem += Constraints.Length * 16;
                }
                foreach (var task in Tasks)
                {
                    mem += task.MemorySize;
                }
                return mem;
            }
        }

        /// <summary>
        /// Mirrors the memory-mapped layout, ID included: a 4-byte prefix plus the UTF-8 byte count
        /// of the ID, then a 4-byte count before each array. For example, ID "R1", no demographics,
        /// 5 levels, no constraints and one 2x3 task gives 4+2+8+4+4+5+4+4+74 = 109.
        /// </summary>
        public int SerializedSize
        {
            get
            {
                int size = 4;
                size += Encoding.UTF8.GetByteCount(ID);
                size += 8; // weight
                size += 4;
                if (Demographics != null)
                {
                    size += 8 * Demographics.Length;
                }
                size += 4;
                size += IncludedLevels.Length;
                size += 4;
                if (Constraints != null)
                {
                    // Level constraints take 8 bytes (four Int16 fields) and the others 6 bytes
                    // (three Int16 fields), the same sizes the serializers write.
                    size += Constraints.Select(c => (c.Type == ConstraintType.Level) ? 4 + 4 : 2 + 2 + 2).Sum();
                }
                size += 4;
                foreach (var task in Tasks)
                {
                    size += task.SerializedSize;
                }
                return size;
            }
        }

        /// <summary>
        /// The memory-mapped form always carries the ID, so this matches SerializedSize.
        /// </summary>
        public void Serialize(MemoryMappedViewAccessor va)
        {
            Serialize(va, true);
        }

        /// <summary>
        /// The consumed length returned by the internal overload is discarded here.
        /// </summary>
        public void Deserialize(MemoryMappedViewAccessor va)
        {
            Deserialize(va, true);
        }


        /// <summary>
        /// Output through BinaryWriter leaves out the ID and starts directly with the weight.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            Serialize(writer, false);
        }

        /// <summary>
        /// Reading through a writer is not possible, so this always throws.
        /// </summary>
        public void Deserialize(BinaryWriter writer)
        {
            throw new NotSupportedException();
        }

    }
}
