// Stand-in for FarPoint.Win.Spread.SheetViewCollection (outside spreadsheet grid library, served by no registry).
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The sheets of an FpSpread, in tab order.
    /// </summary>
    public class SheetViewCollection : Collection<SheetView>
    {
        private readonly FpSpread m_owner;

        internal SheetViewCollection(FpSpread owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// The first sheet with that name (case ignored), or null.
        /// </summary>
        public SheetView this[string name]
        {
            get { return this.FirstOrDefault(s => string.Equals(s.SheetName, name, StringComparison.OrdinalIgnoreCase)); }
        }

        public void AddRange(SheetView[] sheets)
        {
            foreach (SheetView sheet in sheets)
            {
                Add(sheet);
            }
        }

        /// <summary>
        /// Moves the sheet at index oldIndex to newIndex.
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            SheetView sheet = Items[oldIndex];
            Items.RemoveAt(oldIndex);
            Items.Insert(newIndex, sheet);
            m_owner.OnSheetsChanged();
        }

        protected override void InsertItem(int index, SheetView item)
        {
            base.InsertItem(index, item);
            item.Owner = m_owner;
            m_owner.OnSheetsChanged();
        }

        protected override void ClearItems()
        {
            foreach (SheetView sheet in Items)
            {
                sheet.Owner = null;
            }
            base.ClearItems();
            m_owner.OnSheetsChanged();
        }
    }
}
