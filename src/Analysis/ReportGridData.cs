/*
 * Collects report output as grid cells keyed by row and column, placed by a cursor. Write stores a
 * cell with its data and styling at the cursor and moves one column right; the parameterless Write
 * skips a column and leaves no cell; LineFeed(n) moves n rows down and back to column 0.
 * BeginWriting and Clear empty the grid and reset the cursor to (0, 0).
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BRASATEC.Analysis
{
    public class ReportGridData : IReportGrid
    {
        public class ReportGridCell
        {
            public int Row { get; set; }
            public int Column { get; set; }
            public object Data { get; set; }
            public StringAlignment Alignment { get; set; }
            public FontStyle FontStyle { get; set; }
            public ReportGridCellStyles CellStyle { get; set; }
        }

        MultikeyDictionary<int, ReportGridCell> dicCells = new MultikeyDictionary<int, ReportGridCell>(2);

        public IEnumerable<ReportGridCell> Cells { get { return dicCells.Values; } }

        /// <summary>
        /// Fixed at 5 whatever the grid holds.
        /// </summary>
        public int Precision
        {
            get { return 5; }
        }

        int col = 0;
        int row = 0;

        public void Clear()
        {
            dicCells.Clear();

            col = 0;
            row = 0;
        }

        public void BeginWriting(bool bAddTab, string strTitle = "")
        {
            Clear();
        }

        public void AddTab(string strTitle = "")
        {
            throw new NotImplementedException();
        }

        public void Write(object obj, StringAlignment alignment = StringAlignment.Near, FontStyle fstyle = FontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None)
        {
            dicCells[row, col] = new ReportGridCell() { Row = row, Column = col, Data = obj, Alignment = alignment, FontStyle = fstyle, CellStyle = cstyle };

            col++;
        }

        public void Write()
        {
            col++;
        }

        /// <summary>
        /// Write, Write, LineFeed(2), Write places cells at (0,0), (0,1) and (2,0).
        /// </summary>
        public void LineFeed(int iNumRows = 1)
        {
            row += iNumRows;
            col = 0;
        }

        public void FinishedWriting()
        {
        }
    }
}
