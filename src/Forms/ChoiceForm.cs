/*
 * Shows a dialog with one auto-sized button per option under a wrapping description; clicking a
 * button records its index in Choice and closes the dialog with OK. The Description setter moves
 * the button panel below the label as it is then sized, so the panel's position follows the latest
 * description text.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms
{
    /// <summary>
    /// Asks the user to pick one of several options, one button each.
    /// </summary>
    public class ChoiceForm : Form
    {
        private readonly Label lblDescription = new Label();
        private readonly FlowLayoutPanel pnlOptions = new FlowLayoutPanel();

        public ChoiceForm()
        {
            this.Choice = -1;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Padding = new Padding(10);

            this.lblDescription.AutoSize = true;
            // Width 400 caps the auto-sized label so long text wraps; height 0 leaves its height
            // unbounded.
            this.lblDescription.MaximumSize = new Size(400, 0);
            this.lblDescription.Location = new Point(10, 10);

            this.pnlOptions.AutoSize = true;
            this.pnlOptions.Location = new Point(10, 40);

            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pnlOptions);
        }

        public string Caption
        {
            set { this.Text = value; }
        }

        public string Description
        {
            set
            {
                this.lblDescription.Text = value;
                // Bottom is read after the text is set, so the panel sits 10 pixels under the
                // label's new height; a label ending at y 40 puts the buttons at y 50.
                this.pnlOptions.Top = this.lblDescription.Bottom + 10;
            }
        }

        public string[] Options
        {
            set
            {
                // Old buttons are removed first, so setting Options again replaces the list
                // instead of appending to it.
                this.pnlOptions.Controls.Clear();
                for (int i = 0; i < value.Length; i++)
                {
                    // Copied on each pass so every click handler captures its own index rather
                    // than the shared loop variable, which would end at value.Length.
                    int iOption = i;
                    Button btn = new Button { Text = value[i], AutoSize = true };
                    btn.Click += (o, e) =>
                    {
                        this.Choice = iOption;
                        // Setting DialogResult on a form shown modally closes it.
                        this.DialogResult = DialogResult.OK;
                    };
                    this.pnlOptions.Controls.Add(btn);
                }
            }
        }

        /// <summary>
        /// The index of the option picked; -1 when the dialog was closed without one.
        /// </summary>
        public int Choice { get; private set; }
    }
}
