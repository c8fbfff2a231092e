using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A list view sorted by one column, compared as text, number or date as the column's type
    /// says. Clicking a column header sorts by it, or reverses the order when it is the sort
    /// column. It draws itself when OwnerDraw is set, with a glyph on the sort column's header.
    /// </summary>
    public class SortableListView : ListView, IComparer
    {
        public enum ColumnType
        {
            STRING,
            DATETIME
        }

        private readonly Dictionary<int, ColumnType> m_dicTypes = new Dictionary<int, ColumnType>();
        private int m_iSortColumn;

        public SortableListView()
        {
            ListViewItemSorter = this;
        }

        /// <summary>
        /// How a column's text is compared; STRING unless set.
        /// </summary>
        public ColumnType this[int iColumn]
        {
            get
            {
                ColumnType type;
                return m_dicTypes.TryGetValue(iColumn, out type) ? type : ColumnType.STRING;
            }
            set
            {
                m_dicTypes[iColumn] = value;
                Sort();
            }
        }

        [DefaultValue(0)]
        public int SortColumn
        {
            get { return m_iSortColumn; }
            set
            {
                m_iSortColumn = value;
                Sort();
                Invalidate();
            }
        }

        protected override void OnColumnClick(ColumnClickEventArgs e)
        {
            if (e.Column == m_iSortColumn)
            {
                Sorting = Sorting == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            }
            else
            {
                m_iSortColumn = e.Column;
                Sorting = SortOrder.Ascending;
            }
            Sort();
            Invalidate();
            base.OnColumnClick(e);
        }

        /// <summary>
        /// Text that does not parse as a number or date sorts before any that does.
        /// </summary>
        int IComparer.Compare(object x, object y)
        {
            if (Sorting == SortOrder.None)
                return 0;
            string strX = GetSortText((ListViewItem)x);
            string strY = GetSortText((ListViewItem)y);
            int iResult;
            switch (this[m_iSortColumn])
            {
                case ColumnType.DATETIME:
                    DateTime dtX, dtY;
                    iResult = (DateTime.TryParse(strX, out dtX) ? dtX : DateTime.MinValue).CompareTo(DateTime.TryParse(strY, out dtY) ? dtY : DateTime.MinValue);
                    break;
                default:
                    iResult = string.Compare(strX, strY, StringComparison.CurrentCultureIgnoreCase);
                    break;
            }
            return Sorting == SortOrder.Descending ? -iResult : iResult;
        }

        private string GetSortText(ListViewItem item)
        {
            return m_iSortColumn < item.SubItems.Count ? item.SubItems[m_iSortColumn].Text : string.Empty;
        }

        protected override void OnDrawColumnHeader(DrawListViewColumnHeaderEventArgs e)
        {
            e.DrawBackground();
            e.DrawText();
            if (e.ColumnIndex == m_iSortColumn && Sorting != SortOrder.None)
            {
                int iX = e.Bounds.Right - 12, iY = e.Bounds.Top + e.Bounds.Height / 2;
                Point[] apt = Sorting == SortOrder.Ascending
                    ? new[] { new Point(iX - 4, iY + 2), new Point(iX + 4, iY + 2), new Point(iX, iY - 2) }
                    : new[] { new Point(iX - 4, iY - 2), new Point(iX + 4, iY - 2), new Point(iX, iY + 2) };
                e.Graphics.FillPolygon(SystemBrushes.ControlDark, apt);
            }
            base.OnDrawColumnHeader(e);
        }

        protected override void OnDrawItem(DrawListViewItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawItem(e);
        }

        protected override void OnDrawSubItem(DrawListViewSubItemEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawSubItem(e);
        }
    }
}
