/*
 * Immutable event arguments whose flag is set only in the constructor; Dirty and NotDirty are
 * shared instances for the two states, so a sender can reuse one instead of creating a new one.
 */
using System;

namespace BRASATEC.Application
{
    /// <summary>
    /// Carries the new dirty state.
    /// </summary>
    public class DirtyEventArgs : EventArgs
    {
        public static readonly DirtyEventArgs Dirty = new DirtyEventArgs(true);
        public static readonly DirtyEventArgs NotDirty = new DirtyEventArgs(false);

        private readonly bool bIsDirty;

        public DirtyEventArgs(bool bIsDirty)
        {
            this.bIsDirty = bIsDirty;
        }

        public bool IsDirty
        {
            get { return bIsDirty; }
        }
    }
}
