using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BRASATEC.Forms
{
    /// <summary>
    /// Lets the user check some of the given options. Set Text, OptionHeader and Options before
    /// showing it; after OK, SelectedOptions holds the checked ones in list order.
    /// </summary>
    public class ApplyToSelectedForm : Form
    {
        private ListView lvOptions;
        private ColumnHeader colOption;
        private Button btOK;
        private Button btCancel;

        public ApplyToSelectedForm()
        {
            // Sized first, so the anchored controls keep the bounds given below.
            ClientSize = new System.Drawing.Size(314, 277);
            lvOptions = new ListView() { Name = "lvOptions", View = View.Details, CheckBoxes = true, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            colOption = new ColumnHeader() { Width = 260 };
            lvOptions.Columns.Add(colOption);
            lvOptions.SetBounds(12, 12, 290, 220);
            lvOptions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            btOK = new Button() { Name = "btOK", Text = "OK", DialogResult = DialogResult.OK };
            btOK.SetBounds(146, 242, 75, 23);
            btCancel = new Button() { Name = "btCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            btCancel.SetBounds(227, 242, 75, 23);
            btOK.Anchor = btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Controls.AddRange(new Control[] { lvOptions, btOK, btCancel });
            AcceptButton = btOK;
            CancelButton = btCancel;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// The heading of the option column.
        /// </summary>
        public string OptionHeader
        {
            get { return colOption.Text; }
            set { colOption.Text = value; }
        }

        /// <summary>
        /// Setting it replaces the list; every option starts unchecked.
        /// </summary>
        public string[] Options
        {
            get { return lvOptions.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }
            set
            {
                lvOptions.Items.Clear();
                foreach (string str in value)
                {
                    lvOptions.Items.Add(str);
                }
            }
        }

        public IEnumerable<string> SelectedOptions
        {
            get { return lvOptions.Items.Cast<ListViewItem>().Where(i => i.Checked).Select(i => i.Text).ToArray(); }
        }
    }
}
