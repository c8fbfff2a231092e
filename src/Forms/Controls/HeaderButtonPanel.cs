using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ContentAlignment = System.Windows.Forms.VisualStyles.ContentAlignment;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// The GroupPanel header with a button (radio or check box) before the caption; shared by
    /// RadioPanel and CheckBoxPanel. A click in the header, away from the close glyph, presses
    /// the button. The panel's content is left enabled; callers enable it from Checked.
    /// </summary>
    public abstract class HeaderButtonPanel : GroupPanel
    {
        private const int ButtonSize = 13;

        private bool m_bChecked;
        private int m_iCenterOffset = 100;
        private ContentAlignment m_enumButtonAlign = ContentAlignment.Center;
        private ContentAlignment m_enumTextAlign = ContentAlignment.Left;
        private ContentAlignment m_enumGlyphAlign = ContentAlignment.Center;

        public event EventHandler CheckedChanged;

        [DefaultValue(false)]
        public bool Checked
        {
            get { return m_bChecked; }
            set
            {
                if (value == m_bChecked)
                    return;
                m_bChecked = value;
                Invalidate();
                OnCheckedChanged(EventArgs.Empty);
            }
        }

        public Color HeaderStartColor
        {
            get { return StartColor; }
            set { StartColor = value; }
        }

        public Color HeaderEndColor
        {
            get { return EndColor; }
            set { EndColor = value; }
        }

        /// <summary>
        /// Left: at the left edge; Center: centred on the centre offset; Right: at the right edge.
        /// </summary>
        [DefaultValue(ContentAlignment.Center)]
        public ContentAlignment ButtonAlignment
        {
            get { return m_enumButtonAlign; }
            set { m_enumButtonAlign = value; Invalidate(); }
        }

        /// <summary>
        /// Left: the caption follows the button; Right: it ends before the button; Center: it is
        /// centred in the header.
        /// </summary>
        [DefaultValue(ContentAlignment.Left)]
        public ContentAlignment HeaderTextAlignment
        {
            get { return m_enumTextAlign; }
            set { m_enumTextAlign = value; Invalidate(); }
        }

        /// <summary>
        /// Left puts the close glyph at the left end of the header; otherwise it sits at the right
        /// end, as in GroupPanel.
        /// </summary>
        [DefaultValue(ContentAlignment.Center)]
        public ContentAlignment CloseGlyphAlignment
        {
            get { return m_enumGlyphAlign; }
            set { m_enumGlyphAlign = value; Invalidate(); }
        }

        /// <summary>
        /// The x position the button is centred on when ButtonAlignment is Center.
        /// </summary>
        protected int CenterOffset
        {
            get { return m_iCenterOffset; }
            set { m_iCenterOffset = value; Invalidate(); }
        }

        protected virtual void OnCheckedChanged(EventArgs e)
        {
            if (CheckedChanged != null)
                CheckedChanged(this, e);
        }

        protected abstract void DrawButton(Graphics g, Rectangle rc, ButtonState state);

        /// <summary>
        /// The button was clicked.
        /// </summary>
        protected abstract void OnButtonClick();

        protected override Rectangle GetCloseGlyphBounds()
        {
            Rectangle rc = base.GetCloseGlyphBounds();
            if (m_enumGlyphAlign == ContentAlignment.Left)
                rc.X = 6;
            return rc;
        }

        protected override void PaintTitle(Graphics g)
        {
            int iX;
            switch (m_enumButtonAlign)
            {
                case ContentAlignment.Left: iX = 4; break;
                case ContentAlignment.Right: iX = Width - ButtonSize - 4; break;
                default: iX = m_iCenterOffset - ButtonSize / 2; break;
            }
            Rectangle rcButton = new Rectangle(iX, (HeaderHeight - ButtonSize) / 2, ButtonSize, ButtonSize);
            ButtonState state = m_bChecked ? ButtonState.Checked : ButtonState.Normal;
            if (!Enabled)
                state |= ButtonState.Inactive;
            DrawButton(g, rcButton, state);

            int iRight = (ShowClose && m_enumGlyphAlign != ContentAlignment.Left) ? GetCloseGlyphBounds().Left : Width;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            Rectangle rcText;
            switch (m_enumTextAlign)
            {
                case ContentAlignment.Left:
                    rcText = new Rectangle(rcButton.Right + 3, 0, iRight - rcButton.Right - 3, HeaderHeight);
                    flags |= TextFormatFlags.Left;
                    break;
                case ContentAlignment.Right:
                    rcText = new Rectangle(0, 0, rcButton.Left - 3, HeaderHeight);
                    flags |= TextFormatFlags.Right;
                    break;
                default:
                    rcText = new Rectangle(0, 0, iRight, HeaderHeight);
                    flags |= TextFormatFlags.HorizontalCenter;
                    break;
            }
            TextRenderer.DrawText(g, Text, Font, rcText, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }

        protected override void OnHeaderClick(Point pt)
        {
            Rectangle rcGlyph = GetCloseGlyphBounds();
            rcGlyph.Inflate(3, 3);
            if (ShowClose && rcGlyph.Contains(pt))
                Closed = !Closed;
            else
                OnButtonClick();
        }
    }
}
