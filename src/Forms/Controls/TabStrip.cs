/*
 * Hosts pages as child controls below a painted tab row and shows only the selected page. Adding
 * to Items goes through InsertItem to OnItemAdded, which hides the page, makes it a child and lays
 * it out; OnLayout then stretches every page under the row. Tab rectangles are not stored:
 * GetTabBounds measures the titles again on each call, so OnPaint and OnMouseDown find the same
 * positions from the same Font. A click on a tab sets SelectedItem, which switches page
 * visibility, repaints and raises SelectedItemChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A row of tabs above the pages it hosts; only the selected page shows. The first page is
    /// selected once initialization ends, unless a page was selected before.
    /// </summary>
    public class TabStrip : Control, ISupportInitialize
    {
        /// <summary>
        /// When an overflow glyph is shown; tabs that do not fit are clipped.
        /// </summary>
        public enum ShowOverflowGlyphOptions
        {
            Never
        }

        /// <summary>
        /// The pages; adding one makes it a child of the strip.
        /// </summary>
        public class TabStripItemCollection : Collection<TabStripItem>
        {
            /// <summary>
            /// Back reference that lets each insert reach the owning strip's OnItemAdded.
            /// </summary>
            private readonly TabStrip m_owner;

            internal TabStripItemCollection(TabStrip owner)
            {
                m_owner = owner;
            }

            public void AddRange(TabStripItem[] items)
            {
                foreach (TabStripItem item in items)
                    Add(item);
            }

            protected override void InsertItem(int index, TabStripItem item)
            {
                // Add, Insert and AddRange all end up here; the page is in the list before the
                // owner sees it, so the layout pass that follows already includes it.
                base.InsertItem(index, item);
                m_owner.OnItemAdded(item);
            }
        }

        /// <summary>
        /// Height of the tab row in pixels. Pages start at this y, the separator line is drawn one
        /// pixel above it, and mouse clicks at or below it are ignored.
        /// </summary>
        private const int TabRowHeight = 21;

        private readonly TabStripItemCollection m_items;
        private TabStripItem m_selected;
        private Color m_crTabBack = SystemColors.Window;

        public event EventHandler SelectedItemChanged;

        public TabStrip()
        {
            m_items = new TabStripItemCollection(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabStripItemCollection Items
        {
            get { return m_items; }
        }

        [DefaultValue(ShowOverflowGlyphOptions.Never)]
        public ShowOverflowGlyphOptions ShowOverflowGlyph { get; set; }

        /// <summary>
        /// Colour of the selected tab.
        /// </summary>
        public Color TabBackColor
        {
            get { return m_crTabBack; }
            set { m_crTabBack = value; Invalidate(); }
        }

        [Browsable(false)]
        public TabStripItem SelectedItem
        {
            get { return m_selected; }
            set
            {
                // Assigning the current item again returns early, with no repaint and no event.
                if (value == m_selected)
                    return;
                m_selected = value;
                // Every other page is hidden; assigning null hides all of them.
                foreach (TabStripItem item in m_items)
                    item.Visible = item == m_selected;
                Invalidate();
                // The event fires only after visibility and the repaint request are updated, so
                // handlers see the new page shown.
                if (SelectedItemChanged != null)
                    SelectedItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The forms add the pages between BeginInit and EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            // The first page is chosen only when nothing was selected during initialization; an
            // empty strip stays without a selection.
            if (m_selected == null && m_items.Count > 0)
                SelectedItem = m_items[0];
        }

        private void OnItemAdded(TabStripItem item)
        {
            // A new page starts hidden, so a page added after EndInit stays invisible until a
            // click or SelectedItem picks it.
            item.Visible = false;
            Controls.Add(item);
            PerformLayout();
            Invalidate();
        }

        /// <summary>
        /// The pages fill the strip below the tab row, inside a one pixel border at the sides.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            foreach (TabStripItem item in m_items)
                item.SetBounds(1, TabRowHeight, Math.Max(0, Width - 2), Math.Max(0, Height - TabRowHeight));
        }

        private Rectangle GetTabBounds(Graphics g, int iIndex)
        {
            // Tabs run left to right from x = 2, each as wide as its title plus 16. Titles
            // measuring 40 and 60 give tab 0 at x 2, width 56, and tab 1 at x 58, width 76. Every
            // earlier title is measured again on each call.
            int iX = 2;
            for (int i = 0; i <= iIndex; i++)
            {
                int iWidth = TextRenderer.MeasureText(g, m_items[i].Title, Font).Width + 16;
                if (i == iIndex)
                    return new Rectangle(iX, 2, iWidth, TabRowHeight - 2);
                iX += iWidth;
            }
            // Reached only for a negative index, when the loop never runs.
            return Rectangle.Empty;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            g.DrawLine(SystemPens.ControlDark, 0, TabRowHeight - 1, Width, TabRowHeight - 1);
            g.DrawLine(SystemPens.ControlDark, 0, TabRowHeight - 1, 0, Height);
            g.DrawLine(SystemPens.ControlDark, Width - 1, TabRowHeight - 1, Width - 1, Height);
            for (int i = 0; i < m_items.Count; i++)
            {
                Rectangle rc = GetTabBounds(g, i);
                bool bSelected = m_items[i] == m_selected;
                // The selected tab is drawn from the top at full row height, 2 pixels taller than
                // the others, which start at y 2.
                if (bSelected)
                    rc = new Rectangle(rc.X, 0, rc.Width, TabRowHeight);
                using (SolidBrush brush = new SolidBrush(bSelected ? m_crTabBack : SystemColors.Control))
                {
                    g.FillRectangle(brush, rc.X, rc.Y, rc.Width, rc.Height);
                }
                g.DrawLine(SystemPens.ControlDark, rc.Left, rc.Top, rc.Right, rc.Top);
                g.DrawLine(SystemPens.ControlDark, rc.Left, rc.Top, rc.Left, rc.Bottom - 1);
                g.DrawLine(SystemPens.ControlDark, rc.Right, rc.Top, rc.Right, rc.Bottom - 1);
                TextRenderer.DrawText(g, m_items[i].Title, Font, rc, ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only left clicks inside the tab row select; the pages below handle their own mouse
            // input.
            if (e.Button != MouseButtons.Left || e.Y >= TabRowHeight)
                return;
            // The same measuring as OnPaint is used, so the hit areas match the painted tabs.
            using (Graphics g = CreateGraphics())
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    Rectangle rc = GetTabBounds(g, i);
                    // Only x is tested, because the y test above already confined the click to the
                    // tab row.
                    if (e.X >= rc.Left && e.X < rc.Right)
                    {
                        SelectedItem = m_items[i];
                        break;
                    }
                }
            }
        }
    }
}
