/*
 * Fills a spreadsheet control with report output, either through a cursor-driven writer or by
 * copying prepared data. Callers start with BeginWriting, which hides the grid and clears its
 * sheets and can add a tab. Each Write places a value at the active cell and moves one column
 * right, LineFeed moves down and back to column zero, and AddTab starts another sheet. Merged rows
 * and the auto widths and heights requested while writing are collected in per-sheet fields. They
 * are applied only when a sheet is closed, by AddTab or FinishedWriting, and FinishedWriting then
 * shows the grid on its first tab.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using FarPoint.Win;
using FarPoint.Win.Spread;
using BRASATEC.Analysis;

namespace BRASATEC.Forms.Controls.Analysis
{
    /// <summary>
    /// Grid that displays written report data across one or more tabs.
    /// </summary>
    public partial class ReportGrid : UserControl, IReportGrid
    {
        /// <summary>
        /// Stored apart from the number format. A change rebuilds the format, so later double and
        /// float writes use the new digit count, while cells already written keep their text.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Precision
        {
            get
            {
                return iPrecision;
            }

            set
            {
                // An equal value is ignored, so nfi is rebuilt only on a real change.
                if (value != iPrecision)
                {
                    iPrecision = value;

                    // The culture's number format is cloned so its decimal digits can be set
                    // without touching the culture object itself. For example, precision 3 makes a
                    // later write of 2.5 appear as 2.500 in that culture's notation.
                    nfi = (NumberFormatInfo)locale.NumberFormat.Clone();
                    nfi.NumberDecimalDigits = iPrecision;
                }
            }
        }

        /// <summary>
        /// Counts one per sheet, covering every tab added since the last clear.
        /// </summary>
        public int TabCount
        {
            get
            {
                return gridReport.Sheets.Count;
            }
        }

        /// <summary>
        /// AddTab reads these four settings only when it creates a sheet. Changing them does not
        /// alter existing sheets, and DuplicateData ignores them.
        /// </summary>
        [DefaultValue(true)]
        public bool ShowRowHeader { get; set; }
        [DefaultValue(true)]
        public bool ShowColumnHeader { get; set; }
        [DefaultValue(typeof(HeaderAutoText), "Blank")]
        public HeaderAutoText ColumnHeaderAutoText { get; set; }
        [DefaultValue(typeof(HeaderAutoText), "Blank")]
        public HeaderAutoText RowHeaderAutoText { get; set; }

        /// <summary>
        /// Format used for double and float values; Precision and Initialize replace it.
        /// </summary>
        private NumberFormatInfo nfi;
        /// <summary>
        /// Maps a column index to the largest preferred cell width seen in that column on the
        /// current sheet. It is written back when the sheet is closed.
        /// </summary>
        private Dictionary<int, int> dicAutoWidthColumns = new Dictionary<int, int>();
        /// <summary>
        /// Maps a row index to the largest preferred cell height seen in that row on the current
        /// sheet.
        /// </summary>
        private Dictionary<int, int> dicAutoHeightRows = new Dictionary<int, int>();
        /// <summary>
        /// Rows whose cells are joined into one span across the sheet when it is closed.
        /// </summary>
        private List<int> lstMergedRows = new List<int>();

        private int iPrecision = 2;
        private System.Globalization.CultureInfo locale = System.Globalization.CultureInfo.CurrentCulture;

        /// <summary>
        /// The header defaults are assigned here to match the DefaultValue attributes, since those
        /// attributes do not set any value themselves.
        /// </summary>
        public ReportGrid()
        {
            InitializeComponent();

            ShowRowHeader = true;
            ShowColumnHeader = true;
            RowHeaderAutoText = HeaderAutoText.Blank;
            ColumnHeaderAutoText = HeaderAutoText.Blank;
        }

        /// <summary>
        /// Switches the culture used for number text and rebuilds the format at the current
        /// precision. Unlike the Precision setter, it always rebuilds.
        /// </summary>
        public void Initialize(CultureInfo locale)
        {
            this.locale = locale;
            nfi = (NumberFormatInfo)this.locale.NumberFormat.Clone();
            nfi.NumberDecimalDigits = iPrecision;
        }

        /// <summary>
        /// Reorders sheets by index within the control.
        /// </summary>
        public void MoveTab(int oldidx, int newidx)
        {
            gridReport.Sheets.Move(oldidx, newidx);
        }

        public void SetActiveSheet(int idx)
        {
            gridReport.ActiveSheetIndex = idx;
        }

        /// <summary>
        /// Writes all sheets to an Excel file at the given path, using the NoFormulas save flag.
        /// </summary>
        public void SaveExcel(string strFile)
        {
            gridReport.SaveExcel(strFile, FarPoint.Excel.ExcelSaveFlags.NoFormulas);
        }

        /// <summary>
        /// Replaces this grid's sheets with clones of the other grid's sheets, copies its overflow
        /// setting and shows the first sheet. The pending merge and size fields are left as they
        /// are.
        /// </summary>
        public void DuplicateData(ReportGrid grid)
        {
            gridReport.Sheets.Clear();
            foreach (SheetView sheet in grid.gridReport.Sheets)
            {
                var clone = sheet.Clone();
                gridReport.Sheets.Add(clone);
            }

            gridReport.AllowCellOverflow = grid.gridReport.AllowCellOverflow;
            gridReport.ActiveSheetIndex = 0;
            gridReport.Visible = true;
        }

        /// <summary>
        /// Builds a single sheet from a prepared cell list, placing each cell at its own row and
        /// column instead of at the cursor. The sheet starts with 10 columns of width 120 and grows
        /// as the cells require, and the grid stays hidden while it is filled.
        /// </summary>
        public void DuplicateData(ReportGridData grid)
        {
            gridReport.Sheets.Clear();
            gridReport.AllowCellOverflow = false;
            gridReport.Visible = false;
            gridReport.Sheets.Clear();

            // add default tab with nice configured settings
            SheetView sheet = new SheetView();
            // The sheet is untitled, shows no row header and draws no grid lines, whatever the
            // header properties used by AddTab say.
            sheet.SheetName = String.Empty;
            sheet.DefaultStyle.VerticalAlignment = CellVerticalAlignment.Center;
            sheet.GrayAreaBackColor = SystemColors.AppWorkspace;
            sheet.AutoUpdateNotes = false;
            sheet.AutoCalculation = false;
            sheet.Protect = false;
            sheet.ColumnHeader.AutoText = HeaderAutoText.Blank;
            sheet.RowHeader.Visible = false;
            sheet.HorizontalGridLine = new GridLine(GridLineType.None);
            sheet.VerticalGridLine = new GridLine(GridLineType.None);
            gridReport.Sheets.Add(sheet);
            gridReport.ActiveSheet = sheet;

            // default all columns
            gridReport.ActiveSheet.RowCount = 1;
            gridReport.ActiveSheet.ColumnCount = 10;
            gridReport.ActiveSheet.ActiveRowIndex = 0;
            gridReport.ActiveSheet.ActiveColumnIndex = 0;
            for (int i = 0; i < gridReport.ActiveSheet.ColumnCount; i++)
            {
                gridReport.ActiveSheet.Columns[i].Width = 120;
            }

            // Entries left from earlier writing are dropped, so only this data's merges and sizes
            // are applied.
            dicAutoWidthColumns.Clear();
            dicAutoHeightRows.Clear();
            lstMergedRows.Clear();

            foreach (var cell in grid.Cells)
            {
                // adjust column and row count depending on how many we need
                if (cell.Column + 1 > gridReport.ActiveSheet.ColumnCount)
                {
                    gridReport.ActiveSheet.ColumnCount = cell.Column + 1;
                }

                if (cell.Row + 1 > gridReport.ActiveSheet.RowCount)
                {
                    gridReport.ActiveSheet.RowCount = cell.Row + 1;
                }

                // write cell
                Write(cell.Row, cell.Column, cell.Data, cell.Alignment, cell.FontStyle, cell.CellStyle);
            }

            // merge if necessary
            foreach (var row in lstMergedRows)
            {
                // Each marked row becomes one span from column 0 across the full column count.
                gridReport.ActiveSheet.AddSpanCell(row, 0, 1, gridReport.ActiveSheet.ColumnCount);
            }

            // do any of the columns need to be adjusted?
            foreach (var column in dicAutoWidthColumns.Keys)
            {
                // Auto widths replace the 120 default only in columns that had an AutoWidth cell.
                gridReport.ActiveSheet.Columns[column].Width = dicAutoWidthColumns[column];
            }

            // do any of the rows need to be adjusted?
            foreach (var row in dicAutoHeightRows.Keys)
            {
                gridReport.ActiveSheet.Rows[row].Height = dicAutoHeightRows[row];
            }

            // Overflow is turned back on and the grid is shown only after all layout is set.
            gridReport.AllowCellOverflow = true;
            gridReport.ActiveSheetIndex = 0;
            gridReport.Visible = true;
        }

        /// <summary>
        /// Writes at an explicit position without moving the active cell; DuplicateData uses it.
        /// Merges and auto sizes are recorded here, not applied.
        /// </summary>
        private void Write(int row, int col, object obj, System.Drawing.StringAlignment alignment, System.Drawing.FontStyle fstyle, ReportGridCellStyles cstyle)
        {
            Cell currentCell = gridReport.ActiveSheet.Cells[row, col];

            currentCell.Value = obj;
            // Floating values become fixed-point text with nfi's digit count, so 3.14159 at
            // precision 2 gives 3.14. Any other object is stored unchanged.
            if (obj is double)
            {
                double num = (double)obj;
                currentCell.Value = num.ToString("F", nfi);
            }
            else if (obj is float)
            {
                float num = (float)obj;
                currentCell.Value = num.ToString("F", nfi);
            }
            else
            {
                currentCell.Value = obj;
            }

            // Near maps to left, Center to center and Far to right. Any other value leaves the
            // cell's alignment as it was.
            switch (alignment)
            {
                case System.Drawing.StringAlignment.Near: currentCell.HorizontalAlignment = CellHorizontalAlignment.Left; break;
                case System.Drawing.StringAlignment.Center: currentCell.HorizontalAlignment = CellHorizontalAlignment.Center; break;
                case System.Drawing.StringAlignment.Far: currentCell.HorizontalAlignment = CellHorizontalAlignment.Right; break;
            }

            // Keeps the grid's font family and size and changes only the style.
            currentCell.Font = new Font(gridReport.Font, fstyle);

            if ((cstyle & ReportGridCellStyles.RowCellsMerged) == ReportGridCellStyles.RowCellsMerged)
            {
                lstMergedRows.Add(row);
            }

            // The size is measured after the value and font are set, so it reflects the final
            // text. The column keeps the largest width seen: cells wanting 80 and 150 leave 150.
            if ((cstyle & ReportGridCellStyles.AutoWidth) == ReportGridCellStyles.AutoWidth)
            {
                var size = gridReport.ActiveSheet.GetPreferredCellSize(row, col);

                if (dicAutoWidthColumns.ContainsKey(col))
                {
                    dicAutoWidthColumns[col] = Math.Max(dicAutoWidthColumns[col], size.Width);
                }
                else
                {
                    dicAutoWidthColumns[col] = size.Width;
                }
            }

            // A row keeps the largest preferred height across its cells in the same way.
            if ((cstyle & ReportGridCellStyles.AutoHeight) == ReportGridCellStyles.AutoHeight)
            {
                var size = gridReport.ActiveSheet.GetPreferredCellSize(row, col);

                if (dicAutoHeightRows.ContainsKey(row))
                {
                    dicAutoHeightRows[row] = Math.Max(dicAutoHeightRows[row], size.Height);
                }
                else
                {
                    dicAutoHeightRows[row] = size.Height;
                }
            }

            // check styles for any borders
            bool bLeftBorder = (cstyle & ReportGridCellStyles.LeftBorder) == ReportGridCellStyles.LeftBorder;
            bool bRightBorder = (cstyle & ReportGridCellStyles.RightBorder) == ReportGridCellStyles.RightBorder;
            bool bTopBorder = (cstyle & ReportGridCellStyles.TopBorder) == ReportGridCellStyles.TopBorder;
            bool bBottomBorder = (cstyle & ReportGridCellStyles.BottomBorder) == ReportGridCellStyles.BottomBorder;

            // A border is set only when at least one side flag is present. LineBorder takes the
            // sides in left, top, right, bottom order.
            if (bLeftBorder || bRightBorder || bTopBorder || bBottomBorder)
            {
                currentCell.Border = new LineBorder(Color.Black, 1, bLeftBorder, bTopBorder, bRightBorder, bBottomBorder);
            }
        }

        /// <summary>
        /// Removes every sheet but leaves the pending merge and size fields as they are.
        /// </summary>
        public void Clear()
        {
            gridReport.Sheets.Clear();
        }

        /// <summary>
        /// Must come before Write and LineFeed, which use the active sheet; without bAddTab the
        /// caller must call AddTab first. Overflow stays off and the grid hidden until
        /// FinishedWriting.
        /// </summary>
        public void BeginWriting(bool bAddTab, string strTitle = "")
        {
            gridReport.AllowCellOverflow = false;
            gridReport.Visible = false;
            gridReport.Sheets.Clear();

            if (bAddTab)
            {
                AddTab(strTitle);
            }
        }

        public void AddTab(string strTitle = "")
        {
            // The current sheet is closed first by applying its pending merges and sizes. The
            // fields holding them are reset below for the new sheet, so this step must come before
            // that reset.
            if (gridReport.ActiveSheet != null)
            {
                // merge
                foreach (var row in lstMergedRows)
                {
                    gridReport.ActiveSheet.AddSpanCell(row, 0, 1, gridReport.ActiveSheet.ColumnCount);
                }

                // do any of the columns need to be adjusted?
                foreach (var column in dicAutoWidthColumns.Keys)
                {
                    gridReport.ActiveSheet.Columns[column].Width = dicAutoWidthColumns[column];
                }

                // do any of the rows need to be adjusted?
                foreach (var row in dicAutoHeightRows.Keys)
                {
                    gridReport.ActiveSheet.Rows[row].Height = dicAutoHeightRows[row];
                }
            }

            // Header visibility and auto text come from the four header properties.
            SheetView sheet = new SheetView();
            sheet.SheetName = strTitle;
            sheet.DefaultStyle.VerticalAlignment = CellVerticalAlignment.Center;
            sheet.GrayAreaBackColor = SystemColors.AppWorkspace;
            sheet.AutoUpdateNotes = false;
            sheet.AutoCalculation = false;
            sheet.Protect = false;
            sheet.ColumnHeader.AutoText = ColumnHeaderAutoText;
            sheet.RowHeader.AutoText = RowHeaderAutoText;
            sheet.RowHeader.Visible = ShowRowHeader;
            sheet.ColumnHeader.Visible = ShowColumnHeader;
            gridReport.Sheets.Add(sheet);
            gridReport.ActiveSheet = sheet;

            // A fresh sheet is one cell with the cursor at row 0, column 0. Write and LineFeed
            // grow it from there.
            gridReport.ActiveSheet.RowCount = 1;
            gridReport.ActiveSheet.ColumnCount = 1;
            gridReport.ActiveSheet.ActiveRowIndex = 0;
            gridReport.ActiveSheet.ActiveColumnIndex = 0;

            dicAutoWidthColumns.Clear();
            dicAutoHeightRows.Clear();
            lstMergedRows.Clear();
        }

        /// <summary>
        /// Writes at the active cell, then moves one column right through Write(). Formatting,
        /// merge marks, auto sizes and borders follow the same rules as the positional overload.
        /// </summary>
        public void Write(object obj, System.Drawing.StringAlignment alignment = System.Drawing.StringAlignment.Near, System.Drawing.FontStyle fstyle = System.Drawing.FontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None)
        {
            Cell currentCell = gridReport.ActiveSheet.ActiveCell;

            currentCell.Value = obj;
            if (obj is double)
            {
                double num = (double)obj;
                currentCell.Value = num.ToString("F", nfi);
            }
            else if (obj is float)
            {
                float num = (float)obj;
                currentCell.Value = num.ToString("F", nfi);
            }
            else
            {
                currentCell.Value = obj;
            }

            // The indices are read before the cursor moves, so merges and sizes attach to the cell
            // just written.
            int iRow = gridReport.ActiveSheet.ActiveRowIndex;
            int iCol = gridReport.ActiveSheet.ActiveColumnIndex;
 
            switch (alignment)
            {
                case System.Drawing.StringAlignment.Near: currentCell.HorizontalAlignment = CellHorizontalAlignment.Left; break;
                case System.Drawing.StringAlignment.Center: currentCell.HorizontalAlignment = CellHorizontalAlignment.Center; break;
                case System.Drawing.StringAlignment.Far: currentCell.HorizontalAlignment = CellHorizontalAlignment.Right; break;
            }

            currentCell.Font = new Font(gridReport.Font, fstyle);

            if ((cstyle & ReportGridCellStyles.RowCellsMerged) == ReportGridCellStyles.RowCellsMerged)
            {
                lstMergedRows.Add(iRow);
            }

            if ((cstyle & ReportGridCellStyles.AutoWidth) == ReportGridCellStyles.AutoWidth)
            {
                var size = gridReport.ActiveSheet.GetPreferredCellSize(iRow, iCol);

                if (dicAutoWidthColumns.ContainsKey(iCol))
                {
                    dicAutoWidthColumns[iCol] = Math.Max(dicAutoWidthColumns[iCol], size.Width);
                }
                else
                {
                    dicAutoWidthColumns[iCol] = size.Width;
                }
            }

            if ((cstyle & ReportGridCellStyles.AutoHeight) == ReportGridCellStyles.AutoHeight)
            {
                var size = gridReport.ActiveSheet.GetPreferredCellSize(iRow, iCol);

                if (dicAutoHeightRows.ContainsKey(iRow))
                {
                    dicAutoHeightRows[iRow] = Math.Max(dicAutoHeightRows[iRow], size.Height);
                }
                else
                {
                    dicAutoHeightRows[iRow] = size.Height;
                }
            }

            // check styles for any borders
            bool bLeftBorder = (cstyle & ReportGridCellStyles.LeftBorder) == ReportGridCellStyles.LeftBorder;
            bool bRightBorder = (cstyle & ReportGridCellStyles.RightBorder) == ReportGridCellStyles.RightBorder;
            bool bTopBorder = (cstyle & ReportGridCellStyles.TopBorder) == ReportGridCellStyles.TopBorder;
            bool bBottomBorder = (cstyle & ReportGridCellStyles.BottomBorder) == ReportGridCellStyles.BottomBorder;

            if (bLeftBorder || bRightBorder || bTopBorder || bBottomBorder)
            {
                gridReport.ActiveSheet.ActiveCell.Border = new LineBorder(Color.Black, 1, bLeftBorder, bTopBorder, bRightBorder, bBottomBorder);
            }

            Write();
        }

        /// <summary>
        /// Moves the cursor one column right, first adding a column when the cursor sits on the
        /// last one, so a column always exists at the cursor. For example, ColumnCount 1 at column
        /// 0 becomes ColumnCount 2 at column 1. Called on its own, it leaves an empty cell.
        /// </summary>
        public void Write()
        {
            if (gridReport.ActiveSheet.ColumnCount == gridReport.ActiveSheet.ActiveColumnIndex + 1)
            {
                gridReport.ActiveSheet.ColumnCount++;
            }

            gridReport.ActiveSheet.ActiveColumnIndex++;

            // Pending window messages are processed after each step so the application keeps
            // responding during long writes.
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Adds iNumRows rows, moves the cursor down by the same number and returns it to column 0.
        /// For example, RowCount 1 at row 0 with iNumRows 2 becomes RowCount 3 at row 2, leaving
        /// row 1 blank.
        /// </summary>
        public void LineFeed(int iNumRows = 1)
        {
            gridReport.ActiveSheet.RowCount += iNumRows;
            gridReport.ActiveSheet.ActiveRowIndex += iNumRows;
            gridReport.ActiveSheet.ActiveColumnIndex = 0;

            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Closes the active sheet the same way AddTab closes the previous one, then turns overflow
        /// back on and shows the grid on its first tab. Earlier tabs were already closed by AddTab.
        /// </summary>
        public void FinishedWriting()
        {
            foreach (var row in lstMergedRows)
            {
                // The span includes the trailing empty column that Write keeps after the cursor.
                gridReport.ActiveSheet.AddSpanCell(row, 0, 1, gridReport.ActiveSheet.ColumnCount);
            }

            // do any of the columns need to be adjusted?
            foreach (var column in dicAutoWidthColumns.Keys)
            {
                gridReport.ActiveSheet.Columns[column].Width = dicAutoWidthColumns[column];
            }

            // do any of the rows need to be adjusted?
            foreach (var row in dicAutoHeightRows.Keys)
            {
                gridReport.ActiveSheet.Rows[row].Height = dicAutoHeightRows[row];
            }

            gridReport.AllowCellOverflow = true;
            gridReport.ActiveSheetIndex = 0;
            gridReport.Visible = true;
        }
    }
}
