// Part of the stand-in for the outside spreadsheet grid library (FarPoint.Win.Spread, served by no
// registry): the control inside an FpSpread that draws the active sheet and lets the user work in it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Draws a sheet (headers, cells with their values, spans, fonts, alignments, colours and
    /// borders, the selection and the active cell), scrolls it, hosts the controls placed on it,
    /// lets a column be resized by dragging its right edge in the column header, and edits cells:
    /// a click toggles a check box or opens a combo box, a double click or typing edits text and
    /// numbers.
    /// </summary>
    internal sealed class SpreadView : Control
    {
        private const int TextPadding = 3;
        private const int CheckSize = 13;
        private const int ButtonWidth = 16;
        private const int HitNone = 0;
        private const int HitCell = 1;
        private const int HitRowHeader = 2;
        private const int HitColumnHeader = 3;

        private static readonly Color s_gridColor = Color.FromArgb(208, 215, 229);

        private readonly FpSpread m_spread;
        /// <summary>
        /// The scroll bars in this stub are the plain Windows Forms ones, with no button collection
        /// or renderer, unlike FarPoint Spread, which draws its own scroll bars whose buttons and
        /// renderer can be set.
        /// </summary>
        private readonly VScrollBar m_vScroll = new VScrollBar();
        private readonly HScrollBar m_hScroll = new HScrollBar();
        private readonly List<Control> m_lstHosted = new List<Control>();
        private SheetView m_sheet;
        private int m_iTopRow;
        private int m_iLeftColumn;
        private bool m_bLayoutDirty = true;
        private bool m_bUpdatingScroll;
        private Control m_editor;
        private int m_iEditRow;
        private int m_iEditColumn;
        /// <summary>
        /// The edited cell's value before editing, put back when the edit is cancelled.
        /// </summary>
        private object m_editValue;
        /// <summary>
        /// The column whose width the user is dragging in the column header, or -1.
        /// </summary>
        private int m_iSizingColumn = -1;

        internal SpreadView(FpSpread spread)
        {
            m_spread = spread;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            m_vScroll.Dock = DockStyle.Right;
            m_hScroll.Dock = DockStyle.Bottom;
            m_vScroll.Visible = false;
            m_hScroll.Visible = false;
            m_vScroll.ValueChanged += (s, e) => ScrollBarMoved();
            m_hScroll.ValueChanged += (s, e) => ScrollBarMoved();
            Controls.Add(m_vScroll);
            Controls.Add(m_hScroll);
        }

        internal SheetView Sheet
        {
            get { return m_sheet; }
            set
            {
                if (value == m_sheet)
                {
                    return;
                }

                EndEdit(false);
                if (m_sheet != null)
                {
                    m_sheet.Changed -= Sheet_Changed;
                    m_sheet.ControlsChanged -= Sheet_ControlsChanged;
                }
                m_sheet = value;
                if (m_sheet != null)
                {
                    m_sheet.Changed += Sheet_Changed;
                    m_sheet.ControlsChanged += Sheet_ControlsChanged;
                }
                m_iTopRow = 0;
                m_iLeftColumn = 0;
                Sheet_ControlsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Scrolls as little as needed to bring the active cell into view.
        /// </summary>
        internal void ShowActiveCell()
        {
            if (m_sheet == null)
            {
                return;
            }
            UpdateLayout();

            Rectangle area = DataArea;
            int iRow = Math.Max(0, Math.Min(m_sheet.ActiveRowIndex, m_sheet.RowCount - 1));
            int iColumn = Math.Max(0, Math.Min(m_sheet.ActiveColumnIndex, m_sheet.ColumnCount - 1));
            if (iRow < m_iTopRow)
            {
                m_iTopRow = iRow;
            }
            else if (RowTop(iRow) + RowHeight(iRow) > area.Bottom)
            {
                m_iTopRow = FirstToFit(iRow, area.Height, RowHeight);
            }
            if (iColumn < m_iLeftColumn)
            {
                m_iLeftColumn = iColumn;
            }
            else if (ColumnLeft(iColumn) + ColumnWidth(iColumn) > area.Right)
            {
                m_iLeftColumn = FirstToFit(iColumn, area.Width, ColumnWidth);
            }
            Sheet_Changed(this, EventArgs.Empty);
        }

        #region Layout

        private int HeaderHeight
        {
            get
            {
                int iHeight = 0;
                if (m_sheet.ColumnHeader.Visible)
                {
                    for (int i = 0; i < m_sheet.ColumnHeader.Area.RowCount; i++)
                    {
                        iHeight += (int)m_sheet.ColumnHeader.Area.RowHeight(i);
                    }
                }
                return iHeight;
            }
        }

        private int HeaderWidth
        {
            get
            {
                int iWidth = 0;
                if (m_sheet.RowHeader.Visible)
                {
                    for (int i = 0; i < m_sheet.RowHeader.Area.ColumnCount; i++)
                    {
                        iWidth += (int)m_sheet.RowHeader.Area.ColumnWidth(i);
                    }
                }
                return iWidth;
            }
        }

        /// <summary>
        /// The part of the control where cells are drawn: right of the row header, below the
        /// column header and clear of the scroll bars.
        /// </summary>
        private Rectangle DataArea
        {
            get
            {
                int iWidth = ClientSize.Width - (m_vScroll.Visible ? m_vScroll.Width : 0);
                int iHeight = ClientSize.Height - (m_hScroll.Visible ? m_hScroll.Height : 0);
                return new Rectangle(HeaderWidth, HeaderHeight, Math.Max(0, iWidth - HeaderWidth), Math.Max(0, iHeight - HeaderHeight));
            }
        }

        private int RowHeight(int row)
        {
            return (int)m_sheet.Data.RowHeight(row);
        }

        private int ColumnWidth(int column)
        {
            return (int)m_sheet.Data.ColumnWidth(column);
        }

        private int RowTop(int row)
        {
            int y = HeaderHeight;
            for (int r = Math.Min(row, m_iTopRow); r < Math.Max(row, m_iTopRow); r++)
            {
                y += row >= m_iTopRow ? RowHeight(r) : -RowHeight(r);
            }
            return y;
        }

        private int ColumnLeft(int column)
        {
            int x = HeaderWidth;
            for (int c = Math.Min(column, m_iLeftColumn); c < Math.Max(column, m_iLeftColumn); c++)
            {
                x += column >= m_iLeftColumn ? ColumnWidth(c) : -ColumnWidth(c);
            }
            return x;
        }

        /// <summary>
        /// The rectangle of a cell, or of the whole span that covers it.
        /// </summary>
        private Rectangle CellBounds(int row, int column)
        {
            int iColumnSpan = 1;
            Cell span = m_sheet.Data.SpanAt(row, column);
            if (span != null)
            {
                column = span.ColumnIndex;
                iColumnSpan = span.ColumnSpan;
            }

            int iWidth = 0;
            for (int c = column; c < Math.Min(column + iColumnSpan, m_sheet.ColumnCount); c++)
            {
                iWidth += ColumnWidth(c);
            }
            return new Rectangle(ColumnLeft(column), RowTop(row), iWidth, RowHeight(row));
        }

        /// <summary>
        /// The indices from iFirst on that start inside iSize pixels; hidden ones (size 0) left out.
        /// </summary>
        private static List<int> Shown(int iFirst, int iCount, int iSize, Func<int, int> size)
        {
            List<int> lst = new List<int>();
            for (int i = iFirst, iPos = 0; i < iCount && iPos < iSize; i++)
            {
                if (size(i) > 0)
                {
                    lst.Add(i);
                }
                iPos += size(i);
            }
            return lst;
        }

        /// <summary>
        /// The lowest first index that still shows item iLast whole within iSize pixels.
        /// </summary>
        private static int FirstToFit(int iLast, int iSize, Func<int, int> size)
        {
            int iFirst = iLast;
            int iTotal = size(iLast);
            while (iFirst > 0 && iTotal + size(iFirst - 1) <= iSize)
            {
                iFirst--;
                iTotal += size(iFirst);
            }
            return iFirst;
        }

        /// <summary>
        /// Shows the scroll bars the sheet needs, keeps the first row and column within reach and
        /// places the sheet's controls.
        /// </summary>
        private void UpdateLayout()
        {
            m_bLayoutDirty = false;
            if (m_sheet == null)
            {
                m_vScroll.Visible = false;
                m_hScroll.Visible = false;
                return;
            }

            int iRows = m_sheet.RowCount;
            int iColumns = m_sheet.ColumnCount;
            int iHeight = ClientSize.Height - HeaderHeight;
            int iWidth = ClientSize.Width - HeaderWidth;
            int iMaxTop = iRows > 0 ? FirstToFit(iRows - 1, iHeight, RowHeight) : 0;
            bool bVertical = iMaxTop > 0 || m_spread.VerticalScrollBarPolicy == ScrollBarPolicy.Always;
            int iMaxLeft = iColumns > 0 ? FirstToFit(iColumns - 1, iWidth - (bVertical ? m_vScroll.Width : 0), ColumnWidth) : 0;
            bool bHorizontal = iMaxLeft > 0 || m_spread.HorizontalScrollBarPolicy == ScrollBarPolicy.Always;
            if (bHorizontal)
            {
                iMaxTop = iRows > 0 ? FirstToFit(iRows - 1, iHeight - m_hScroll.Height, RowHeight) : 0;
                bVertical = iMaxTop > 0 || m_spread.VerticalScrollBarPolicy == ScrollBarPolicy.Always;
            }

            m_iTopRow = Math.Max(0, Math.Min(m_iTopRow, iMaxTop));
            m_iLeftColumn = Math.Max(0, Math.Min(m_iLeftColumn, iMaxLeft));
            m_bUpdatingScroll = true;
            SetScrollBar(m_vScroll, bVertical, m_iTopRow, iMaxTop, iRows);
            SetScrollBar(m_hScroll, bHorizontal, m_iLeftColumn, iMaxLeft, iColumns);
            m_bUpdatingScroll = false;

            foreach (EmbeddedControl embedded in m_sheet.EmbeddedControls)
            {
                bool bShow = embedded.Row >= m_iTopRow && embedded.Column >= m_iLeftColumn;
                if (bShow)
                {
                    embedded.Control.Location = new Point(ColumnLeft(embedded.Column) + embedded.X, RowTop(embedded.Row) + embedded.Y);
                }
                embedded.Control.Visible = bShow;
            }
        }

        private static void SetScrollBar(ScrollBar bar, bool bVisible, int iValue, int iMaxFirst, int iCount)
        {
            bar.Visible = bVisible;
            bar.Minimum = 0;
            bar.LargeChange = Math.Max(1, iCount - iMaxFirst);
            bar.Maximum = iMaxFirst + bar.LargeChange - 1;
            bar.SmallChange = 1;
            bar.Value = iValue;
        }

        private void ScrollBarMoved()
        {
            if (m_bUpdatingScroll)
            {
                return;
            }
            EndEdit(false);
            m_iTopRow = m_vScroll.Value;
            m_iLeftColumn = m_hScroll.Value;
            Sheet_Changed(this, EventArgs.Empty);
        }

        private void Sheet_Changed(object sender, EventArgs e)
        {
            m_bLayoutDirty = true;
            Invalidate();
        }

        /// <summary>
        /// Hosts the controls placed on the sheet, and only those.
        /// </summary>
        private void Sheet_ControlsChanged(object sender, EventArgs e)
        {
            foreach (Control control in m_lstHosted)
            {
                Controls.Remove(control);
            }
            m_lstHosted.Clear();
            if (m_sheet != null)
            {
                foreach (EmbeddedControl embedded in m_sheet.EmbeddedControls)
                {
                    Controls.Add(embedded.Control);
                    m_lstHosted.Add(embedded.Control);
                }
            }
            Sheet_Changed(sender, e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Sheet_Changed(this, e);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_bLayoutDirty)
            {
                UpdateLayout();
            }

            Graphics g = e.Graphics;
            g.Clear(m_sheet != null ? m_sheet.GrayAreaBackColor : SystemColors.AppWorkspace);
            if (m_sheet == null)
            {
                return;
            }

            Rectangle area = DataArea;
            List<int> lstRows = Shown(m_iTopRow, m_sheet.RowCount, area.Height, RowHeight);
            List<int> lstColumns = Shown(m_iLeftColumn, m_sheet.ColumnCount, area.Width, ColumnWidth);

            // Cells: backgrounds and lines first, then contents, so that text running on into an
            // empty neighbour is not painted over. A span is drawn once, from its first cell.
            g.SetClip(area);
            HashSet<Cell> setSpans = new HashSet<Cell>();
            List<Point> lstCells = new List<Point>();
            foreach (int r in lstRows)
            {
                foreach (int c in lstColumns)
                {
                    Cell span = m_sheet.Data.SpanAt(r, c);
                    if (span != null && !setSpans.Add(span))
                    {
                        continue;
                    }
                    Point cell = span != null ? new Point(span.ColumnIndex, span.RowIndex) : new Point(c, r);
                    PaintCellBack(g, cell.Y, cell.X, CellBounds(cell.Y, cell.X));
                    lstCells.Add(cell);
                }
            }
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(60, SystemColors.Highlight)))
            {
                foreach (Point cell in lstCells)
                {
                    Rectangle rect = CellBounds(cell.Y, cell.X);
                    PaintCellContent(g, cell.Y, cell.X, rect);
                    if (m_sheet.IsSelected(cell.Y, cell.X) && !(cell.Y == m_sheet.ActiveRowIndex && cell.X == m_sheet.ActiveColumnIndex))
                    {
                        g.FillRectangle(brush, rect);
                    }
                }
            }
            if (m_sheet.ActiveRowIndex >= m_iTopRow && m_sheet.ActiveRowIndex < m_sheet.RowCount && m_sheet.ActiveColumnIndex >= m_iLeftColumn && m_sheet.ActiveColumnIndex < m_sheet.ColumnCount)
            {
                Rectangle rect = CellBounds(m_sheet.ActiveRowIndex, m_sheet.ActiveColumnIndex);
                using (Pen pen = new Pen(SystemColors.WindowText, 2))
                {
                    g.DrawRectangle(pen, rect.Left + 1, rect.Top + 1, rect.Width - 2, rect.Height - 2);
                }
            }
            g.ResetClip();

            PaintColumnHeader(g, lstColumns, area);
            PaintRowHeader(g, lstRows, area);
            if (HeaderWidth > 0 && HeaderHeight > 0)
            {
                Cell corner = m_sheet.SheetCorner.Area.FindCell(0, 0);
                PaintHeaderCell(g, new Rectangle(0, 0, HeaderWidth, HeaderHeight), corner, corner != null ? Convert.ToString(corner.Value, CultureInfo.CurrentCulture) : string.Empty);
            }
        }

        private void PaintCellBack(Graphics g, int row, int column, Rectangle rect)
        {
            Row r = m_sheet.Data.FindRow(row);
            Column c = m_sheet.Data.FindColumn(column);
            Color back = r != null && !r.BackColor.IsEmpty ? r.BackColor : (c != null && !c.BackColor.IsEmpty ? c.BackColor : SystemColors.Window);
            using (SolidBrush brush = new SolidBrush(back))
            {
                g.FillRectangle(brush, rect);
            }
            using (Pen pen = new Pen(s_gridColor))
            {
                if (m_sheet.VerticalGridLine.Type != GridLineType.None)
                {
                    g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                }
                if (m_sheet.HorizontalGridLine.Type != GridLineType.None)
                {
                    g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                }
            }

            Cell cell = m_sheet.Data.FindCell(row, column);
            LineBorder border = (cell != null ? cell.Border : null) ?? (c != null ? c.Border : null);
            if (border != null)
            {
                using (Pen pen = new Pen(border.Color, border.Thickness))
                {
                    if (border.Left)
                    {
                        g.DrawLine(pen, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
                    }
                    if (border.Top)
                    {
                        g.DrawLine(pen, rect.Left, rect.Top, rect.Right - 1, rect.Top);
                    }
                    if (border.Right)
                    {
                        g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                    }
                    if (border.Bottom)
                    {
                        g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                    }
                }
            }
        }

        private void PaintCellContent(Graphics g, int row, int column, Rectangle rect)
        {
            if (m_editor != null && row == m_iEditRow && column == m_iEditColumn)
            {
                return;
            }
            Cell cell = m_sheet.Data.FindCell(row, column);
            Column c = m_sheet.Data.FindColumn(column);
            object value = cell != null ? cell.Value : null;
            BaseCellType type = m_sheet.Data.CellTypeAt(row, column);
            CellHorizontalAlignment horizontal = cell != null ? cell.HorizontalAlignment : CellHorizontalAlignment.General;
            horizontal = horizontal != CellHorizontalAlignment.General ? horizontal : (c != null ? c.HorizontalAlignment : CellHorizontalAlignment.General);
            horizontal = horizontal != CellHorizontalAlignment.General ? horizontal : m_sheet.DefaultStyle.HorizontalAlignment;

            if (type is CheckBoxCellType)
            {
                int x = horizontal == CellHorizontalAlignment.Left ? rect.Left + TextPadding : (horizontal == CellHorizontalAlignment.Right ? rect.Right - TextPadding - CheckSize : rect.Left + (rect.Width - CheckSize) / 2);
                ButtonState state = ButtonState.Flat | (CheckBoxCellType.IsChecked(value) ? ButtonState.Checked : ButtonState.Normal);
                ControlPaint.DrawCheckBox(g, x, rect.Top + (rect.Height - CheckSize) / 2, CheckSize, CheckSize, state);
                return;
            }

            Rectangle textRect = new Rectangle(rect.Left + TextPadding, rect.Top, rect.Width - 2 * TextPadding, rect.Height);
            if (type is ComboBoxCellType && m_sheet.IsEditable(row, column))
            {
                ControlPaint.DrawComboButton(g, new Rectangle(rect.Right - ButtonWidth - 1, rect.Top + 1, ButtonWidth, rect.Height - 3), ButtonState.Normal);
                textRect.Width -= ButtonWidth;
            }

            string strText = type.Format(value);
            if (strText.Length == 0)
            {
                return;
            }
            if (horizontal == CellHorizontalAlignment.General)
            {
                horizontal = IsNumber(value) ? CellHorizontalAlignment.Right : CellHorizontalAlignment.Left;
            }

            Font font = m_sheet.Data.FontAt(cell);
            if (m_spread.AllowCellOverflow && horizontal == CellHorizontalAlignment.Left)
            {
                // Text runs on over the empty cells to its right.
                int iNeeded = (int)Math.Ceiling(g.MeasureString(strText, font).Width);
                int iSpan = cell != null ? cell.ColumnSpan : 1;
                for (int next = column + iSpan; next < m_sheet.ColumnCount && textRect.Width < iNeeded; next++)
                {
                    Cell neighbour = m_sheet.Data.FindCell(row, next);
                    if ((neighbour != null && neighbour.Value != null) || m_sheet.Data.SpanAt(row, next) != null)
                    {
                        break;
                    }
                    textRect.Width += ColumnWidth(next);
                }
            }

            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (SolidBrush brush = new SolidBrush(SystemColors.WindowText))
            {
                format.Alignment = horizontal == CellHorizontalAlignment.Right ? StringAlignment.Far : (horizontal == CellHorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near);
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.None;
                g.DrawString(strText, font, brush, textRect, format);
            }
        }

        private void PaintColumnHeader(Graphics g, List<int> lstColumns, Rectangle area)
        {
            SheetHeader header = m_sheet.ColumnHeader;
            if (!header.Visible)
            {
                return;
            }

            g.SetClip(new Rectangle(area.Left, 0, area.Width, area.Top));
            int y = 0;
            for (int r = 0; r < header.Area.RowCount; r++)
            {
                int iHeight = (int)header.Area.RowHeight(r);
                HashSet<Cell> setSpans = new HashSet<Cell>();
                foreach (int c in lstColumns)
                {
                    Cell span = header.Area.SpanAt(r, c);
                    if (span != null && !setSpans.Add(span))
                    {
                        continue;
                    }
                    int iFirst = span != null ? span.ColumnIndex : c;
                    int iWidth = 0;
                    for (int i = iFirst; i < Math.Min(iFirst + (span != null ? span.ColumnSpan : 1), m_sheet.ColumnCount); i++)
                    {
                        iWidth += ColumnWidth(i);
                    }

                    Cell cell = header.Area.FindCell(r, iFirst);
                    string strText = string.Empty;
                    if (cell != null && cell.Value != null)
                    {
                        strText = Convert.ToString(cell.Value, CultureInfo.CurrentCulture);
                    }
                    else if (r == header.Area.RowCount - 1)
                    {
                        Column column = m_sheet.Data.FindColumn(iFirst);
                        strText = column != null && column.Label != null ? column.Label : AutoText(header.AutoText, iFirst);
                    }
                    PaintHeaderCell(g, new Rectangle(ColumnLeft(iFirst), y, iWidth, iHeight), cell, strText);
                }
                y += iHeight;
            }
            g.ResetClip();
        }

        private void PaintRowHeader(Graphics g, List<int> lstRows, Rectangle area)
        {
            SheetHeader header = m_sheet.RowHeader;
            if (!header.Visible)
            {
                return;
            }

            g.SetClip(new Rectangle(0, area.Top, area.Left, area.Height));
            foreach (int r in lstRows)
            {
                int x = 0;
                for (int c = 0; c < header.Area.ColumnCount; c++)
                {
                    int iWidth = (int)header.Area.ColumnWidth(c);
                    Cell cell = header.Area.FindCell(r, c);
                    string strText = string.Empty;
                    if (cell != null && cell.Value != null)
                    {
                        strText = Convert.ToString(cell.Value, CultureInfo.CurrentCulture);
                    }
                    else if (c == header.Area.ColumnCount - 1)
                    {
                        strText = AutoText(header.AutoText, r);
                    }
                    PaintHeaderCell(g, new Rectangle(x, RowTop(r), iWidth, RowHeight(r)), cell, strText);
                    x += iWidth;
                }
            }
            g.ResetClip();
        }

        private void PaintHeaderCell(Graphics g, Rectangle rect, Cell cell, string strText)
        {
            g.FillRectangle(SystemBrushes.Control, rect);
            g.DrawLine(SystemPens.ControlDark, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
            g.DrawLine(SystemPens.ControlDark, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
            if (strText.Length == 0)
            {
                return;
            }

            CellHorizontalAlignment horizontal = cell != null ? cell.HorizontalAlignment : CellHorizontalAlignment.General;
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = horizontal == CellHorizontalAlignment.Left ? StringAlignment.Near : (horizontal == CellHorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Center);
                format.LineAlignment = StringAlignment.Center;
                g.DrawString(strText, m_sheet.Data.FontAt(cell), SystemBrushes.ControlText, Rectangle.Inflate(rect, -TextPadding, -1), format);
            }
        }

        /// <summary>
        /// Header text of a cell without a value: row numbers from 1, or column letters A, B, …,
        /// Z, AA, AB, ….
        /// </summary>
        private static string AutoText(HeaderAutoText enumAutoText, int index)
        {
            if (enumAutoText == HeaderAutoText.Numbers)
            {
                return (index + 1).ToString(CultureInfo.CurrentCulture);
            }
            if (enumAutoText == HeaderAutoText.Letters)
            {
                string strName = string.Empty;
                for (int i = index + 1; i > 0; i = (i - 1) / 26)
                {
                    strName = (char)('A' + (i - 1) % 26) + strName;
                }
                return strName;
            }
            return string.Empty;
        }

        private static bool IsNumber(object value)
        {
            return value is double || value is float || value is decimal || value is int || value is long || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte;
        }

        #endregion

        #region User input

        private int HitTest(Point point, out int row, out int column)
        {
            row = -1;
            column = -1;
            if (m_sheet == null)
            {
                return HitNone;
            }

            Rectangle area = DataArea;
            for (int r = m_iTopRow, y = area.Top; r < m_sheet.RowCount && y <= point.Y; y += RowHeight(r), r++)
            {
                if (point.Y < y + RowHeight(r))
                {
                    row = r;
                }
            }
            for (int c = m_iLeftColumn, x = area.Left; c < m_sheet.ColumnCount && x <= point.X; x += ColumnWidth(c), c++)
            {
                if (point.X < x + ColumnWidth(c))
                {
                    column = c;
                }
            }

            if (point.X >= area.Right || point.Y >= area.Bottom)
            {
                return HitNone;
            }
            if (point.X < area.Left)
            {
                return point.Y >= area.Top && row >= 0 ? HitRowHeader : HitNone;
            }
            if (point.Y < area.Top)
            {
                return column >= 0 ? HitColumnHeader : HitNone;
            }
            if (row < 0 || column < 0)
            {
                return HitNone;
            }

            Cell span = m_sheet.Data.SpanAt(row, column);
            if (span != null)
            {
                column = span.ColumnIndex;
            }
            return HitCell;
        }

        /// <summary>
        /// The resizable column whose right edge in the column header lies within 3 pixels of
        /// point, or -1.
        /// </summary>
        private int EdgeAt(Point point)
        {
            Rectangle area = DataArea;
            if (m_sheet == null || point.Y >= area.Top || point.X < area.Left)
            {
                return -1;
            }
            for (int c = m_iLeftColumn, x = area.Left; c < m_sheet.ColumnCount && x <= point.X + 3; c++)
            {
                x += ColumnWidth(c);
                if (ColumnWidth(c) > 0 && Math.Abs(point.X - x) <= 3)
                {
                    Column column = m_sheet.Data.FindColumn(c);
                    return m_sheet.Data.DefaultColumn.Resizable && (column == null || column.Resizable) ? c : -1;
                }
            }
            return -1;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            EndEdit(false);

            // A left press on a column's right edge in the column header starts widening it.
            m_iSizingColumn = e.Button == MouseButtons.Left ? EdgeAt(e.Location) : -1;
            if (m_iSizingColumn >= 0)
            {
                Capture = true;
                return;
            }

            int row;
            int column;
            int iHit = HitTest(e.Location, out row, out column);
            bool bShift = (ModifierKeys & Keys.Shift) == Keys.Shift;
            bool bControl = (ModifierKeys & Keys.Control) == Keys.Control;
            if (e.Button == MouseButtons.Right)
            {
                // A right click on a cell outside the selection selects that cell for the menu.
                if (iHit == HitCell && !m_sheet.IsSelected(row, column))
                {
                    m_sheet.SetActiveCell(row, column, true);
                }
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // In this stub, a left press only acts on the row header or a cell, so a click on a
            // column header selects nothing, unlike FarPoint Spread, which selects that column.
            if (iHit == HitRowHeader)
            {
                int iFirst = bShift ? m_sheet.ActiveRowIndex : row;
                if (!bControl)
                {
                    m_sheet.ClearSelections();
                }
                if (!bShift)
                {
                    m_sheet.ActiveRowIndex = row;
                    m_sheet.ActiveColumnIndex = m_iLeftColumn;
                }
                m_sheet.AddSelection(Math.Min(iFirst, row), -1, Math.Abs(row - iFirst) + 1, -1);
            }
            else if (iHit == HitCell)
            {
                if (bShift)
                {
                    int iRow = m_sheet.ActiveRowIndex;
                    int iColumn = m_sheet.ActiveColumnIndex;
                    m_sheet.ClearSelections();
                    m_sheet.AddSelection(Math.Min(iRow, row), Math.Min(iColumn, column), Math.Abs(row - iRow) + 1, Math.Abs(column - iColumn) + 1);
                    return;
                }
                if (bControl)
                {
                    m_sheet.ActiveRowIndex = row;
                    m_sheet.ActiveColumnIndex = column;
                    m_sheet.AddSelection(row, column, 1, 1);
                    return;
                }

                m_sheet.SetActiveCell(row, column, true);
                if (m_sheet.IsEditable(row, column))
                {
                    BaseCellType type = m_sheet.Data.CellTypeAt(row, column);
                    if (type is CheckBoxCellType)
                    {
                        ToggleCheckBox(row, column);
                    }
                    else if (type is ComboBoxCellType)
                    {
                        BeginEdit(row, column, null);
                        m_spread.OnButtonClicked(row, column);
                    }
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_iSizingColumn >= 0)
            {
                m_sheet.Columns[m_iSizingColumn].Width = Math.Max(1, e.X - ColumnLeft(m_iSizingColumn));
            }
            Cursor = m_iSizingColumn >= 0 || EdgeAt(e.Location) >= 0 ? Cursors.VSplit : null;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_iSizingColumn = -1;
            Capture = false;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row;
            int column;
            if (HitTest(e.Location, out row, out column) == HitCell && CanEditText(row, column))
            {
                BeginEdit(row, column, null);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (m_sheet != null)
            {
                EndEdit(false);
                m_iTopRow = Math.Max(0, m_iTopRow - e.Delta / 40);
                Sheet_Changed(this, e);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>
        /// Arrows move the active cell; F2 edits it; Space toggles a check box.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (m_sheet == null || m_sheet.RowCount == 0 || m_sheet.ColumnCount == 0)
            {
                return;
            }

            int row = m_sheet.ActiveRowIndex;
            int column = m_sheet.ActiveColumnIndex;
            // This stub moves the active cell only with the arrow keys, unlike FarPoint Spread,
            // which also moves it with Tab, Page Up and Page Down.
            switch (e.KeyCode)
            {
                case Keys.Up: row--; break;
                case Keys.Down: row++; break;
                case Keys.Left: column--; break;
                case Keys.Right: column++; break;
                case Keys.F2:
                    if (CanEditText(row, column))
                    {
                        BeginEdit(row, column, null);
                    }
                    return;
                case Keys.Space:
                    if (m_sheet.IsEditable(row, column) && m_sheet.Data.CellTypeAt(row, column) is CheckBoxCellType)
                    {
                        ToggleCheckBox(row, column);
                        e.Handled = true;
                    }
                    return;
                default:
                    return;
            }

            m_sheet.SetActiveCell(Math.Max(0, Math.Min(row, m_sheet.RowCount - 1)), Math.Max(0, Math.Min(column, m_sheet.ColumnCount - 1)), true);
            ShowActiveCell();
            e.Handled = true;
        }

        /// <summary>
        /// Typing on a text or number cell starts editing it with the typed character.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (m_sheet != null && !char.IsControl(e.KeyChar) && e.KeyChar != ' ' && CanEditText(m_sheet.ActiveRowIndex, m_sheet.ActiveColumnIndex))
            {
                BeginEdit(m_sheet.ActiveRowIndex, m_sheet.ActiveColumnIndex, e.KeyChar.ToString());
                e.Handled = true;
            }
        }

        private bool CanEditText(int row, int column)
        {
            if (row < 0 || row >= m_sheet.RowCount || column < 0 || column >= m_sheet.ColumnCount || !m_sheet.IsEditable(row, column))
            {
                return false;
            }
            BaseCellType type = m_sheet.Data.CellTypeAt(row, column);
            return !(type is CheckBoxCellType) && !(type is ComboBoxCellType);
        }

        private void ToggleCheckBox(int row, int column)
        {
            Cell cell = m_sheet.Cells[row, column];
            cell.Value = !CheckBoxCellType.IsChecked(cell.Value);
            m_spread.OnButtonClicked(row, column);
        }

        /// <summary>
        /// Opens an editor over the cell. Each change in it is written to the cell at once and
        /// raises EditChange; Escape puts the old value back, Enter or leaving the editor ends it.
        /// </summary>
        private void BeginEdit(int row, int column, string strTyped)
        {
            EndEdit(false);
            BaseCellType type = m_sheet.Data.CellTypeAt(row, column);
            Cell cell = m_sheet.Cells[row, column];
            m_iEditRow = row;
            m_iEditColumn = column;
            m_editValue = cell.Value;

            ComboBoxCellType comboType = type as ComboBoxCellType;
            ComboBox combo = null;
            Control editor;
            if (comboType != null)
            {
                combo = new ComboBox();
                combo.DropDownStyle = comboType.Editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
                combo.MaxDropDownItems = Math.Max(1, comboType.MaxDrop);
                combo.Items.AddRange(comboType.Items);
                combo.SelectedIndex = Array.IndexOf(comboType.Items, Convert.ToString(cell.Value, CultureInfo.CurrentCulture));
                if (comboType.Editable)
                {
                    combo.Text = Convert.ToString(cell.Value, CultureInfo.CurrentCulture);
                    combo.TextUpdate += (s, e) => EditorChanged(cell, combo.Text);
                }
                combo.SelectedIndexChanged += (s, e) => EditorChanged(cell, combo.SelectedItem);
                if (!comboType.Editable)
                {
                    // A list that closes has done its work: the chosen item is in the cell.
                    combo.DropDownClosed += (s, e) => BeginInvoke(new MethodInvoker(() => { if (m_editor == combo) EndEdit(false); }));
                }
                editor = combo;
            }
            else
            {
                TextBox text = new TextBox();
                text.BorderStyle = BorderStyle.None;
                if (strTyped == null)
                {
                    text.Text = type is NumberCellType && IsNumber(cell.Value) ? Convert.ToString(cell.Value, CultureInfo.CurrentCulture) : type.Format(cell.Value);
                }
                text.TextChanged += (s, e) => EditorChanged(cell, type.Parse(text.Text));
                if (strTyped != null)
                {
                    text.Text = strTyped;
                }
                text.SelectionStart = text.Text.Length;
                editor = text;
            }

            editor.Font = m_sheet.Data.FontAt(cell);
            Rectangle rect = Rectangle.Intersect(CellBounds(row, column), DataArea);
            if (combo == null)
            {
                // A borderless text box is one line high: it sits in the middle of the cell.
                rect = new Rectangle(rect.Left + TextPadding, rect.Top + Math.Max(0, (rect.Height - editor.Height) / 2), rect.Width - 2 * TextPadding, Math.Min(rect.Height, editor.Height));
            }
            editor.Bounds = rect;
            editor.KeyDown += Editor_KeyDown;
            editor.Leave += (s, e) => BeginInvoke(new MethodInvoker(() => { if (m_editor == editor) EndEdit(false); }));
            m_editor = editor;
            Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
            if (combo != null)
            {
                combo.DroppedDown = true;
            }
        }

        private void EditorChanged(Cell cell, object value)
        {
            cell.Value = value;
            m_spread.OnEditChange(m_iEditRow, m_iEditColumn);
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.Enter)
            {
                EndEdit(e.KeyCode == Keys.Escape);
                e.Handled = true;
            }
        }

        private void EndEdit(bool bCancel)
        {
            if (m_editor == null)
            {
                return;
            }

            Control editor = m_editor;
            m_editor = null;
            if (bCancel)
            {
                Cell cell = m_sheet.Cells[m_iEditRow, m_iEditColumn];
                if (!Equals(cell.Value, m_editValue))
                {
                    EditorChanged(cell, m_editValue);
                }
            }
            bool bFocused = editor.ContainsFocus;
            Controls.Remove(editor);
            editor.Dispose();
            if (bFocused)
            {
                Focus();
            }
            Invalidate();
        }

        #endregion
    }
}
