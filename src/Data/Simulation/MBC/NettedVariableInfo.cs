/*
 * Keeps the list of netted variables, looked up by label, and reports changes through dirty and
 * label-changed events. Edits go through AddVariable, RemoveVariable and SetVariable, and each of
 * them marks the object dirty. GetVariable hands out a clone, so callers must pass their changes
 * back through SetVariable to store them. XmlVariables exposes the list for XML serialization, and
 * replacing it through that property does not mark the object dirty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml.Serialization;

using BRASATEC.Application;

namespace BRASATEC.Data.Simulation.MBC
{
    public class NettedVariableInfo : INettedVariableInfo, ISupportDirtyEvents 
    {
        private List<NettedVariable> lstVariables = new List<NettedVariable>();
        
        [XmlElement("NettedVariable")]
        public NettedVariable[] XmlVariables
        {
            get { return lstVariables.ToArray(); }
            set
            {
                lstVariables.Clear();
                if (value != null)
                {
                    lstVariables.AddRange(value);
                }
            }
        }

        private event LabelChangedHandler eventLabelChanged;
        /// <summary>
        /// The add accessor ignores a handler that is already subscribed, so subscribing the same
        /// delegate twice still fires it only once per rename.
        /// </summary>
        public event LabelChangedHandler LabelChanged
        {
            add
            {
                if (eventLabelChanged == null ||
                    !eventLabelChanged.GetInvocationList().Contains(value))
                {
                    eventLabelChanged += value;
                }
            }
            remove
            {
                eventLabelChanged -= value;
            }
        }

        public IEnumerable<string> VariableLabels
        {
            get { return lstVariables.Select(s => s.Label); }
        }

        public void AddVariable(NettedVariable variable)
        {
            lstVariables.Add(variable);
            SetDirty();
        }

        public void RemoveVariable(string label)
        {
            // Removes every variable with that label. The object is marked dirty even when nothing
            // matched.
            lstVariables.RemoveAll(s => s.Label == label);
            SetDirty();
        }

        public NettedVariable GetVariable(String label)
        {
            var q = lstVariables.Where(s => s.Label == label);
            if (q.Count() == 0)
                return null;

            // Returns a copy. When several variables share the label, only the first one is
            // returned.
            return q.First().Clone();
        }

        public void SetVariable(string label, NettedVariable variable)
        {
            // Finds the index of the first variable with this label. First throws
            // InvalidOperationException if the label is absent.
            int i = lstVariables.Select((s, idx) => new { Label = s.Label, Index = idx })
                                .Where(s => s.Label == label)
                                .Select(s => s.Index).First();
            lstVariables[i] = variable;
            SetDirty();
            // A rename is reported only when the label differs. For example, replacing "A" with a
            // variable labelled "B" raises LabelChanged("A", "B").
            if (String.Compare(label, variable.Label) != 0 && eventLabelChanged != null)
                eventLabelChanged(label, variable.Label);
        }

        #region ISupportDirtyEvents Members

        public event DirtyEventHandler DirtyChanged;

        private bool bIsDirty = false;
        [XmlIgnore]
        public bool IsDirty
        {
            get { return bIsDirty; }
        }

        public void SetDirty()
        {
            bIsDirty |= true;
            // Subscribers are notified on every call, even when the object was already dirty.
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        public void ClearDirty()
        {
            bIsDirty = false;
            if (DirtyChanged != null)
                DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion
    }


}
