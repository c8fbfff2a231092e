using System.Collections.Generic;

namespace BRASATEC.Application
{
    /// <summary>
    /// A size-limited cache. When the entries measure more than the limit, the least recently used
    /// ones are dropped. An entry is measured with ICacheable.MemorySize, or else with
    /// IMemoryMappedFileSerialization.SerializedSize; any other value counts as 0 bytes.
    /// </summary>
    public class Cache<TKey, TValue>
    {
        private class Entry
        {
            public TKey Key;
            public TValue Value;
            public long Size;
        }

        private long m_lCapacity;
        private long m_lSize = 0;
        private Dictionary<TKey, LinkedListNode<Entry>> m_dicEntries = new Dictionary<TKey, LinkedListNode<Entry>>();
        // Most recently used first.
        private LinkedList<Entry> m_lstUsage = new LinkedList<Entry>();

        /// <summary>
        /// iBytes is the most memory the entries may measure together.
        /// </summary>
        public Cache(int iBytes)
        {
            m_lCapacity = iBytes;
        }

        /// <summary>
        /// The cached value, or default(TValue) (null for a class) when the key is not cached.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                LinkedListNode<Entry> node;
                if (!m_dicEntries.TryGetValue(key, out node))
                {
                    return default(TValue);
                }
                m_lstUsage.Remove(node);
                m_lstUsage.AddFirst(node);
                return node.Value.Value;
            }
        }

        /// <summary>
        /// Adds or replaces the value for key, then evicts the least recently used entries until
        /// the total fits. The entry just added is always kept.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            LinkedListNode<Entry> node;
            if (m_dicEntries.TryGetValue(key, out node))
            {
                Remove(node);
            }

            Entry entry = new Entry() { Key = key, Value = value, Size = SizeOf(value) };
            m_dicEntries[key] = m_lstUsage.AddFirst(entry);
            m_lSize += entry.Size;

            while (m_lSize > m_lCapacity && m_lstUsage.Count > 1)
            {
                Remove(m_lstUsage.Last);
            }
        }

        private void Remove(LinkedListNode<Entry> node)
        {
            m_lstUsage.Remove(node);
            m_dicEntries.Remove(node.Value.Key);
            m_lSize -= node.Value.Size;
        }

        private static long SizeOf(TValue value)
        {
            if (value is ICacheable)
            {
                return ((ICacheable)value).MemorySize;
            }
            if (value is IMemoryMappedFileSerialization)
            {
                return ((IMemoryMappedFileSerialization)value).SerializedSize;
            }
            return 0;
        }
    }
}
