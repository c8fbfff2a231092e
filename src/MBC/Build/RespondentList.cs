/*
 * Stores BuildRespondent objects serialized back to back in one memory-mapped file and keeps each
 * entry's offset and length in two parallel lists. Reads go through a cache keyed by index, and an
 * entry missing from the cache is deserialized from its slice and then added to it. Entries can
 * only be appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;

namespace BRASATEC.MBC.Build {
  public class RespondentList : IDisposable {
    /// <summary>
    /// Passed as the constructor argument of the respondent cache.
    /// </summary>
    public const int Threshold = 134217728; //1MB * 128 = 128MB

    private MemoryMappedFile mmf;
    private List<long> lstOffsets = new List<long>();
    private List<int> lstLengths = new List<int>();
    private Cache<int, BuildRespondent> cache = new Cache<int, BuildRespondent>(RespondentList.Threshold);
    public RespondentList(long lMaxSize) {
      // The mapped capacity is the requested size plus an extra 1 MiB.
      mmf = MemoryMappedFile.CreateNew(UniqueIdentifier.Generate(), lMaxSize + 1024L * 1024L, MemoryMappedFileAccess.ReadWrite);
    }

    public int Count {
      get { return lstOffsets.Count; }
    }

    public BuildRespondent this[int idx] {
      get {
        if (idx < 0 || idx > Count - 1)
          throw new IndexOutOfRangeException();

        // A null from the cache means the entry is not held, so it is read back from its mapped
        // slice.
        BuildRespondent result = cache[idx];
        if (result == null) {
          using (var viewstream = mmf.CreateViewAccessor(lstOffsets[idx], lstLengths[idx])) {
            result = new BuildRespondent();
            result.Deserialize(viewstream);
            cache.Add(idx, result);
          }
        }

        return result;
      }
    }

    public void Add(BuildRespondent resp) {
      int iLength = resp.SerializedSize;
      long iOffset = 0;
      // Each entry starts right after the previous one: lengths 100 and 250 put entries at offsets
      // 0 and 100, and the next entry at 350.
      if (Count > 0)
        iOffset = lstOffsets.Last() + lstLengths.Last();

      using (var viewstream = mmf.CreateViewAccessor(iOffset, iLength))
        resp.Serialize(viewstream);

      // The offset and length are recorded only after serialization returns, so a throwing write
      // never adds to Count.
      lstOffsets.Add(iOffset);
      lstLengths.Add(iLength);
    }

    public void AddRange(params BuildRespondent[] resps) {
      foreach (var r in resps)
        this.Add(r);
    }

    public void Dispose() {
      if (mmf != null) mmf.Dispose();
    }
  }
}
