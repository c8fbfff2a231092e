// Stand-in for FarPoint.Win.Spread.SheetView (outside spreadsheet grid library, served by no registry).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// One sheet of an FpSpread: its cells with their headers, the active cell, the selections
    /// and the controls placed on it. A new sheet has no rows or columns; writing a cell grows it.
    /// </summary>
    public class SheetView : ISupportInitialize
    {
        private const float DefaultRowHeight = 20;
        private const float DefaultColumnWidth = 60;
        private const float DefaultRowHeaderWidth = 40;

        private CellArea m_data;
        private string m_strSheetName;
        private Color m_grayAreaBackColor;
        private int m_iActiveRow;
        private int m_iActiveColumn;
        private GridLine m_horizontalGridLine;
        private GridLine m_verticalGridLine;
        private List<CellRange> m_lstSelections;

        public SheetView()
        {
            Initialize();
        }

        internal FpSpread Owner { get; set; }
        /// <summary>
        /// Raised when anything the grid draws has changed.
        /// </summary>
        internal event EventHandler Changed;
        /// <summary>
        /// Raised when a control was placed on the sheet or taken off it.
        /// </summary>
        internal event EventHandler ControlsChanged;
        internal List<EmbeddedControl> EmbeddedControls { get; } = new List<EmbeddedControl>();
        /// <summary>
        /// Relationship id of the worksheet this sheet was read from in the owner's Excel file.
        /// </summary>
        internal string PartId { get; set; }
        internal CellArea Data
        {
            get { return m_data; }
        }

        internal Font OwnerFont
        {
            get { return Owner != null ? Owner.Font : Control.DefaultFont; }
        }

        public string SheetName
        {
            get { return m_strSheetName; }
            set
            {
                m_strSheetName = value;
                if (Owner != null)
                {
                    Owner.OnSheetNameChanged();
                }
            }
        }

        /// <summary>
        /// While true, Locked cells cannot be edited.
        /// </summary>
        public bool Protect { get; set; }
        public bool AutoCalculation { get; set; }
        public bool AutoUpdateNotes { get; set; }
        public bool AutoGenerateColumns { get; set; }
        public int FrozenColumnCount { get; set; }
        public bool ShowRowSelector { get; set; }
        public ReferenceStyle ReferenceStyle { get; set; }
        public SheetSkin ActiveSkin { get; set; }
        /// <summary>
        /// ReadOnly lets the user select cells but edit none.
        /// </summary>
        public OperationMode OperationMode { get; set; }

        /// <summary>
        /// Colour of the area beyond the last row and column.
        /// </summary>
        public Color GrayAreaBackColor
        {
            get { return m_grayAreaBackColor; }
            set { m_grayAreaBackColor = value; OnChanged(); }
        }

        public GridLine HorizontalGridLine
        {
            get { return m_horizontalGridLine; }
            set { m_horizontalGridLine = value; OnChanged(); }
        }

        public GridLine VerticalGridLine
        {
            get { return m_verticalGridLine; }
            set { m_verticalGridLine = value; OnChanged(); }
        }

        public int RowCount
        {
            get { return m_data.RowCount; }
            set
            {
                m_data.SetRowCount(value);
                RowHeader.Area.SetRowCount(value);
                OnChanged();
            }
        }

        public int ColumnCount
        {
            get { return m_data.ColumnCount; }
            set
            {
                m_data.SetColumnCount(value);
                ColumnHeader.Area.SetColumnCount(value);
                OnChanged();
            }
        }

        public int ActiveRowIndex
        {
            get { return m_iActiveRow; }
            set { m_iActiveRow = value; OnChanged(); }
        }

        public int ActiveColumnIndex
        {
            get { return m_iActiveColumn; }
            set { m_iActiveColumn = value; OnChanged(); }
        }

        public Cell ActiveCell
        {
            get { return m_data.GetCell(m_iActiveRow, m_iActiveColumn); }
        }

        public Cells Cells { get; private set; }
        public Rows Rows { get; private set; }
        public Columns Columns { get; private set; }
        public SheetHeader ColumnHeader { get; private set; }
        public SheetHeader RowHeader { get; private set; }
        public SheetHeader ColumnFooter { get; private set; }
        public SheetHeader SheetCorner { get; private set; }
        /// <summary>
        /// Cell type and alignment of the cells that set none themselves, nor their column.
        /// </summary>
        public NamedStyle DefaultStyle { get; private set; }
        public NamedStyle SheetCornerStyle { get; private set; }
        public NamedStyle ColumnFooterSheetCornerStyle { get; private set; }

        /// <summary>
        /// Makes the cell at (row, column) cover columnCount columns. The callers span one row.
        /// </summary>
        public void AddSpanCell(int row, int column, int rowCount, int columnCount)
        {
            m_data.GetCell(row, column).ColumnSpan = columnCount;
        }

        /// <summary>
        /// The size the cell's content needs with its font.
        /// </summary>
        public Size GetPreferredCellSize(int row, int column)
        {
            return m_data.PreferredSize(row, column);
        }

        /// <summary>
        /// The height the row's content needs. The two options the callers pass (both false)
        /// do not change how it is measured.
        /// </summary>
        public float GetPreferredRowHeight(int row, bool bOption1, bool bOption2)
        {
            return m_data.PreferredRowHeight(row);
        }

        /// <summary>
        /// Draws border's line around the outside of range: each cell on an edge of the range
        /// gets that side added to the sides it already has.
        /// </summary>
        public void SetOutlineBorder(CellRange range, LineBorder border)
        {
            int iLastRow = range.Row + range.RowCount - 1;
            int iLastColumn = range.Column + range.ColumnCount - 1;
            for (int r = range.Row; r <= iLastRow; r++)
            {
                for (int c = range.Column; c <= iLastColumn; c++)
                {
                    bool bLeft = c == range.Column;
                    bool bTop = r == range.Row;
                    bool bRight = c == iLastColumn;
                    bool bBottom = r == iLastRow;
                    if (!(bLeft || bTop || bRight || bBottom))
                    {
                        continue;
                    }

                    Cell cell = m_data.GetCell(r, c);
                    LineBorder old = cell.Border;
                    if (old != null)
                    {
                        bLeft |= old.Left;
                        bTop |= old.Top;
                        bRight |= old.Right;
                        bBottom |= old.Bottom;
                    }
                    cell.Border = new LineBorder(border.Color, border.Thickness, bLeft, bTop, bRight, bBottom);
                }
            }
        }

        /// <summary>
        /// A copy of the sheet with its cells, rows, columns, headers and settings; controls
        /// placed on the sheet stay with the original.
        /// </summary>
        public SheetView Clone()
        {
            SheetView sheet = new SheetView();
            sheet.SetAreas(m_data.Clone(sheet), ColumnHeader.CopyTo(ColumnHeader.Area.Clone(sheet)), RowHeader.CopyTo(RowHeader.Area.Clone(sheet)),
                ColumnFooter.CopyTo(ColumnFooter.Area.Clone(sheet)), SheetCorner.CopyTo(SheetCorner.Area.Clone(sheet)));
            sheet.m_strSheetName = m_strSheetName;
            sheet.Protect = Protect;
            sheet.OperationMode = OperationMode;
            sheet.m_grayAreaBackColor = m_grayAreaBackColor;
            sheet.m_horizontalGridLine = m_horizontalGridLine;
            sheet.m_verticalGridLine = m_verticalGridLine;
            sheet.m_iActiveRow = m_iActiveRow;
            sheet.m_iActiveColumn = m_iActiveColumn;
            sheet.m_lstSelections = new List<CellRange>(m_lstSelections);
            sheet.DefaultStyle = DefaultStyle.Copy();
            return sheet;
        }

        public CellRange[] GetSelections()
        {
            return m_lstSelections.ToArray();
        }

        /// <summary>
        /// Adds a selected block; a column of -1 selects whole rows. Blocks inside it are dropped,
        /// so no cell is listed twice.
        /// </summary>
        public void AddSelection(int row, int column, int rowCount, int columnCount)
        {
            CellRange range = new CellRange(row, column, rowCount, columnCount);
            m_lstSelections.RemoveAll(r => range.Contains(r.Row, r.Column) && range.Contains(r.Row + r.RowCount - 1, r.Column + r.ColumnCount - 1));
            m_lstSelections.Add(range);
            OnChanged();
        }

        /// <summary>
        /// Moves the active cell; with clearSelection the selection becomes that cell alone.
        /// </summary>
        public void SetActiveCell(int row, int column, bool clearSelection)
        {
            m_iActiveRow = row;
            m_iActiveColumn = column;
            if (clearSelection)
            {
                m_lstSelections.Clear();
                m_lstSelections.Add(new CellRange(row, column, 1, 1));
            }
            OnChanged();
        }

        /// <summary>
        /// Places control on the sheet, x and y pixels right of and below the top-left corner of
        /// the cell at (row, column); it scrolls with that cell.
        /// </summary>
        public void AddControl(Control control, int row, int column, int x, int y)
        {
            EmbeddedControls.Add(new EmbeddedControl(control, row, column, x, y));
            ControlsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void RemoveControl(Control control)
        {
            EmbeddedControls.RemoveAll(e => e.Control == control);
            ControlsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void ClearControls()
        {
            EmbeddedControls.Clear();
            ControlsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Empties the sheet and puts every setting back to that of a new sheet.
        /// </summary>
        public void Reset()
        {
            Initialize();
            OnChanged();
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Grows the sheet to at least iRows rows and iColumns columns.
        /// </summary>
        internal void Grow(int iRows, int iColumns)
        {
            if (iRows > RowCount)
            {
                RowCount = iRows;
            }
            if (iColumns > ColumnCount)
            {
                ColumnCount = iColumns;
            }
        }

        internal void ClearSelections()
        {
            m_lstSelections.Clear();
        }

        internal bool IsSelected(int row, int column)
        {
            return m_lstSelections.Exists(r => r.Contains(row, column));
        }

        /// <summary>
        /// True when the user may edit the cell.
        /// </summary>
        internal bool IsEditable(int row, int column)
        {
            Cell cell = m_data.FindCell(row, column);
            return OperationMode != OperationMode.ReadOnly && !(Protect && (cell == null || cell.Locked));
        }

        private void Initialize()
        {
            CellArea data = new CellArea(this, true, 0, 0, DefaultRowHeight, DefaultColumnWidth);
            CellArea columnHeader = new CellArea(this, false, 1, 0, DefaultRowHeight, DefaultColumnWidth);
            CellArea columnFooter = new CellArea(this, false, 0, 0, DefaultRowHeight, DefaultColumnWidth);
            SetAreas(data, new SheetHeader(columnHeader, HeaderAutoText.Letters), new SheetHeader(new CellArea(this, false, 0, 1, DefaultRowHeight, DefaultRowHeaderWidth), HeaderAutoText.Numbers),
                new SheetHeader(columnFooter, HeaderAutoText.Blank), new SheetHeader(new CellArea(this, false, 1, 1, DefaultRowHeight, DefaultRowHeaderWidth), HeaderAutoText.Blank));
            m_strSheetName = string.Empty;
            Protect = true;
            OperationMode = OperationMode.Normal;
            m_grayAreaBackColor = SystemColors.AppWorkspace;
            m_horizontalGridLine = new GridLine(GridLineType.Flat);
            m_verticalGridLine = new GridLine(GridLineType.Flat);
            m_iActiveRow = 0;
            m_iActiveColumn = 0;
            m_lstSelections = new List<CellRange>();
            DefaultStyle = new NamedStyle("DataAreaDefault");
            SheetCornerStyle = new NamedStyle("CornerDefault");
            ColumnFooterSheetCornerStyle = new NamedStyle("CornerFooterDefault");
        }

        private void SetAreas(CellArea data, SheetHeader columnHeader, SheetHeader rowHeader, SheetHeader columnFooter, SheetHeader sheetCorner)
        {
            m_data = data;
            columnHeader.Area.WidthSource = data;
            ColumnHeader = columnHeader;
            RowHeader = rowHeader;
            ColumnFooter = columnFooter;
            SheetCorner = sheetCorner;
            Cells = new Cells(data);
            Rows = new Rows(data);
            Columns = new Columns(data);
        }
    }
}
