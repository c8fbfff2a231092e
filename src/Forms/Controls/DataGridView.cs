using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A DataGridView that numbers its rows in the row headers and pastes clipboard text with
    /// Ctrl+V, one line per row and tab-separated columns, from the current cell on.
    /// </summary>
    public class DataGridView : System.Windows.Forms.DataGridView
    {
        private bool m_bShowRowNumbers = true;

        /// <summary>
        /// Shows the 1-based row number in each row header.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowRowNumbers
        {
            get { return m_bShowRowNumbers; }
            set { m_bShowRowNumbers = value; Invalidate(); }
        }

        /// <summary>
        /// Pasted text is also split into columns at spaces.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowSpacesToParseColumns { get; set; } = true;

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (m_bShowRowNumbers && RowHeadersVisible)
            {
                Rectangle rc = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, RowHeadersWidth - 4, e.RowBounds.Height);
                TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), Font, rc, RowHeadersDefaultCellStyle.ForeColor,
                    TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Control | Keys.V) && !IsCurrentCellInEditMode)
            {
                Paste();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Each pasted text is parsed as the cell parses typed text; read-only cells, text that
        /// does not parse, and lines or columns past the grid's end are skipped.
        /// </summary>
        private void Paste()
        {
            if (CurrentCell == null || ReadOnly || !Clipboard.ContainsText())
                return;

            string[] astrLines = Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n');
            char[] achSeparators = AllowSpacesToParseColumns ? new[] { '\t', ' ' } : new[] { '\t' };
            int iLastRow = AllowUserToAddRows ? RowCount - 1 : RowCount;
            for (int i = 0, iRow = CurrentCell.RowIndex; i < astrLines.Length && iRow < iLastRow; i++, iRow++)
            {
                string[] astrCells = astrLines[i].Split(achSeparators,
                    AllowSpacesToParseColumns ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
                for (int j = 0, iCol = CurrentCell.ColumnIndex; j < astrCells.Length && iCol < ColumnCount; j++, iCol++)
                {
                    DataGridViewCell cell = this[iCol, iRow];
                    if (cell.ReadOnly)
                        continue;
                    try
                    {
                        cell.Value = cell.ParseFormattedValue(astrCells[j], cell.InheritedStyle, null, null);
                    }
                    catch (FormatException)
                    {
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
        }
    }
}
