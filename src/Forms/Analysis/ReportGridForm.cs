/*
 * Hosts a report grid docked to fill the window and passes each IReportGrid member straight to it,
 * so writing to this form writes to that grid. Calls follow the grid's order: BeginWriting,
 * optionally AddTab, then Write and LineFeed, and finally FinishedWriting.
 */
using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Analysis;

namespace BRASATEC.Forms.Analysis
{
    public partial class ReportGridForm : Form, IReportGrid
    {
        public ReportGridForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading or setting the digit count goes to the grid, which uses it to format later
        /// double and float writes.
        /// </summary>
        public int Precision
        {
            get
            {
                return gridReport.Precision;
            }

            set
            {
                gridReport.Precision = value;
            }
        }

        public void Clear()
        {
            gridReport.Clear();
        }

        public void BeginWriting(bool bAddTab, string strTitle = "")
        {
            gridReport.BeginWriting(bAddTab, strTitle);
        }

        public void AddTab(string strTitle = "")
        {
            gridReport.AddTab(strTitle);
        }

        public void Write(object obj, StringAlignment alignment = StringAlignment.Near, FontStyle fstyle = FontStyle.Regular, ReportGridCellStyles cstyle = ReportGridCellStyles.None)
        {
            gridReport.Write(obj, alignment, fstyle, cstyle);
        }

        public void Write()
        {
            gridReport.Write();
        }

        public void LineFeed(int iNumRows = 1)
        {
            gridReport.LineFeed(iNumRows);
        }

        public void FinishedWriting()
        {
            gridReport.FinishedWriting();
        }
    }
}
