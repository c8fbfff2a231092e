/*
 * Keeps the attribute list and the attribute-pair interaction list that every other part of the
 * table reads and edits. The array properties let serialization replace each list as a whole, and
 * setting the interactions re-sorts them into CompareTo order. The two level-check properties
 * enforce an all-or-none rule across attributes and throw when the rule is broken.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using BRASATEC.Application;

namespace BRASATEC.Data.Conjoint
{
    public partial class AttributeTable : IAttributeInfo
    {
        /// <summary>
        /// Each get builds a new array from the list. Replacing an element of the returned array
        /// does not change the table; use the indexer for that.
        /// </summary>
        public Attribute[] Attributes
        {
            get { return this.lstAttributes.ToArray(); }
            set { this.lstAttributes = new List<Attribute>(value); }
        }

        /// <summary>
        /// The setter re-sorts after loading, so a deserialized list ends up in the same order that
        /// AddInteraction and SetInteraction keep.
        /// </summary>
        public AttributeInteraction[] Interactions
        {
            get { return this.lstInteractions.ToArray(); }
            set 
            { 
                this.lstInteractions = new List<AttributeInteraction>(value); 
                SortInteractions();
            }
        }

        /// <summary>
        /// There is no bounds check of its own, so a bad index throws from the underlying list.
        /// </summary>
        [XmlIgnore]
        public Attribute this[int iIdx]
        {
            set { this.lstAttributes[iIdx] = value; }
            get { return this.lstAttributes[iIdx]; }
        }

        [XmlIgnore]
        public bool AttributeLevelValuesInitialized
        {
            get
            {
                // Counts the attributes that report initialized level values. With 3 attributes, 2
                // initialized throws, 3 returns true and 0 returns false. An empty table also
                // returns false.
                int iCount = 0;
                for (int i = 0; i < this.lstAttributes.Count; i++)
                {
                    if (this[i].LevelValuesInitialized)
                        iCount++;
                }

                if (iCount > 0 && iCount != this.lstAttributes.Count)
                    throw new Exception("Some attributes have initialized level values while others do not.  This is usually caused by an invalid ATT file.");

                return iCount > 0;
            }
        }

        [XmlIgnore]
        public bool AttributeLabelsInitialized
        {
            get
            {
                int iCount = 0;
                for (int i = 0; i < this.lstAttributes.Count; i++)
                {
                    // Only null or empty labels count as unset, so a whitespace-only label counts
                    // as initialized.
                    if (this[i].Label != null && this[i].Label.Length > 0)
                        iCount++;
                }

                if (iCount > 0 && iCount != this.lstAttributes.Count)
                    throw new Exception("Some attributes have initialized labels while others do not.  This is usually caused by an invalid ATT file.");

                return iCount > 0;
            }
        }

        #region [ Private Attributes ]
        private List<Attribute> lstAttributes = new List<Attribute>();
        private List<AttributeInteraction> lstInteractions = new List<AttributeInteraction>();
        /// <summary>
        /// Starts as every value that EnumerationExtensions.GetValues returns for
        /// AttributeCodingMethod, until the interface setter replaces it.
        /// </summary>
        private List<AttributeCodingMethod> lstAvailableCodings = new List<AttributeCodingMethod>(EnumerationExtensions.GetValues<AttributeCodingMethod>());
        #endregion
    }
}
