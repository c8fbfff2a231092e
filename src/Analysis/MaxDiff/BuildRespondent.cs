/*
 * Holds one respondent's ID, weight, demographic values and tasks, and converts them to and from
 * one flat binary record. The record holds a length-prefixed UTF-8 ID, the weight, a count and
 * then the demographic doubles, a task count, and for each task its row and column counts, the X
 * values row by row and then the Y values. SerializedSize reports the byte length of that record,
 * which the list uses to compute record offsets. Both Serialize overloads write that layout.
 * Deserialize reads it back from an accessor whose position 0 is the start of the record.
 */
using System;
using System.Text;
using System.IO.MemoryMappedFiles;

using BRASATEC.Application;

namespace BRASATEC.Analysis.MaxDiff
{
   public class BuildRespondent : IMemoryMappedFileSerialization
   {
      public string ID { get; set; }
      public double Weight { get; set; } = 1;
      public double[] Demographics { get; set; }

      public Task[] Tasks { get; set; }
      /// <summary>
      /// Must match the bytes either Serialize writes. For example, ID "ab" (2 bytes), 3
      /// demographics and one task with a 4x2 X and 4 Y values give 4+2+8+4+24+4+8+64+32 = 150.
      /// </summary>
      public int SerializedSize
      {
         get
         {
            int iSize = sizeof(int);  //  String.Length holder
            iSize += Encoding.UTF8.GetByteCount(ID);
            iSize += sizeof(double);   //  Weight
            iSize += sizeof(int);      //  demographics length holder
            if (Demographics != null)
            {
               iSize += Demographics.Length * sizeof(double);
            }
            iSize += sizeof(int);      //  task length holder
            if (Tasks != null)
            {
               foreach (var task in Tasks)
               {
                  iSize += 2 * sizeof(int);  // Dimensions of the X matrix
                  // The row and column counts are turned into int through their string form before
                  // they are multiplied into the X byte count.
                  iSize += Int32.Parse(task.X.RowCount().ToString()) * Int32.Parse(task.X.ColumnCount().ToString()) * sizeof(double);
                  iSize += task.Y.Length * sizeof(double);
               }
            }
            return iSize;
         }
      }

      public void Serialize(MemoryMappedViewAccessor va)
      {
         // Every field advances location by exactly the bytes it wrote, so each later field lands
         // right after the one before.
         long location = 0;

         // The prefix is the UTF-8 byte count, not the character count, so multi-byte characters
         // are measured correctly.
         var bytes = Encoding.UTF8.GetBytes(ID);
         va.Write(location, bytes.Length);
         location += sizeof(int);
         va.WriteArray(location, bytes, 0, bytes.Length);
         location += bytes.Length;
         va.Write(location, Weight);
         location += sizeof(double);

         if (Demographics != null)
         {
            va.Write(location, Demographics.Length);
            location += sizeof(int);
            va.WriteArray(location, Demographics, 0, Demographics.Length);
            location += Demographics.Length * sizeof(double);
         }
         else
         {
            // A null array is written as a zero count, the same as an empty array.
            va.Write(location, 0);
            location += sizeof(int);
         }
         if (Tasks != null)
         {
            va.Write(location, Tasks.Length);
            location += sizeof(int);
            foreach (var task in Tasks)
            {
               int numRows = task.X.RowCount();
               va.Write(location, numRows);
               location += sizeof(int);
               int numCols = task.X.ColumnCount();
               va.Write(location, numCols);
               location += sizeof(int);
               // X is written one element at a time in row-major order, matching the per-row
               // ReadArray in Deserialize.
               for (int i = 0; i < numRows; ++i)
               {
                  for (int j = 0; j < numCols; ++j)
                  {
                     va.Write(location, task.X[i][j]);
                     location += sizeof(double);
                  }
               }
               va.WriteArray(location, task.Y, 0, task.Y.Length);
               location += task.Y.Length * sizeof(double);
            }
         }
         else
         {
            va.Write(location, 0);
            location += sizeof(int);
         }
      }

      public void Deserialize(MemoryMappedViewAccessor va)
      {
         long location = 0;

         // The offsets must advance in exactly the order Serialize used, or every following field
         // is misread.
         var length = va.ReadInt32(location);
         location += sizeof(int);
         var bytes = new byte[length];
         va.ReadArray(location, bytes, 0, length);
         location += length;
         ID = Encoding.UTF8.GetString(bytes);
         Weight = va.ReadDouble(location);
         location += sizeof(double);

         var count = va.ReadInt32(location);
         location += sizeof(int);
         // A zero count comes back as null, so an empty demographic array does not round-trip as
         // empty.
         if (count > 0)
         {
            Demographics = new double[count];
            va.ReadArray(location, Demographics, 0, count);
            location += Demographics.Length * sizeof(double);
         }
         else
         {
            Demographics = null;
         }

         var numTasks = va.ReadInt32(location);
         location += sizeof(int);
         if (numTasks >0)
         {
            Tasks = new Task[numTasks];
            for (var i = 0; i < numTasks; i++)
            {
               Tasks[i] = new Task();
               var numRows = va.ReadInt32(location);
               location += sizeof(int);
               var numCols = va.ReadInt32(location);
               location += sizeof(int);
               Tasks[i].X = ArrayExtensions.AllocateMatrix<double>(numRows, numCols);
               // Y is sized from the row count of X, so it reads as many values as X has rows.
               Tasks[i].Y = new double[numRows];
               for (var j = 0; j < numRows; j++)
               {
                  va.ReadArray(location, Tasks[i].X[j], 0, numCols);
                  location += sizeof(double) * numCols;
               }
               va.ReadArray(location, Tasks[i].Y, 0, numRows);
               location += Tasks[i].Y.Length * sizeof(double);
            }
         }
         else
         {
            Tasks = null;
         }
      }

      /// <summary>
      /// Writes the same byte sequence as the accessor overload; the list records SerializedSize as
      /// each record's length, so the two must stay in step.
      /// </summary>
      public void Serialize(System.IO.BinaryWriter writer)
      {
         var bytes = Encoding.UTF8.GetBytes(ID);
         writer.Write(bytes.Length);
         writer.Write(bytes);
         writer.Write(Weight);

         if (Demographics != null)
         {
            writer.Write(Demographics.Length);
            // Each value is written as an 8-byte double.
            foreach (var demo in Demographics) { double d = demo; writer.Write(d); }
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
               int numRows = task.X.RowCount();
               writer.Write(numRows);
               int numCols = task.X.ColumnCount();
               writer.Write(numCols);
               for (int i = 0; i < numRows; ++i)
               {
                  for (int j = 0; j < numCols; ++j)
                  {
                     writer.Write(task.X[i][j]);
                  }
               }
               foreach (var component in task.Y) { double val = component; writer.Write(val); }
            }
         }
         else
         {
            writer.Write(0);
         }
      }
      /// <summary>
      /// One task: a jagged matrix X and a vector Y, both saved with the respondent.
      /// </summary>
      public class Task
      {
         public double[][] X;
         public double[] Y;
      }
   }
}
