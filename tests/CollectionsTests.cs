/*
 * Covers a multi-key dictionary, a size-bounded cache that evicts the least recently used entry,
 * the sequence Compare extension, and enum descriptions. Two stubs let the tests set sizes by
 * hand: one reports MemorySize through ICacheable, the other only SerializedSize with empty
 * serialize methods, so both of the cache's ways of measuring a value are driven by fixed numbers.
 */
using System.IO.MemoryMappedFiles;
using BRASATEC.Application;
using BRASATEC.Data;
using BRASATEC.Data.Conjoint;

namespace BRASATEC.Tests
{
    public class CollectionsTests
    {
        class Sized : ICacheable
        {
            public int MemorySize { get; set; }
        }

        class Serialized : IMemoryMappedFileSerialization
        {
            public int SerializedSize { get; set; }
            public void Serialize(MemoryMappedViewAccessor va) { }
            public void Deserialize(MemoryMappedViewAccessor va) { }
        }

        /// <summary>
        /// Has no Description attribute, to check the fallback to the member name.
        /// </summary>
        enum Plain { NoDescription }

        [Fact]
        public void MultikeyDictionaryComparesArrayKeysElementWiseAndReplacesOnSet()
        {
            // The argument is the key length, 2 here.
            var dic = new MultikeyDictionary<int, string>(2);
            dic[new[] { 1, 2 }] = "first";
            // The params indexer and the array indexer address the same entry, so this replaces
            // "first".
            dic[1, 2] = "second";
            // Order counts: (2, 1) is a separate key from (1, 2).
            dic[2, 1] = "swapped";

            Assert.Equal("second", dic[new[] { 1, 2 }]);
            Assert.Equal("swapped", dic[2, 1]);
            Assert.Equal(2, dic.Keys.Count());
            Assert.Equal(new[] { "second", "swapped" }, dic.Values.ToArray());
        }

        [Fact]
        public void CacheMissIsNullAndLeastRecentlyUsedIsEvictedBySize()
        {
            // Capacity 100 holds two values of 40 but not three.
            var cache = new Cache<int, Sized>(100);
            var a = new Sized { MemorySize = 40 };
            var b = new Sized { MemorySize = 40 };
            var c = new Sized { MemorySize = 40 };
            // A miss returns null instead of throwing.
            Assert.Null(cache[1]);

            cache.Add(1, a);
            cache.Add(2, b);
            Assert.Same(a, cache[1]);   // 1 is now more recent than 2
            cache.Add(3, c);            // 120 > 100: the least recently used (2) goes

            Assert.Null(cache[2]);
            Assert.Same(a, cache[1]);
            Assert.Same(c, cache[3]);
        }

        [Fact]
        public void CacheMeasuresNonCacheableValuesBySerializedSizeAndKeepsTheNewest()
        {
            var cache = new Cache<int, Serialized>(100);
            var old = new Serialized { SerializedSize = 60 };
            var big = new Serialized { SerializedSize = 150 };
            cache.Add(1, old);
            cache.Add(2, big);          // larger than the whole cache: kept, everything else goes

            // 60 + 150 = 210 exceeds 100. Dropping the old entry still leaves 150, yet the newest
            // value is kept.
            Assert.Null(cache[1]);
            Assert.Same(big, cache[2]);
        }

        [Fact]
        public void CompareIsElementWiseAndNullSafe()
        {
            Assert.True(new[] { 1, 2 }.Compare(new[] { 1, 2 }.ToList()));
            Assert.False(new[] { 1, 2 }.Compare(new[] { 2, 1 }));
            Assert.False(new[] { 1, 2 }.Compare(new[] { 1 }));
            // Two nulls are equal, but null and an empty array are not, in either order.
            Assert.True(((double[])null).Compare(null));
            Assert.False(new double[0].Compare(null));
            Assert.False(((double[])null).Compare(new double[0]));
        }

        [Fact]
        public void ToDescriptionReadsTheDescriptionAttributeElseTheName()
        {
            Assert.Equal("Part Worth", AttributeCodingMethod.PartWorth.ToDescription());
            Assert.Equal(">", RespondentFilterComparator.GreaterThan.ToDescription());
            // Without an attribute the member name itself is returned.
            Assert.Equal("NoDescription", Plain.NoDescription.ToDescription());
        }
    }
}
