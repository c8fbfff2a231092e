/*
 * Represents an unordered pair of attribute indexes as a value. The two-argument constructor
 * stores the smaller index first, so (5,2) and (2,5) become the same pair, and equality, hashing
 * and ordering all read the two fields in that fixed order.
 */
using System;

namespace BRASATEC.Data.Conjoint
{
    public class AttributeInteraction : IComparable
    {
        public int Attribute1 { get; set; }
        public int Attribute2 { get; set; }

        public static bool Equals(AttributeInteraction ai1, AttributeInteraction ai2)
        {
            return (ai1.Attribute1 == ai2.Attribute1) && (ai1.Attribute2 == ai2.Attribute2);
        }

        public override bool Equals(object o)
        {
            var ai2 = (AttributeInteraction)o;
            return Equals(this, ai2);
        }

        public override int GetHashCode()
        {
            // Scaling the first index by 397 before the XOR mixes both fields; for example, (2,5)
            // hashes to 794 ^ 5 = 799.
            return (Attribute1 * 397) ^ Attribute2;
        }

        public static bool operator ==(AttributeInteraction ai1, AttributeInteraction ai2)
        {
            // Two nulls count as equal here, and one null yields false before any field is read.
            if (ReferenceEquals(ai1, ai2)) return true;
            if (ReferenceEquals(ai1, null) || ReferenceEquals(ai2, null)) return false;
            return (ai1.Attribute1 == ai2.Attribute1) && (ai1.Attribute2 == ai2.Attribute2);
        }

        public static bool operator !=(AttributeInteraction ai1, AttributeInteraction ai2)
        {
            return !(ai1 == ai2);
        }

        /// <summary>
        /// Both indexes stay 0 until the setters assign them, and the setters do not reorder.
        /// </summary>
        public AttributeInteraction()
        {}

        public AttributeInteraction(int iAtt1, int iAtt2)
        {
            if (iAtt1 < iAtt2)
            {
                Attribute1 = iAtt1;
                Attribute2 = iAtt2;
            }
            else
            {
                // Always keep Attribute1 < Attribute2
                Attribute1 = iAtt2;
                Attribute2 = iAtt1;
            }
        }

        public int CompareTo(Object obj)
        {
            var test = obj as AttributeInteraction;
            // Sorts by Attribute1, then by Attribute2, so (1,9) comes before (2,3).
            if (Attribute1 < test.Attribute1) return -1;
            if (Attribute1 > test.Attribute1) return 1;
            if (Attribute2 < test.Attribute2) return -1;
            if (Attribute2 > test.Attribute2) return 1;
            return 0;
        }
    }
}
