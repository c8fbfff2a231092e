using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.MemoryMappedFiles;
using BRASATEC.Data;
using BRASATEC.Application;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Keeps a list of respondents in memory for faster random access than using the
    /// sqlite database.  Supports sequential writes.
    /// </summary>
    /// <typeparam name="T">Cached respondent type.</typeparam>
    public class RespondentList<T> : IDisposable where T : IMemoryMappedFileSerialization, IBinaryFileSerialization, new()
    {
        /// <summary>
        /// Cache size.  In units of bytes.
        /// </summary>
        public const Int32 CacheSize = 128 * 1024 * 1024;

        /// <summary>
        /// Create a reader and writer handling the file underlying this respondent list.
        /// </summary>
        /// <returns>File reader|writer.</returns>
        public RespondentListWriter GetWriter()
        {
            // Asking for a new writer drops the previous mapping and temp file. The offsets,
            // lengths and cached respondents are cleared too, so new offsets start from zero.
            if (File.Exists(strFileName))
            {
                Dispose();
            }
            lstOffsets.Clear();
            lstLengths.Clear();
            cache = new Cache<int, T>(CacheSize);
            strFileName = System.IO.Path.GetTempFileName();

            return new RespondentListWriter()
            {
                list = this,
                writer = new BinaryWriter(File.Create(strFileName)),
                finished = () =>
                {
                    if (mmf == null) 
                    {
                        if (!File.Exists(strFileName))
                        {
                            throw new Exception("The respondent list has not been created.");
                        }
                        // The file is mapped only after the writer is closed, because mapping
                        // needs the complete file and the indexer reads through this mapping.
                        mmf = MemoryMappedFile.CreateFromFile(strFileName); 
                    }
                }
            };
        }

        /// <summary>
        /// Implement this delegate to produce a method to call when writing has completed.
        /// </summary>
        internal delegate void WritingFinishedHandler();

        /// <summary>
        /// Wraps a binary writer to allow easier writing of data.
        /// </summary>
        public class RespondentListWriter : IDisposable
        {
            #region Data Members

            internal RespondentList<T> list;
            internal BinaryWriter writer;
            internal WritingFinishedHandler finished;

            #endregion

            #region Methods

            /// <summary>
            /// Add a respondent to the list.
            /// </summary>
            /// <param name="resp">Respondent to add.</param>
            public void Add(T resp)
            {
                Int32 iRespLength = resp.SerializedSize;
                Int64 iRespOffset = default(Int64);

                // Respondents are packed back to back. Each offset is the previous offset plus the
                // previous length, so SerializedSize must equal the bytes Serialize actually
                // writes.
                if (list.Count > 0)
                {
                    iRespOffset = list.lstOffsets.Last() + list.lstLengths.Last();
                }

                resp.Serialize(writer);

                // The offset and length are recorded only after Serialize succeeds, so a throwing
                // respondent leaves no index entry.
                list.lstOffsets.Add(iRespOffset);
                list.lstLengths.Add(iRespLength);
            }

            /// <summary>
            /// Add a range of respondents.
            /// </summary>
            /// <param name="resps">Collection of respondents to add.</param>
            public void AddRange(params T[] resps)
            {
                foreach (T resp in resps)
                {
                    this.Add(resp);
                }
            }

            /// <summary>
            /// Add a range of respondents.
            /// </summary>
            /// <param name="resps">Collection of respondents to add.</param>
            public void AddRange(IEnumerable<T> resps)
            {
                foreach (T resp in resps)
                {
                    this.Add(resp);
                }
            }

            /// <summary>
            /// Stop writing and close the file.  This lets us reread the file to iterate over it.
            /// </summary>
            public void Close()
            {
                // The writer is nulled after closing, so calling Close more than once is harmless.
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
                if (finished != null)
                {
                    finished.Invoke();
                }
            }

            /// <summary>
            /// Automatically close the file upon dispose.
            /// </summary>
            public void Dispose()
            {
                Close();
            }

            #endregion
        }

        #region Data Members
        private MemoryMappedFile mmf = null;
        private String strFileName = String.Empty;
        private List<Int64> lstOffsets = new List<long>();
        private List<Int32> lstLengths = new List<int>();
        /// <summary>
        /// The cache is keyed by respondent index and sized by CacheSize (128 MiB).
        /// </summary>
        private Cache<Int32, T> cache = new Cache<int, T>(CacheSize);
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public RespondentList()
        {
        }

        /// <summary>
        /// Finalizer.
        /// </summary>
        ~RespondentList()
        {
            // The finalizer runs the same cleanup, so the temp file is removed even when Dispose
            // is never called.
            Dispose();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of respondents in the list.
        /// </summary>
        public Int32 Count
        {
            get
            {
                return this.lstOffsets.Count;
            }
        }

        /// <summary>
        /// Retrieve a respondent from the list by index.
        /// </summary>
        public T this[Int32 idx]
        {
            get
            {
                // The index must be in [0, Count - 1]. Reading before the writer has been closed
                // finds no mapping.
                if (idx < 0 || idx > this.Count - 1)
                {
                    throw new IndexOutOfRangeException();
                }
                T res = this.cache[idx];
                if (res == null)
                {
                    // The view covers exactly this respondent's recorded byte range within the
                    // temp file.
                    using (var view = mmf.CreateViewAccessor(this.lstOffsets[idx], this.lstLengths[idx]))
                    {
                        res = new T();
                        res.Deserialize(view);
                        // A respondent deserialized here is cached, so repeated reads return the
                        // same instance until it is evicted.
                        this.cache.Add(idx, res);
                    }
                }
                return res;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Perform cleanup in the event that the writer is left dangling.
        /// </summary>
        public void Dispose()
        {
            // Failures during cleanup are swallowed, so Dispose never throws, which also matters
            // when it runs from the finalizer.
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

        #endregion
    }
}
