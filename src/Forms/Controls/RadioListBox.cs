/*
 * Paints each row itself: a radio glyph at the left, then the item text. The constructor turns on
 * fixed owner drawing and sets the row height once, from the font at construction time. OnDrawItem
 * then paints each row in a fixed order: background, glyph, text, focus rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A list box that draws each item with a radio button, checked for the selected item.
    /// </summary>
    public class RadioListBox : ListBox
    {
        private const int GlyphSize = 13;

        public RadioListBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            // Rows are the taller of the font and the glyph plus 3 pixels, so a 15-pixel font
            // gives 18-pixel rows.
            ItemHeight = System.Math.Max(Font.Height, GlyphSize) + 3;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(BackColor))
            {
                // The background is filled before the index check, so a call with index -1 (an
                // empty list) still clears its bounds.
                e.Graphics.FillRectangle(brush, e.Bounds);
            }
            if (e.Index < 0 || e.Index >= Items.Count)
                return;

            // The glyph sits 2 pixels in from the left and is centred vertically: in an 18-pixel
            // row, (18 - 13) / 2 puts its top 2 pixels down.
            Rectangle rcGlyph = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + (e.Bounds.Height - GlyphSize) / 2, GlyphSize, GlyphSize);
            ButtonState state = (e.State & DrawItemState.Selected) != 0 ? ButtonState.Checked : ButtonState.Normal;
            // A disabled list adds Inactive so the glyph is greyed, matching the GrayText colour
            // chosen for the text below.
            if (!Enabled)
                state |= ButtonState.Inactive;
            ControlPaint.DrawRadioButton(e.Graphics, rcGlyph, state);

            // The text starts 3 pixels right of the glyph and takes the rest of the row; the flags
            // keep it on one line and cut it with an ellipsis.
            Rectangle rcText = new Rectangle(rcGlyph.Right + 3, e.Bounds.Y, e.Bounds.Right - rcGlyph.Right - 3, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), Font, rcText, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            e.DrawFocusRectangle();
        }
    }
}
