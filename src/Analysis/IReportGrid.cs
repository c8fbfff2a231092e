/*
 * Declares a grid report writer with a precision, clearing, tabs, cell writes with alignment, font
 * and cell styles, line feeds, and begin and finish calls.
 */
using System.Drawing;

namespace BRASATEC.Analysis
{
    public interface IReportGrid
    {
        int Precision { get; }
        void Clear();
        void BeginWriting(bool bAddTab, string strTitle = "");
        void AddTab(string strTitle = "");
        void Write(object obj, StringAlignment alignment = StringAlignment.Near, FontStyle fstyle = FontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None);
        void Write();
        void LineFeed(int iNumRows = 1);
        void FinishedWriting();
    }
}
