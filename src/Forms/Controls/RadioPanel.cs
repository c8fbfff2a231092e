using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A GroupPanel whose header holds a radio button. Sibling RadioPanels (same parent) exclude
    /// each other: checking one unchecks the others, and each raises CheckedChanged.
    /// </summary>
    public class RadioPanel : HeaderButtonPanel
    {
        /// <summary>
        /// The x position the radio button is centred on.
        /// </summary>
        [DefaultValue(100)]
        public int RadioCenterOffset
        {
            get { return CenterOffset; }
            set { CenterOffset = value; }
        }

        protected override void DrawButton(Graphics g, Rectangle rc, ButtonState state)
        {
            ControlPaint.DrawRadioButton(g, rc, state);
        }

        protected override void OnButtonClick()
        {
            Checked = true;
        }

        /// <summary>
        /// The siblings are unchecked before this panel raises its own event.
        /// </summary>
        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && Parent != null)
            {
                foreach (Control ctl in Parent.Controls)
                {
                    RadioPanel rdp = ctl as RadioPanel;
                    if (rdp != null && rdp != this)
                        rdp.Checked = false;
                }
            }
            base.OnCheckedChanged(e);
        }
    }
}
