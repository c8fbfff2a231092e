using System;
using System.Collections.Generic;
using BRASATEC.Data;
using System.Xml.Serialization;
using System.Linq;

namespace BRASATEC.Data.Conjoint
{
    /// <summary>
    /// This object represents a synthetic product attribute (such as color, speed, price)
    /// used in a Choice-Based Conjoint Analysis study
    /// </summary>
    public class Attribute
    {
        /// <summary>
        /// The user-provided label to identify the attribute
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// The coding method to use for the attribute
        /// </summary>
        public AttributeCodingMethod CodingMethod { get; set; }
        /// <summary>
        /// The way to handle a rank order attribute
        /// </summary>
        public AttributeRankOrder RankOrder { get; set; }
        /// <summary>
        /// Gets and sets the internal list of attribute levels in an array
        /// </summary>
        /// <remarks>
        /// Defining this value permanently clears any internal list of attribute levels and
        /// copies the values from the given array
        /// </remarks>
        public AttributeLevel[] Levels
        {
            // The getter returns a copy, so changes to the array do not reach the attribute. Use
            // the indexer or AddLevel instead.
            get { return lstLevels.ToArray(); }
            // XmlSerializer fills array properties by calling this setter once with the full
            // array.
            set
            {
                // Clear then replace means a null value leaves the list empty instead of null, so
                // the other members never see null.
                lstLevels.Clear();
                // ToList makes a new list, so the caller's array stays separate from the internal
                // list.
                if (value != null)
                    lstLevels = value.ToList();
            }
        }
        /// <summary>
        /// A list of attribute levels defined for this object
        /// </summary>
        [XmlIgnore]
        public AttributeLevel this[int iIndex]
        {
            // The index must be from 0 to LevelCount - 1, otherwise ArgumentOutOfRangeException is
            // thrown.
            get { return lstLevels[iIndex]; }
            set { lstLevels[iIndex] = value; }
        }
        /// <summary>
        /// Gets the number of levels defined currently for this attribute
        /// </summary>
        [XmlIgnore]
        public int LevelCount 
        {
            // This count is not serialized. It is rebuilt from Levels on load.
            get { return lstLevels.Count; }
        }
        /// <summary>
        /// Checks to see if any of the attribute level values are not zero
        /// </summary>
        /// <remarks>
        /// If no levels are currently defined, this property returns false.
        /// </remarks>
        [XmlIgnore]
        public bool LevelValuesInitialized 
        {
            get 
            {
                // This stops at the first nonzero level. Zero levels, or all levels at 0.0, return
                // false.
                for (int i=0; i < LevelCount; i++)
                    if (this[i].Value != 0)
                        return true;
                // A NaN value counts as initialized, because NaN != 0 is true.
                return false;
            }
        }
        /// <summary>
        /// Internal list of attribute levels
        /// </summary>
        List<AttributeLevel> lstLevels = new List<AttributeLevel>();

        /// <summary>
        /// Default c'tor with no parameters
        /// </summary>
        /// <remarks>
        /// Used to serialize objects
        /// </remarks>
        public Attribute ()
        {
        }
        /// <summary>
        /// c'tor class with only parameters for readonly processing
        /// </summary>
        /// <param name="strLabel">User-defined label for the attribute</param>
        /// <param name="enumCoding">Attribute coding method</param>
        /// <param name="enumOrder">Rank order processing (for rank attributes only)</param>
        public Attribute (string strLabel, AttributeCodingMethod enumCoding, AttributeRankOrder enumOrder)
        {
            // Levels start empty with these constructors. Add them with AddLevel.
            Label = strLabel;
            CodingMethod = enumCoding;
            RankOrder = enumOrder;
        }
        /// <summary>
        /// c'tor class with only parameters for readonly processing
        /// </summary>
        /// <param name="strLabel">User-defined label for the attribute</param>
        /// <param name="enumCoding">Attribute coding method</param>
        /// <param name="enumOrder">Rank order processing (for rank attributes only)</param>
        /// <param name="colLevels">The list of attribute level objects to add to this attribute</param>
        public Attribute (string strLabel, AttributeCodingMethod enumCoding,
            AttributeRankOrder enumOrder, IEnumerable<AttributeLevel> colLevels)
        {
            // This is the same setup as the three-argument constructor, plus the initial levels.
            Label = strLabel;
            CodingMethod = enumCoding;
            RankOrder = enumOrder;
            lstLevels.Clear();
            // A null colLevels throws ArgumentNullException. Duplicate levels are kept as they
            // are.
            lstLevels.AddRange(colLevels);
        }
        /// <summary>
        /// Adds an attribute level to the end of the list
        /// </summary>
        /// <param name="lev">The attribute level to add</param>
        public void AddLevel (AttributeLevel lev)
        {
            // Duplicates and null are accepted. LevelValuesInitialized would throw on a null
            // level.
            lstLevels.Add(lev);
        }
        /// <summary>
        /// Removes an attribute level from the list
        /// </summary>
        /// <param name="iIndex">The attribute level index to remove</param>
        public void RemoveLevel (int iIndex)
        {
            // Later levels move down one index, so indexes held by callers may change.
            lstLevels.RemoveAt(iIndex);
        }
        /// <summary>
        /// Removes all attribute levels from the list
        /// </summary>
        public void RemoveAllLevels()
        {
            // This has the same effect as setting Levels to null.
            lstLevels.Clear();
        }
    }

    /// <summary>
    /// An attribute value is the name and value of an level within an attribute (such as Exhaust Flatulence at 100dB).
    /// </summary>
    public class AttributeLevel
    {
        /// <summary>
        /// User friendly name of the level
        /// </summary>
        public string Label { get; set; }
        /// <summary>
        /// The numeric value associated with this level
        /// </summary>
        public double Value { get; set; }
    }
}
