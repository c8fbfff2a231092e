/*
 * Holds three counts-analysis settings, two doubles and one integer, each stored in a setting
 * object that also exposes its defaults. Assigning a property a value different from the stored
 * one updates it and calls SetDirty, which marks the object dirty and raises DirtyChanged.
 * ClearDirty resets the flag and raises the event again. The Defaults and IsDirty members carry
 * XmlIgnore, so XML serialization writes only the three values.
 */
using BRASATEC.Application;
using System.Xml.Serialization;

namespace BRASATEC.MBC.Counts
{
    public class CountsSettings : ICountsSettings, ISupportDirtyEvents
    {
        #region Constructor

        public CountsSettings()
        { }

        #endregion

        #region ICountsSettings

        public double RelationshipPThreshold
        {
            get { return dRelationshipPThreshold; }
            set
            {
                // Compares against the stored value, so assigning the same number neither calls
                // SetDirty nor raises DirtyChanged.
                if (value != dRelationshipPThreshold.Value)
                {
                    dRelationshipPThreshold.Value = value;
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Excluded from XML serialization; only the value itself is written, and these defaults
        /// come from the backing setting object.
        /// </summary>
        [XmlIgnore]
        public SettingDefaults<double> RelationshipPThresholdDefaults
        {
            get { return dRelationshipPThreshold.Defaults; }
        }
        private DoubleSetting dRelationshipPThreshold = new DoubleSetting(0.20, 0.0, 1.0);

        public double NonLinearityPThreshold
        {
            get { return dNonLinearityPThreshold; }
            set
            {
                if (value != dNonLinearityPThreshold.Value)
                {
                    dNonLinearityPThreshold.Value = value;
                    SetDirty();
                }
            }
        }

        [XmlIgnore]
        public SettingDefaults<double> NonLinearityPThresholdDefaults
        {
            get { return dNonLinearityPThreshold.Defaults; }
        }
        private DoubleSetting dNonLinearityPThreshold = new DoubleSetting(0.10, 0.0, 1.0);

        public int TopCombinationsToDisplay
        {
            get { return iTopCombinationsToDisplay; }
            set
            {
                if (value != iTopCombinationsToDisplay.Value)
                {
                    iTopCombinationsToDisplay.Value = value;
                    SetDirty();
                }
            }
        }

        [XmlIgnore]
        public SettingDefaults<int> TopCombinationsToDisplayDefaults
        {
            get { return iTopCombinationsToDisplay.Defaults; }
        }
        private IntegerSetting iTopCombinationsToDisplay = new IntegerSetting(10, 1, 1000);

        #endregion
        #region ISupportDirtyEvents

        /// <summary>
        /// Set only by SetDirty and reset only by ClearDirty; the property setters reach it through
        /// SetDirty.
        /// </summary>
        private bool bIsDirty;

        public event DirtyEventHandler DirtyChanged;

        [XmlIgnore]
        public bool IsDirty
        {
            get { return bIsDirty; }
        }

        public void SetDirty()
        {
            bool bWasDirty = true;

            // The flag is ORed with true, so every call leaves the object dirty and raises
            // DirtyChanged with Dirty, even when it was already dirty.
            bIsDirty |= bWasDirty;

            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        public void ClearDirty()
        {
            // Clearing always raises DirtyChanged with NotDirty, whether or not the object was
            // dirty before.
            bIsDirty = false;

            if (DirtyChanged != null)
            {
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
            }
        }

        #endregion
    }
}
