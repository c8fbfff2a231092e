// Part of the stand-in for the outside spreadsheet grid library (FarPoint.Win.Spread, served by no
// registry): a control placed on a sheet with SheetView.AddControl.
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A control on a sheet and where it sits: X and Y pixels from the top-left corner of the cell
    /// at (Row, Column).
    /// </summary>
    internal sealed class EmbeddedControl
    {
        internal EmbeddedControl(Control control, int row, int column, int x, int y)
        {
            Control = control;
            Row = row;
            Column = column;
            X = x;
            Y = y;
        }

        internal Control Control { get; }
        internal int Row { get; }
        internal int Column { get; }
        internal int X { get; }
        internal int Y { get; }
    }
}
