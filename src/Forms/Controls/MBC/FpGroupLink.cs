/*
 * Draws a bracket-shaped vertical label with a red X close box, for embedding in a FarPoint Spread
 * sheet. AddLink is the entry point: it builds the control, sizes its height to a span of rows,
 * places it in the sheet's last column and subscribes a handler to CloseClicked. OnPaint draws the
 * live control, including the close box. A left click inside that box raises CloseClicked. Through
 * IEmbeddedControlSupport, ControlPaint draws the same bracket and text into a rectangle the
 * caller supplies, without the close box and in the regular font.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread;

namespace BRASATEC.Forms.Controls.MBC
{
    public class FpGroupLink : Control, IEmbeddedControlSupport
    {
        /// <summary>
        /// the rectangle of the close glyph
        /// </summary>
        Rectangle rectCloseGlyph = new Rectangle();

        /// <summary>
        /// called when delete was clicked
        /// </summary>
        public event EventHandler CloseClicked;

        /// <summary>
        /// Setting Text also sets Name, so once a label is assigned the control's Name follows it
        /// and the constructor's default name is replaced.
        /// </summary>
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                this.Name = value;
            }
        }

        public FpGroupLink()
        {
            this.Name = "FpGroupLink";

            // Double buffering paints each frame off-screen first, which avoids flicker when the
            // control is invalidated after clicks.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            this.BackColor = SystemColors.Control;
            this.Size = new Size(25, 100);

            // calc close glyph rectangle
            int shortSide = Convert.ToInt32(this.Width * .28);
            // The close box is computed once, from the starting width of 25: 25 * .28 = 7, giving
            // the square (17, 0, 7, 7) in the top-right corner. Later size changes, such as the
            // height AddLink sets, do not move it.
            rectCloseGlyph = new Rectangle(this.Width - shortSide - 1, 0, shortSide, shortSide);
        }

        /// <summary>
        /// Every line is placed by fractions of the current size. At width 25 the bracket's
        /// vertical stroke sits at x = 6, and the mid-height tick runs from 6 to 12.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // draw background
            Graphics g = e.Graphics;

            g.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);

            // draw lines
            Pen linePen = new Pen(SystemColors.ControlText, 2);
            // Square caps extend each 2-pixel line past its ends, so the top and bottom strokes
            // meet the vertical stroke without gaps at the corners.
            linePen.SetLineCap(System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.LineCap.Square, System.Drawing.Drawing2D.DashCap.Flat);

            // top
            g.DrawLine(linePen, 0, 1, this.Width / 4, 1);

            // bottom
            g.DrawLine(linePen, 0, this.Height - 1, this.Width / 4, this.Height - 1);

            // left
            g.DrawLine(linePen, this.Width / 4, 0, this.Width / 4, this.Height - 1);

            // right
            g.DrawLine(linePen, this.Width / 4, this.Height / 2, this.Width / 2, (this.Height / 2));

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // DirectionVertical rotates the text to run downward, and center alignment centers it
            // on the given point, here the control's vertical middle.
            StringFormat format = new StringFormat(StringFormatFlags.DirectionVertical);
            format.Alignment = StringAlignment.Center;

            g.DrawString(this.Text, new Font(this.Font, FontStyle.Bold), System.Drawing.SystemBrushes.ControlText,
                                                (float)(this.Width / 2) - 1, (float)(this.Height / 2), format);

            // draw close glyph
            g.FillRectangle(new SolidBrush(this.BackColor), rectCloseGlyph);

            g.DrawRectangle(Pens.Red,
                            rectCloseGlyph);

            g.DrawLine(Pens.Red,
                        rectCloseGlyph.Left,
                        rectCloseGlyph.Top,
                        rectCloseGlyph.Right,
                        rectCloseGlyph.Bottom);

            g.DrawLine(Pens.Red,
                        rectCloseGlyph.Right,
                        rectCloseGlyph.Top,
                        rectCloseGlyph.Left,
                        rectCloseGlyph.Bottom);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // Only the left button is handled; other buttons return early and skip the repaint
            // below.
            if (e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }

            // e.Location is in client coordinates, the same space rectCloseGlyph was built in.
            if (rectCloseGlyph.Contains(e.Location))
            {
                if (CloseClicked != null)
                {
                    // Invoke runs the subscribed handlers on the control's UI thread before
                    // returning, passing this control as the sender.
                    this.Invoke(CloseClicked, this, EventArgs.Empty);
                }
            }

            this.Invalidate();
        }

        #region IEmbeddedControlSupport Members

        /// <summary>
        /// The three policy properties are fixed: the getters return constants and the setters
        /// discard any value.
        /// </summary>
        ChildActivationPolicy IEmbeddedControlSupport.ActivationPolicy
        {
            get
            {
                return ChildActivationPolicy.ActivateAlways;
            }
            set
            {
                // do nothing
            }
        }

        Moving IEmbeddedControlSupport.CanMove
        {
            get
            {
                return Moving.None;
            }
            set
            {
                // do nothing
            }
        }

        Sizing IEmbeddedControlSupport.CanSize
        {
            get
            {
                return Sizing.None;
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Uses r for position, but the bottom and right strokes take their x/y offsets from the
        /// control's own Width and Height rather than from r.
        /// </summary>
        void IEmbeddedControlSupport.ControlPaint(Graphics g, Rectangle r, Appearance appearance, object value, bool bSelected, bool bLocked, float fZoomFactor)
        {
            g.FillRectangle(new SolidBrush(this.BackColor), r);

            // top line
            g.DrawLine(SystemPens.ControlText,
                        r.Left,
                        r.Top,
                        r.Left + (r.Width / 4),
                        r.Top);

            // bottom
            g.DrawLine(SystemPens.ControlText,
                        r.Left,
                        r.Bottom - 1,
                        r.Left + (this.Width / 4),
                        r.Bottom - 1);

            // left line
            g.DrawLine(SystemPens.ControlText,
                        r.Left + (r.Width / 4),
                        r.Top,
                        r.Left + (r.Width / 4),
                        r.Bottom - 1);

            // right line
            g.DrawLine(SystemPens.ControlText,
                        r.Left + (this.Width / 4),
                        r.Top + (this.Height / 2) ,
                        r.Left + (this.Width / 2),
                        r.Top + (this.Height / 2));

            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
    
            StringFormat format = new StringFormat(StringFormatFlags.DirectionVertical);
            format.Alignment = StringAlignment.Center;

            g.DrawString(this.Text, this.Font, System.Drawing.SystemBrushes.ControlText,
                                                r.Left + (r.Width / 2) - 1, r.Top + (r.Height / 2), format);

            return;
        }

        #endregion

        /// <summary>
        /// adds a linked label to the spread
        /// </summary>
        /// <param name="sheet">the sheet to add to</param>
        /// <param name="iFirstRow">the first row of the link</param>
        /// <param name="iLastRow">the last row of the link</param>
        /// <param name="strLabel">the link label text</param>
        /// <param name="handler">the delete handler</param>
        public static void AddLink(SheetView sheet, int iFirstRow, int iLastRow, string strLabel, EventHandler handler)
        {
            // Sums the heights of rows iFirstRow through iLastRow inclusive. For example, rows of
            // 20 and 25 give 45. If iLastRow is less than iFirstRow, the loop does not run and the
            // height is 0.
            float fTotal = 0;

            for (int r = iFirstRow; r <= iLastRow; r++)
            {
                fTotal += sheet.Rows[r].Height;
            }

            FpGroupLink groupLink = new FpGroupLink();
            // The sheet's gray-area colour is used so the label's background, including the close
            // box fill, matches the area around the grid.
            groupLink.BackColor = sheet.GrayAreaBackColor; 
            groupLink.Text = strLabel;
            groupLink.CloseClicked += handler;
            groupLink.Height = Convert.ToInt32(fTotal);

            // The control is anchored at iFirstRow in the sheet's last column (ColumnCount - 1),
            // and that column's width is passed to AddControl.
            int iCol = sheet.ColumnCount;

            // add the control
            sheet.AddControl(groupLink, iFirstRow, iCol - 1, System.Convert.ToInt32(sheet.Columns[iCol - 1].Width), 0);
        }

    }
}
