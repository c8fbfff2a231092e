/*
 * Draws a check box in place of a column header's text and flips a stored state on each left
 * click, notifying subscribers and repainting the cell. The state lives only in this cell's field
 * and is read back each time Paint runs.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A column header showing a check box instead of its text; a click on the header toggles it
    /// and raises OnCheckBoxClicked with the new state.
    /// </summary>
    public class DataGridViewCheckBoxHeaderCell : DataGridViewColumnHeaderCell
    {
        private const int GlyphSize = 13;

        private bool m_bChecked;

        public event DataGridViewCheckBoxHeaderCellClickedHandler OnCheckBoxClicked;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The content foreground is masked out so the header text is not drawn under the
            // glyph; background and borders still paint.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            // Centres the 13-pixel glyph in the cell: a 100 by 24 cell at x 0, y 0 draws it at x
            // 43, y 5.
            ControlPaint.DrawCheckBox(graphics, cellBounds.X + (cellBounds.Width - GlyphSize) / 2,
                cellBounds.Y + (cellBounds.Height - GlyphSize) / 2, GlyphSize, GlyphSize,
                m_bChecked ? ButtonState.Checked : ButtonState.Normal);
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                m_bChecked = !m_bChecked;
                // Subscribers get the new state before the repaint is requested.
                if (OnCheckBoxClicked != null)
                    OnCheckBoxClicked(m_bChecked);
                // The cell may not belong to a grid yet, and then there is nothing to repaint.
                if (DataGridView != null)
                    DataGridView.InvalidateCell(this);
            }
            base.OnMouseClick(e);
        }
    }
}
