/*
 * Builds tables and edits per-attribute settings through IAttributeInfo. Each setter follows the
 * same pattern: validate the index, change the attribute only when the value differs, call
 * SetDirty, then raise that property's change event. Every mutator returns the table-wide dirty
 * flag, not whether this call changed anything. Event accessors refuse to register a handler that
 * is already subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BRASATEC.Application;

namespace BRASATEC.Data.Conjoint
{
    public partial class AttributeTable
    {
        /// <summary>
        /// levelcounts sets the number of attributes. codings, rankorders and each aadLevelValues
        /// row must have at least that many entries. Without aadLevelValues, the levels are valued
        /// 1..L. For example, {2,3} gives "Attribute 1" with values 1,2 and "Attribute 2" with
        /// values 1,2,3. The result has no interactions and is not dirty.
        /// </summary>
        public static AttributeTable Create(IEnumerable<int> levelcounts, IEnumerable<AttributeCodingMethod> codings, IEnumerable<AttributeRankOrder> rankorders = null, double[][] aadLevelValues = null)
        {
            AttributeTable tbl = new AttributeTable();

            int iAttCount = levelcounts.Count();
            int[] anLevelCounts = levelcounts.ToArray();
            AttributeCodingMethod[] acm = codings.ToArray();
            AttributeRankOrder[] aro = null;
            
            if (rankorders != null)
                aro = rankorders.ToArray();
            else
                aro = Enumerable.Repeat(AttributeRankOrder.None, iAttCount).ToArray();

            for (int i = 0; i < iAttCount; i++)
            {
                Attribute att = new Attribute("Attribute " + (i + 1), acm[i], aro[i]);
                for (int iLev = 0; iLev < anLevelCounts[i]; iLev++)
                {
                    double dValue = (iLev + 1);
                    if (aadLevelValues != null)
                        dValue = aadLevelValues[i][iLev];

                    att.AddLevel(new AttributeLevel() { Label = "Level " + (iLev + 1), Value = dValue });
                }

                tbl.lstAttributes.Add(att);
            }

            return tbl;
        }

        int IAttributeInfo.AttributeCount
        {
            get { return this.lstAttributes.Count; }
        }

        string IAttributeInfo.GetAttributeLabel(int iAtt)
        {
            // Out-of-range indices throw ArgumentException rather than the list's own exception.
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            return this.lstAttributes[iAtt].Label;
        }

        bool IAttributeInfo.SetAttributeLabel(int iAtt, string strLabel)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            // The trimmed text is compared, so "Price " against the stored "Price" is not a
            // change. A null label throws from Trim.
            if (strLabel.Trim() != this.lstAttributes[iAtt].Label)
            {
                this.lstAttributes[iAtt].Label = strLabel.Trim();
                (this as ISupportDirtyEvents).SetDirty();

                if (this.eventAttLabelChanged != null)
                    this.eventAttLabelChanged(iAtt);
            }

            // This can be true even when nothing changed in this call, if an earlier edit left the
            // table dirty.
            return this.bIsDirty;
        }

        AttributeCodingMethod IAttributeInfo.GetAttributeCodingMethod(int iAtt)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            return this.lstAttributes[iAtt].CodingMethod;
        }

        bool IAttributeInfo.SetAttributeCodingMethod(int iAtt, AttributeCodingMethod coding)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            // SetDirty runs before the event, so handlers already see IsDirty as true.
            if (coding != this.lstAttributes[iAtt].CodingMethod)
            {
                this.lstAttributes[iAtt].CodingMethod = coding;
                (this as ISupportDirtyEvents).SetDirty();

                if (this.eventAttCodingChanged != null)
                    this.eventAttCodingChanged(iAtt);
            }

            return this.bIsDirty;
        }

        AttributeRankOrder IAttributeInfo.GetAttributeRankOrder(int iAtt)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            return this.lstAttributes[iAtt].RankOrder;
        }

        bool IAttributeInfo.SetAttributeRankOrder(int iAtt, AttributeRankOrder order)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            if (order != this.lstAttributes[iAtt].RankOrder)
            {
                this.lstAttributes[iAtt].RankOrder = order;
                (this as ISupportDirtyEvents).SetDirty();

                if (this.eventAttRankChanged != null)
                    this.eventAttRankChanged(iAtt);
            }

            return this.bIsDirty;
        }

        /// <summary>
        /// Appends without a null or duplicate check and raises no attribute event. Because
        /// SetDirty sets the flag, this always returns true.
        /// </summary>
        bool IAttributeInfo.AddAttribute(Attribute att)
        {
            this.lstAttributes.Add(att);
            (this as ISupportDirtyEvents).SetDirty();

            return this.bIsDirty;
        }

        bool IAttributeInfo.AddAttribute(string strLabel, AttributeCodingMethod coding, AttributeRankOrder order)
        {
            // Routes through the Attribute overload, so both forms mark the table dirty in the
            // same way.
            return (this as IAttributeInfo).AddAttribute(new Attribute(strLabel, coding, order));
        }

        bool IAttributeInfo.RemoveAttribute(int iAtt)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            // Interactions keep their stored indices. Pairs pointing past iAtt now name the next
            // attribute along, and ones beyond the end are reported by QueryErrors.
            this.lstAttributes.RemoveAt(iAtt);
            (this as ISupportDirtyEvents).SetDirty();

            return this.bIsDirty;
        }

        /// <summary>
        /// PartWorth summaries include the level count. Linear, UserSpecified and Excluded
        /// summaries show only the coding description. Piecewise and LogLinear fall to the default
        /// case and throw.
        /// </summary>
        string IAttributeInfo.GetAttributeSummary(int iAtt)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            string strLabel = this.lstAttributes[iAtt].Label;

            switch (this.lstAttributes[iAtt].CodingMethod)
            {
                case AttributeCodingMethod.PartWorth:
                    return string.Format("{0} [{1}, {2} levels]", strLabel, (this as IAttributeInfo).GetAttributeCodingMethod(iAtt).ToDescription(), (this as IAttributeInfo).GetAttributeLevelCount(iAtt));

                case AttributeCodingMethod.Linear:
                case AttributeCodingMethod.UserSpecified:
                case AttributeCodingMethod.Excluded:
                    return string.Format("{0} [{1}]", strLabel, (this as IAttributeInfo).GetAttributeCodingMethod(iAtt).ToDescription());

                default:
                    throw new Exception("The attribute coding method is invalid.");
            }
        }

        #region [ Event handling that supports multicast and dynamic addition/removal ]

        private AttributeEventHandler eventAttLabelChanged;
        event AttributeEventHandler IAttributeInfo.AttributeLabelChanged
        {
            add
            {
                // Delegate equality compares target and method, so subscribing the same handler
                // twice still yields a single call. Removal uses the plain delegate subtraction.
                if (this.eventAttLabelChanged == null || !this.eventAttLabelChanged.GetInvocationList().Contains(value))
                    this.eventAttLabelChanged += value;
            }
            remove { this.eventAttLabelChanged -= value; }
        }

        private AttributeEventHandler eventAttCodingChanged;
        event AttributeEventHandler IAttributeInfo.AttributeCodingMethodChanged
        {
            add
            {
                if (this.eventAttCodingChanged == null || !this.eventAttCodingChanged.GetInvocationList().Contains(value))
                    this.eventAttCodingChanged += value;
            }
            remove { this.eventAttCodingChanged -= value; }
        }

        private AttributeEventHandler eventAttRankChanged;
        event AttributeEventHandler IAttributeInfo.AttributeRankOrderChanged
        {
            add
            {
                if (this.eventAttRankChanged == null || !this.eventAttRankChanged.GetInvocationList().Contains(value))
                    this.eventAttRankChanged += value;
            }
            remove { this.eventAttRankChanged -= value; }
        }

        #endregion
    }
}
