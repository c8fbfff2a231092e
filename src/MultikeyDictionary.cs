using System.Collections.Generic;
using System.Linq;

namespace BRASATEC
{
    /// <summary>
    /// A dictionary whose key is a sequence of values, e.g. [row, column]. Two keys are the same
    /// when they hold equal elements in the same order.
    /// </summary>
    public class MultikeyDictionary<TKey, TValue>
    {
        private class KeyComparer : IEqualityComparer<TKey[]>
        {
            public bool Equals(TKey[] x, TKey[] y)
            {
                return x.SequenceEqual(y);
            }

            public int GetHashCode(TKey[] keys)
            {
                int iHash = 17;
                foreach (TKey key in keys)
                {
                    iHash = iHash * 31 + (key == null ? 0 : key.GetHashCode());
                }
                return iHash;
            }
        }

        private Dictionary<TKey[], TValue> m_dicValues = new Dictionary<TKey[], TValue>(new KeyComparer());

        public MultikeyDictionary()
        {
        }

        /// <summary>
        /// iKeyCount is the number of elements in each key; keys are compared whatever their length.
        /// </summary>
        public MultikeyDictionary(int iKeyCount)
        {
        }

        /// <summary>
        /// Getting a missing key throws KeyNotFoundException; setting an existing key replaces its
        /// value.
        /// </summary>
        public TValue this[params TKey[] keys]
        {
            get { return m_dicValues[keys]; }
            set { m_dicValues[keys] = value; }
        }

        public IEnumerable<TKey[]> Keys
        {
            get { return m_dicValues.Keys; }
        }

        public IEnumerable<TValue> Values
        {
            get { return m_dicValues.Values; }
        }

        public void Clear()
        {
            m_dicValues.Clear();
        }
    }
}
