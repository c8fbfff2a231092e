// Stand-in for FarPoint.Win.Spread.DrawingSpace.IEmbeddedControlSupport (outside spreadsheet grid library, served by no registry).
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// Implemented by a control placed on a sheet with SheetView.AddControl: how the sheet may
    /// activate, move and size it, and how to draw it into a cell rectangle.
    /// </summary>
    public interface IEmbeddedControlSupport
    {
        ChildActivationPolicy ActivationPolicy { get; set; }
        Moving CanMove { get; set; }
        Sizing CanSize { get; set; }
        void ControlPaint(Graphics g, Rectangle r, Appearance appearance, object value, bool bSelected, bool bLocked, float fZoomFactor);
    }
}
