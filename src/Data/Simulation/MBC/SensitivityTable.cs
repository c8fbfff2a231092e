/*
 * Holds an ordered list of sensitivity table items, with index access, insertion and removal, plus
 * an array property used for XML serialization. Equality is by content: two tables are equal when
 * their item lists match under the Compare extension.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace BRASATEC.Data.Simulation.MBC
{
    public class SensitivityTable
    {
        private List<SensitivityTableItem> lstItems = new List<SensitivityTableItem>();

        public int ItemCount
        {
            get { return lstItems.Count; }
        }

        public SensitivityTableItem this[int idx]
        {
            // idx must lie in 0..ItemCount-1; otherwise the list throws
            // ArgumentOutOfRangeException.
            get { return lstItems[idx]; }
            set { lstItems[idx] = value; }
        }

        public IEnumerable<SensitivityTableItem> Items
        {
            // Returns the live list, so an enumeration sees later edits, and changing the table
            // while enumerating throws.
            get { return lstItems; }
        }

        [XmlElement("Item")]
        public SensitivityTableItem[] XmlItems
        {
            // Each read builds a new array. Writing replaces the whole content, and a null value
            // leaves the table empty.
            get { return lstItems.ToArray(); }
            set 
            {
                lstItems.Clear();
                if (value != null)
                {
                    lstItems.AddRange(value);
                }
            }
        }

        public void AddItem(SensitivityTableItem item)
        {
            lstItems.Add(item);
        }

        public void InsertItem(int idx, SensitivityTableItem item)
        {
            lstItems.Insert(idx, item);
        }

        public void RemoveItem(int idx)
        {
            lstItems.RemoveAt(idx);
        }

        public override bool Equals(object obj)
        {
            return (obj is SensitivityTable) && Equals(obj as SensitivityTable);
        }

        public bool Equals(SensitivityTable table)
        {
            if (!lstItems.Compare(table.lstItems))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
