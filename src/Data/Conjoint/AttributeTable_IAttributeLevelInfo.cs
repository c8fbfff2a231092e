/*
 * Reads and edits the labels and values of one attribute's levels. Values can be centered on the
 * mean of that attribute's level values. Setters follow the attribute setters' pattern: check both
 * indices, change only on a difference, mark dirty, then raise the level event.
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
        /// No explicit check, so bad indices throw from the list indexer.
        /// </summary>
        int IAttributeInfo.GetAttributeLevelCount(int iAtt)
        {
            return this.lstAttributes[iAtt].LevelCount;
        }

        IEnumerable<string> IAttributeInfo.GetAttributeLevelLabels(int iAtt)
        {
            return this.lstAttributes[iAtt].Levels.Select(l => l.Label);
        }

        IEnumerable<double> IAttributeInfo.GetAttributeLevelValues(int iAtt, bool bCenter)
        {
            if (bCenter)
            {
                // Centering subtracts the mean of the level values. Values 1,2,3 have a mean of 2
                // and become -1,0,1. With no levels, Average throws InvalidOperationException. The
                // mean is fixed at call time, while the subtraction runs lazily when the result is
                // enumerated.
                double dAvg = this.lstAttributes[iAtt].Levels.Select(l => l.Value).Average();
                return this.lstAttributes[iAtt].Levels.Select(l => l.Value - dAvg);
            }
            else
            {
                return this.lstAttributes[iAtt].Levels.Select(l => l.Value);
            }
        }

        string IAttributeInfo.GetAttributeLevelLabel(int iAtt, int iLev)
        {
            return this.lstAttributes[iAtt][iLev].Label;
        }

        bool IAttributeInfo.SetAttributeLevelLabel(int iAtt, int iLev, string strLabel)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            if (iLev < 0 || iLev >= this.lstAttributes[iAtt].LevelCount)
                throw new ArgumentException();

            if (strLabel.Trim() != this.lstAttributes[iAtt][iLev].Label)
            {
                this.lstAttributes[iAtt][iLev].Label = strLabel.Trim();
                (this as ISupportDirtyEvents).SetDirty();

                if (this.eventLevLabelChanged != null)
                    this.eventLevLabelChanged(iAtt, iLev);
            }

            return this.bIsDirty;
        }

        double IAttributeInfo.GetAttributeLevelValue(int iAtt, int iLev, bool bCenter)
        {
            if (bCenter)
            {
                // The mean is recomputed on every call, so reading all L levels centered one at a
                // time averages L times.
                double dAvg = this.lstAttributes[iAtt].Levels.Select(l => l.Value).Average();
                return this.lstAttributes[iAtt][iLev].Value - dAvg;
            }
            else
            {
                return this.lstAttributes[iAtt][iLev].Value;
            }
        }

        bool IAttributeInfo.SetAttributeLevelValue(int iAtt, int iLev, double dValue)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            if (iLev < 0 || iLev >= this.lstAttributes[iAtt].LevelCount)
                throw new ArgumentException();

            // This is an exact double comparison, so any bit-level difference counts as a change
            // and raises AttributeLevelValueChanged.
            if (dValue != this.lstAttributes[iAtt][iLev].Value)
            {
                this.lstAttributes[iAtt][iLev].Value = dValue;
                (this as ISupportDirtyEvents).SetDirty();

                if (this.eventLevValueChanged != null)
                    this.eventLevValueChanged(iAtt, iLev);
            }

            return this.bIsDirty;
        }

        bool IAttributeInfo.AddAttributeLevel(int iAtt, string strLabel, double dValue)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            // Appends the level at the end without raising a level event.
            this.lstAttributes[iAtt].AddLevel(new AttributeLevel() { Label = strLabel, Value = dValue });
            (this as ISupportDirtyEvents).SetDirty();

            return this.bIsDirty;
        }

        bool IAttributeInfo.RemoveAttributeLevel(int iAtt, int iLev)
        {
            if (iAtt < 0 || iAtt >= this.lstAttributes.Count)
                throw new ArgumentException();

            if (iLev < 0 || iLev >= this.lstAttributes[iAtt].LevelCount)
                throw new ArgumentException();

            // Later levels move down by one index.
            this.lstAttributes[iAtt].RemoveLevel(iLev);
            (this as ISupportDirtyEvents).SetDirty();

            return this.bIsDirty;
        }

        #region [ Event handling that supports multicast and dynamic addition/removal ]

        private AttributeLevelEventHandler eventLevLabelChanged;
        event AttributeLevelEventHandler IAttributeInfo.AttributeLevelLabelChanged
        {
            add
            {
                // The same duplicate-handler guard as the attribute events.
                if (this.eventLevLabelChanged == null || !this.eventLevLabelChanged.GetInvocationList().Contains(value))
                    this.eventLevLabelChanged += value;
            }
            remove { this.eventLevLabelChanged -= value; }
        }

        private AttributeLevelEventHandler eventLevValueChanged;
        event AttributeLevelEventHandler IAttributeInfo.AttributeLevelValueChanged
        {
            add
            {
                if (this.eventLevValueChanged == null || !this.eventLevValueChanged.GetInvocationList().Contains(value))
                    this.eventLevValueChanged += value;
            }
            remove { this.eventLevValueChanged -= value; }
        }

        #endregion
    }
}
