// Stand-in for FarPoint.Win.Spread.EditorNotifyEventArgs (outside spreadsheet grid library, served by no registry).
using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The cell whose editor changed or whose button was clicked.
    /// </summary>
    public class EditorNotifyEventArgs : EventArgs
    {
        public EditorNotifyEventArgs(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }
        public int Column { get; }
    }
}
