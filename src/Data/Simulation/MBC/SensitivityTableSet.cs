/*
 * Holds a collection of sensitivity tables plus the row and column label modes that apply to all
 * of them. Tables are edited by index, and RemoveEmptyTables drops those that have no items. Clone
 * makes a deep copy by writing the set to an XML string and reading it back. Equality compares the
 * two label modes first and then the table lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using BRASATEC.Data;


namespace BRASATEC.Data.Simulation.MBC
{
    public class SensitivityTableSet
    {
        public enum RowLabels { Values, Labels }
        public enum ColumnLabels { DependentVariable, IndependentVariable, Both }


        private List<SensitivityTable> lstTables = new List<SensitivityTable>();

        public int TableCount { get { return lstTables.Count; } }

        public SensitivityTable this[int idx]
        {
            get { return lstTables[idx]; }
            set { lstTables[idx] = value; }
        }

        public IEnumerable<SensitivityTable> Tables
        {
            get { return lstTables; }
        }

        [XmlElement("Table")]
        public SensitivityTable[] XmlTables
        {
            get { return lstTables.ToArray(); }
            set 
            {
                lstTables.Clear();
                if (value != null)
                {
                    lstTables.AddRange(value);
                }
            }
        }

        public RowLabels RowLabel { get; set; }
        public ColumnLabels ColumnLabel { get; set; }

        /// <summary>
        /// A new set defaults to value row labels, with columns labelled by both the dependent and
        /// the independent variables.
        /// </summary>
        public SensitivityTableSet()
        {
            RowLabel = RowLabels.Values;
            ColumnLabel = ColumnLabels.Both;
        }

        public void AddTable(SensitivityTable table)
        {
            lstTables.Add(table);
        }

        public void InsertTable(int idx, SensitivityTable table)
        {
            lstTables.Insert(idx, table);
        }

        public void RemoveAt(int idx)
        {
            lstTables.RemoveAt(idx);
        }

        public void RemoveEmptyTables()
        {
            // Deletes every table whose ItemCount is zero and keeps the rest in their order.
            lstTables.RemoveAll(t => t.ItemCount == 0);
        }

        public SensitivityTableSet Clone()
        {
            // The copy is made by serializing to a string and parsing it back, so a member is
            // copied only if that serializer writes it.
            return XmlSerializer<SensitivityTableSet>.ReadFromString(XmlSerializer<SensitivityTableSet>.WriteToString(this, ""), "");
        }

        public override bool Equals(object obj)
        {
            return (obj is SensitivityTableSet) && Equals(obj as SensitivityTableSet);
        }

        public bool Equals(SensitivityTableSet set)
        {
            // The cheap label-mode checks run before the table list comparison.
            if (RowLabel != set.RowLabel)
                return false;

            if (ColumnLabel != set.ColumnLabel)
                return false;

            if (!lstTables.Compare(set.lstTables))
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
