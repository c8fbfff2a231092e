/*
 * Keeps a sequence of BuildRespondent records in a temporary file and rebuilds them on demand by
 * index. GetWriter starts a fresh file and returns a writer. Each Add appends one record and
 * stores its offset and its SerializedSize length. Closing the writer memory-maps the file, and
 * only then can the indexer read: it opens a view over one record, deserializes it and stores the
 * result in a cache. Dispose releases the mapping and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.MemoryMappedFiles;

using BRASATEC.Application;

namespace BRASATEC.Analysis.MaxDiff
{
   public class BuildRespondentList : IDisposable
   {
      /// <summary>
      /// 128 MiB (134,217,728), passed to every Cache this list creates.
      /// </summary>
      const int Threshold = 128 * 1024 * 1024;
      MemoryMappedFile mmf;
      string strFileName = string.Empty;
      /// <summary>
      /// Entry i here and in lstLengths locates record i in the file; Count comes from this list.
      /// </summary>
      List<long> lstOffsets = new List<long>();
      List<int> lstLengths = new List<int>();
      Cache<int, BuildRespondent> cache = new Cache<int, BuildRespondent>(Threshold);
      internal delegate void WritingFinishedHandler();

      public class RespondentListWriter : IDisposable
      {
         internal BuildRespondentList list;
         internal BinaryWriter writer;
         internal WritingFinishedHandler finished;
         public void Add(BuildRespondent resp)
         {
            // The size is taken before writing, and the offset of the next record depends on it
            // matching the bytes actually written.
            int iSize = resp.SerializedSize;
            long iLastOffset = 0;
            if (list.Count > 0)
            {
               // Each record starts where the previous one ends; a first record of 150 bytes at 0
               // puts the second at 150.
               iLastOffset = list.lstOffsets.Last() + list.lstLengths.Last();
            }
            resp.Serialize(writer);
            list.lstOffsets.Add(iLastOffset);
            list.lstLengths.Add(iSize);
         }
         public void AddRange(params BuildRespondent[] resps)
         {
            foreach (var resp in resps) { Add(resp); }
         }
         public void AddRange(IEnumerable<BuildRespondent> resps)
         {
            foreach (var resp in resps) { Add(resp); }
         }
         public void Close()
         {
            if (writer != null)
            {
               // The writer is closed before the callback runs, so the file is complete before it
               // is mapped.
               writer.Close();
               writer = null;
            }

            if (finished != null)
            {
               finished();
            }
         }
         public void Dispose()
         {
            Close();
         }
      }
      public BuildRespondentList()
      {
      }
      /// <summary>
      /// Runs Dispose so the mapping and temporary file are released if the owner never disposed
      /// the list.
      /// </summary>
      ~BuildRespondentList()
      {
         Dispose();
      }
      public int Count
      {
         get { return lstOffsets.Count; }
      }
      public BuildRespondent this[int idx]
      {
         get
         {
            // Valid indices are 0 through Count - 1.
            if (idx < 0 || idx > Count - 1) { throw new IndexOutOfRangeException(); }
            BuildRespondent resp = cache[idx];
            if (resp == null)
            {
               // The view spans exactly one record, so Deserialize can start reading at position
               // 0.
               using (var va = mmf.CreateViewAccessor(lstOffsets[idx], lstLengths[idx]))
               {
                  resp = new BuildRespondent();
                  resp.Deserialize(va);
                  cache.Add(idx, resp);
               }
            }
            return resp;
         }
      }
      public RespondentListWriter GetWriter()
      {
         // A file left by an earlier GetWriter is unmapped and deleted before starting over.
         if (File.Exists(strFileName))
         {
            Dispose();
         }
         lstOffsets.Clear();
         lstLengths.Clear();
         // A new cache drops objects built from the previous file's indices.
         cache = new Cache<int, BuildRespondent>(Threshold);
         strFileName = Path.GetTempFileName();
         return 
            new RespondentListWriter()
            {
               list = this,
               writer = new BinaryWriter(File.Create(strFileName)),
               finished = () => 
                  {
                     // The file is mapped only once, even if Close is called again.
                     if (mmf == null)
                     {
                        if (!File.Exists(strFileName))
                        {
                           throw new Exception("The respondent list has not been created.");
                        }
                        mmf = MemoryMappedFile.CreateFromFile(strFileName);
                     }
                  },
            };
      }
      public void Dispose()
      {
         // Any failure while unmapping or deleting is swallowed, so calling Dispose again or from
         // the finalizer does not throw.
         try
         {
            if (mmf != null)
            {
               mmf.Dispose();
               mmf = null;
            }
            if (File.Exists(strFileName))
            {
               File.Delete(strFileName);
            }
         }
         catch
         {
         }
      }

   }
}
