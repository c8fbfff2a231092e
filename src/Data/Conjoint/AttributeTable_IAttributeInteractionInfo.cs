/*
 * Manages the list of attribute pairs that interact, looked up by value through the == operator on
 * AttributeInteraction. Adding skips duplicates, and both adding and setting re-sort the list into
 * CompareTo order, so positions can shift. Term counts here use full level counts and are separate
 * from the reference-coded counts in GetCodedParameterCount.
 */
using System;
using System.Linq;

using BRASATEC.Application;

namespace BRASATEC.Data.Conjoint
{
    public partial class AttributeTable
    {
        int IAttributeInfo.InteractionCount
        {
            get { return this.lstInteractions.Count; }
        }

        /// <summary>
        /// Reads through the Interactions property, which copies the list into a new array on each
        /// access.
        /// </summary>
        void IAttributeInfo.GetInteraction(int iIdx, ref int iAtt1, ref int iAtt2)
        {
            if (iIdx < 0 || iIdx >= this.lstInteractions.Count)
                throw new ArgumentException();

            iAtt1 = this.Interactions[iIdx].Attribute1;
            iAtt2 = this.Interactions[iIdx].Attribute2;
        }

        bool IAttributeInfo.SetInteraction(int iIdx, int iAtt1, int iAtt2)
        {
            if (iIdx < 0 || iIdx >= this.lstInteractions.Count) 
                throw new ArgumentException();

            if (iAtt1 != this.Interactions[iIdx].Attribute1 || iAtt2 != this.Interactions[iIdx].Attribute2)
            {
                this.Interactions[iIdx].Attribute1 = iAtt1;
                this.Interactions[iIdx].Attribute2 = iAtt2;
                (this as ISupportDirtyEvents).SetDirty();
            }

            // Sorting runs after the edit, so the pair may no longer sit at iIdx; look it up again
            // with GetInteractionIdx.
            SortInteractions();
            return bIsDirty;
        }

        /// <summary>
        /// A pair equal to an existing one by == is not added, and the call returns the current
        /// dirty flag unchanged.
        /// </summary>
        bool IAttributeInfo.AddInteraction(int iAtt1, int iAtt2)
        {
            AttributeInteraction inter = new AttributeInteraction(iAtt1, iAtt2);
            foreach (AttributeInteraction inter2 in this.lstInteractions)
            {
                if (inter == inter2)
                    return this.bIsDirty;
            }

            this.lstInteractions.Add(inter);
            // Because of the sort, a new pair is not necessarily last in the list.
            SortInteractions();
            (this as ISupportDirtyEvents).SetDirty();
            return this.bIsDirty;
        }

        bool IAttributeInfo.RemoveInteraction(int iIdx)
        {
            if (iIdx < 0 || iIdx >= this.lstInteractions.Count)
                throw new ArgumentException();

            // Removing an element keeps the remaining pairs in order, so no re-sort is needed.
            this.lstInteractions.RemoveAt(iIdx);
            (this as ISupportDirtyEvents).SetDirty();

            return this.bIsDirty;
        }

        bool IAttributeInfo.DoesInteractionExist(int iAtt1, int iAtt2)
        {
            AttributeInteraction inter = new AttributeInteraction(iAtt1, iAtt2);
            foreach (AttributeInteraction inter2 in this.lstInteractions)
            {
                if (inter == inter2)
                    return true;
            }

            return false;
        }

        int IAttributeInfo.GetInteractionIdx(int iAtt1, int iAtt2)
        {
            AttributeInteraction inter = new AttributeInteraction(iAtt1, iAtt2);
            for (int i = 0; i < this.lstInteractions.Count; i++)
            {
                if (inter == this.lstInteractions[i])
                    return i;
            }

            // -1 means no stored pair equals (iAtt1, iAtt2).
            return -1;
        }

        int IAttributeInfo.GetInteractionTermCount(int iIdx)
        {
            if (iIdx < 0 || iIdx >= this.lstInteractions.Count)
                throw new ArgumentException();

            return (this as IAttributeInfo).GetInteractionTermCount(this.lstInteractions[iIdx].Attribute1, this.lstInteractions[iIdx].Attribute2);
        }

        /// <summary>
        /// No reference level is dropped here: PartWorth counts all its levels. Piecewise,
        /// LogLinear and Excluded count 0, which makes the product 0. For example, PartWorth 3 ×
        /// PartWorth 4 gives 12, and Piecewise × Linear gives 0. Indices are not checked.
        /// </summary>
        int IAttributeInfo.GetInteractionTermCount(int iAtt1, int iAtt2)
        {
            int iAtt1Count = 0, iAtt2Count = 0;

            switch (this.lstAttributes[iAtt1].CodingMethod)
            {
                case AttributeCodingMethod.PartWorth:
                    iAtt1Count = this.lstAttributes[iAtt1].LevelCount;
                    break;

                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                    iAtt1Count = 1;
                    break;
            }

            switch (this.lstAttributes[iAtt2].CodingMethod)
            {
                case AttributeCodingMethod.PartWorth:
                    iAtt2Count = this.lstAttributes[iAtt2].LevelCount;
                    break;

                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                    iAtt2Count = 1;
                    break;
            }

            return iAtt1Count * iAtt2Count;
        }

        int IAttributeInfo.GetTotalInteractionTerms()
        {
            int iTermCount = 0;
            for(int i = 0; i < this.lstInteractions.Count; i ++)
                iTermCount += (this as IAttributeInfo).GetInteractionTermCount(i);

            return iTermCount;
        }
   }
}
