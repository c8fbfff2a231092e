/*
 * Holds an ordered list of constraints with an Enabled flag and tracks whether either has changed.
 * XML serialization goes through the Constraints array property, and programmatic edits go through
 * the index-checked accessors. Every edit, and any real change to Enabled, calls SetDirty, which
 * raises DirtyChanged. ClearDirty resets the flag, for example after saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.Data.MBC {    
    public class ConstraintInfo:IConstraintInfo, ISupportDirtyEvents {
        bool bEnabled;

        List<Constraint> lstConstraints = new List<Constraint>();

        /// <summary>
        /// Each constraint is written as a repeated "Constraint" element. The getter returns a
        /// copy, so changing the array does not change the list. The setter replaces the whole
        /// list, treats null as empty and does not mark the object dirty.
        /// </summary>
        [XmlElement("Constraint")]
        public Constraint[] Constraints {
            get { return lstConstraints.ToArray(); }
            set {
                lstConstraints.Clear();
                if (value != null) {
                    lstConstraints.AddRange(value);
                }
            }
        }

        public ConstraintInfo() {
        }

        public bool Enabled {
            get { return bEnabled; }
            set {
                // Assigning the current value again neither marks dirty nor raises the event.
                if (bEnabled != value) {
                    bEnabled = value;
                    SetDirty();
                }
            }
        }

        public int ConstraintCount {
            get { return lstConstraints.Count; }
        }

        public Constraint GetConstraint(int idx) {
            if (idx < 0 || idx >= lstConstraints.Count) {
                throw new ArgumentException();
            }

            return lstConstraints[idx];
        }

        public bool SetConstraint(int idx, Constraint con) {
            if (idx < 0 || idx >= lstConstraints.Count) {
                throw new ArgumentException();
            }

            lstConstraints[idx] = con;
            SetDirty();
            // After SetDirty this is always true. The same holds for AddConstraint and
            // RemoveConstraint.
            return bIsDirty;
        }

        public bool AddConstraint(Constraint con) {
            lstConstraints.Add(con);
            SetDirty();
            return bIsDirty;
        }

        public bool RemoveConstraint(int idx) {
            if (idx < 0 || idx >= lstConstraints.Count) {
                throw new ArgumentException();
            }

            lstConstraints.RemoveAt(idx);
            SetDirty();
            return bIsDirty;
        }

        #region ISupportDirtyEvents Members

        public event DirtyEventHandler DirtyChanged;

        bool bIsDirty;

        [XmlIgnore]
        public bool IsDirty {
            get { return bIsDirty; }
        }

        /// <summary>
        /// The OR can only set the flag, never clear it. The event fires on every call, even if the
        /// object was already dirty.
        /// </summary>
        public void SetDirty() {
            bool bValue = true;
            bIsDirty |= bValue;
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        public void ClearDirty() {
            bIsDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }
        #endregion
    }
}
