using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A panel with a 20 pixel gradient header showing Text as its caption. With ShowClose the
    /// header has a glyph that collapses the panel to its header and opens it again.
    /// </summary>
    public class GroupPanel : Panel
    {
        /// <summary>
        /// Height of the header; the content starts below it.
        /// </summary>
        protected const int HeaderHeight = 20;
        private const int GlyphSize = 9;

        private Color m_crStart = SystemColors.Control;
        private Color m_crEnd = SystemColors.ControlLightLight;
        private bool m_bShowClose = true;
        private bool m_bClosed;
        private int m_iOpenHeight;

        /// <summary>
        /// Raised after the panel was closed or opened, with the signed change in height.
        /// </summary>
        public event HeightChangedHandler HeightChanged;

        public GroupPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            Padding = new Padding(0, HeaderHeight, 0, 0);
        }

        /// <summary>
        /// Left colour of the header gradient.
        /// </summary>
        public Color StartColor
        {
            get { return m_crStart; }
            set { m_crStart = value; Invalidate(); }
        }

        /// <summary>
        /// Right colour of the header gradient.
        /// </summary>
        public Color EndColor
        {
            get { return m_crEnd; }
            set { m_crEnd = value; Invalidate(); }
        }

        /// <summary>
        /// Shows the glyph that closes and opens the panel.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowClose
        {
            get { return m_bShowClose; }
            set { m_bShowClose = value; Invalidate(); }
        }

        /// <summary>
        /// Closing shrinks the panel to its header and opening restores the height it had; either
        /// resizes first and then raises HeightChanged.
        /// </summary>
        [DefaultValue(false)]
        public bool Closed
        {
            get { return m_bClosed; }
            set
            {
                if (value == m_bClosed)
                    return;
                int iOldHeight = Height;
                m_bClosed = value;
                if (m_bClosed)
                {
                    m_iOpenHeight = Height;
                    Height = HeaderHeight;
                }
                else
                {
                    Height = m_iOpenHeight;
                }
                Invalidate();
                if (HeightChanged != null)
                    HeightChanged(this, Height - iOldHeight);
            }
        }

        /// <summary>
        /// Where the close glyph sits in the header: at the right end.
        /// </summary>
        protected virtual Rectangle GetCloseGlyphBounds()
        {
            return new Rectangle(Width - GlyphSize - 6, (HeaderHeight - GlyphSize) / 2, GlyphSize, GlyphSize);
        }

        /// <summary>
        /// Draws the caption at the left of the header, up to the close glyph.
        /// </summary>
        protected virtual void PaintTitle(Graphics g)
        {
            int iRight = m_bShowClose ? GetCloseGlyphBounds().Left : Width;
            Rectangle rcText = new Rectangle(4, 0, iRight - 4, HeaderHeight);
            TextRenderer.DrawText(g, Text, Font, rcText, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
        }

        /// <summary>
        /// A click in the header closes or opens the panel when ShowClose is set.
        /// </summary>
        protected virtual void OnHeaderClick(Point pt)
        {
            if (m_bShowClose)
                Closed = !m_bClosed;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Width <= 0)
                return;

            Rectangle rcHeader = new Rectangle(0, 0, Width, HeaderHeight);
            using (LinearGradientBrush brush = new LinearGradientBrush(rcHeader, m_crStart, m_crEnd, LinearGradientMode.Horizontal))
            {
                e.Graphics.FillRectangle(brush, rcHeader);
            }

            if (m_bShowClose)
            {
                Rectangle rcGlyph = GetCloseGlyphBounds();
                e.Graphics.FillRectangle(SystemBrushes.Window, rcGlyph);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, rcGlyph);
                int iMid = rcGlyph.Top + GlyphSize / 2;
                e.Graphics.DrawLine(SystemPens.ControlText, rcGlyph.Left + 2, iMid, rcGlyph.Right - 2, iMid);
                if (m_bClosed)
                {
                    int iCentre = rcGlyph.Left + GlyphSize / 2;
                    e.Graphics.DrawLine(SystemPens.ControlText, iCentre, rcGlyph.Top + 2, iCentre, rcGlyph.Bottom - 2);
                }
            }

            PaintTitle(e.Graphics);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left && e.Y < HeaderHeight)
                OnHeaderClick(e.Location);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }
    }
}
