/*
 * Hosts a NumericUpDown on a tool strip and shows its decimal properties as ints. The getters
 * truncate by casting, so a Value of 2.7 set directly on the inner control reads back as 2. The
 * setters pass the int on, and the inner control's range rules still apply, so a Value outside
 * Minimum and Maximum throws.
 */
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A NumericUpDown on a tool strip, with whole-number Value, Increment, Minimum and Maximum.
    /// </summary>
    public class ToolStripNumericUpDown : ToolStripControlHost
    {
        public ToolStripNumericUpDown()
            : base(new NumericUpDown())
        {
        }

        public NumericUpDown NumericUpDown
        {
            get { return (NumericUpDown)Control; }
        }

        public int Value
        {
            get { return (int)NumericUpDown.Value; }
            set { NumericUpDown.Value = value; }
        }

        public int Increment
        {
            get { return (int)NumericUpDown.Increment; }
            set { NumericUpDown.Increment = value; }
        }

        public int Minimum
        {
            get { return (int)NumericUpDown.Minimum; }
            set { NumericUpDown.Minimum = value; }
        }

        public int Maximum
        {
            get { return (int)NumericUpDown.Maximum; }
            set { NumericUpDown.Maximum = value; }
        }
    }
}
