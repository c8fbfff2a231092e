using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A GroupPanel whose header holds a check box; a click in the header toggles it.
    /// </summary>
    public class CheckBoxPanel : HeaderButtonPanel
    {
        /// <summary>
        /// The x position the check box is centred on.
        /// </summary>
        [DefaultValue(100)]
        public int CheckBoxCenterOffset
        {
            get { return CenterOffset; }
            set { CenterOffset = value; }
        }

        protected override void DrawButton(Graphics g, Rectangle rc, ButtonState state)
        {
            ControlPaint.DrawCheckBox(g, rc, state);
        }

        protected override void OnButtonClick()
        {
            Checked = !Checked;
        }
    }
}
