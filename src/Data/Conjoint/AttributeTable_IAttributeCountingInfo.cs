/*
 * Counts the model parameters that the attributes' coding methods produce, either for one
 * attribute or for the whole design. The design total adds pairwise interaction products and an
 * optional "none" term. The list of available coding methods is also exposed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Data.Conjoint
{
    public partial class AttributeTable
    {
        IEnumerable<AttributeCodingMethod> IAttributeInfo.AvailableCodingMethods
        {
            get { return this.lstAvailableCodings; }
            set
            {
                // The new list is materialized before Clear, so passing this same list back in is
                // not emptied before it is copied. A null value clears the list and keeps the
                // emptied instance.
                var lstNew = value != null ? value.ToList() : null;
                this.lstAvailableCodings.Clear();
                if (value != null)
                    this.lstAvailableCodings = lstNew;
            }
        }

        int IAttributeInfo.GetCodedParameterCount(int iAtt, VariableCodingMethod varcoding, bool bExpanded)
        {
            switch (this.Attributes[iAtt].CodingMethod)
            {
                case AttributeCodingMethod.PartWorth:
                case AttributeCodingMethod.Piecewise:
                    // PartWorth and Piecewise give one parameter per level, minus one reference
                    // level. That level is kept when expanded or when DummyFull coding is used.
                    // For example, 4 levels not expanded give 3, and 4 levels expanded give 4.
                    return this.Attributes[iAtt].LevelCount - (bExpanded || varcoding == VariableCodingMethod.DummyFull ? 0 : 1);

                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.LogLinear:
                    return 1;

                case AttributeCodingMethod.Excluded:
                    return 0;

                default:
                    throw new Exception("An invalid attribute coding was specified");
            }
        }

        int IAttributeInfo.GetCodedParameterCount(VariableCodingMethod varcoding, bool bExpanded, bool bIncludeNone)
        {
            // The same reference-level rule as the single-attribute overload, applied once to
            // every attribute and interaction side.
            int iRefCount = (varcoding == VariableCodingMethod.DummyFull || bExpanded ? 0 : 1);
            int iCount = 0;

            foreach (Attribute att in this.lstAttributes)
            {
                switch (att.CodingMethod)
                {
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.Piecewise:
                        iCount += att.LevelCount - iRefCount;
                        break;

                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.UserSpecified:
                    case AttributeCodingMethod.LogLinear:
                        iCount++;
                        break;

                    case AttributeCodingMethod.Excluded:
                        break;
                }
            }

            // Each interaction adds the product of its two sides' term counts. An Excluded first
            // side leaves 0, so the product is 0. An Excluded second side skips the pair through
            // continue. A bad attribute index throws from the list indexer.
            foreach (AttributeInteraction inter in this.lstInteractions)
            {
                int iA1Terms = 0, iA2Terms = 0;

                switch (this.lstAttributes[inter.Attribute1].CodingMethod)
                {
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.Piecewise:
                        iA1Terms = this.lstAttributes[inter.Attribute1].LevelCount - iRefCount;
                        break;

                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.UserSpecified:
                    case AttributeCodingMethod.LogLinear:
                        iA1Terms = 1;
                        break;

                    case AttributeCodingMethod.Excluded:
                        break;
                }

                switch (this.lstAttributes[inter.Attribute2].CodingMethod)
                {
                    case AttributeCodingMethod.PartWorth:
                    case AttributeCodingMethod.Piecewise:
                        iA2Terms = this.lstAttributes[inter.Attribute2].LevelCount - iRefCount;
                        break;

                    case AttributeCodingMethod.Linear:
                    case AttributeCodingMethod.UserSpecified:
                    case AttributeCodingMethod.LogLinear:
                        iA2Terms = 1;
                        break;

                    case AttributeCodingMethod.Excluded:
                        continue;
                }

                // Worked example: A is PartWorth with 3 levels, B is Linear, and there is an
                // interaction A×B. Without expansion the interaction adds (3-1)*1 = 2.
                iCount += iA1Terms * iA2Terms;
            }

            // Continuing that example with bIncludeNone: 2 for A, 1 for B, 2 for A×B and 1 for
            // none gives 6.
            if (bIncludeNone)
                iCount++;

            return iCount;
        }
    }
}
