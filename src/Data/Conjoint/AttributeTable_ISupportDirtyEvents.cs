/*
 * Tracks the unsaved-change flag that every mutator in the table sets through SetDirty. SetDirty
 * and ClearDirty both raise DirtyChanged on every call, even when the flag already held that
 * value. Handlers are deduplicated like the other events.
 */
using System;
using System.Linq;

using BRASATEC.Application;

namespace BRASATEC.Data.Conjoint
{
    public partial class AttributeTable : ISupportDirtyEvents
    {
        #region [ ISupportDirtyEvents Implementation ]

        private DirtyEventHandler eventDirtyChanged;
        event DirtyEventHandler ISupportDirtyEvents.DirtyChanged
        {
            add
            {
                if (this.eventDirtyChanged == null || !this.eventDirtyChanged.GetInvocationList().Contains(value))
                    this.eventDirtyChanged += value;
            }
            remove { this.eventDirtyChanged -= value; }
        }

        bool ISupportDirtyEvents.IsDirty
        {
            get { return this.bIsDirty; }
        }

        void ISupportDirtyEvents.SetDirty()
        {
            // Every edit routes here, so a burst of edits raises one Dirty event per edit.
            this.bIsDirty = true;

            if (this.eventDirtyChanged != null)
                this.eventDirtyChanged(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        void ISupportDirtyEvents.ClearDirty()
        {
            // Nothing in the table calls this itself. Callers clear the flag, for example after
            // saving.
            this.bIsDirty = false;

            if (this.eventDirtyChanged != null)
                this.eventDirtyChanged(this, this.bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion

        #region [ Private Attributes ]
        private bool bIsDirty = false;
        #endregion
    }
}
