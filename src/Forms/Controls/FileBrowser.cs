using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using BRASATEC.Application;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A file name box with a Browse button. The name is checked as it changes and shown in the
    /// error colour, with the reason as a tool tip, while it is not valid.
    /// </summary>
    [DefaultEvent("FileNameChanged")]
    public class FileBrowser : UserControl
    {
        private readonly TextBox txtFileName = new TextBox();
        private readonly Button btBrowse = new Button();
        private readonly Button btMenu = new Button();
        private readonly ToolTip tipError = new ToolTip();

        private string strBrowseButtonText = "Browse...";
        private string strFileFilter = string.Empty;
        private string strDefaultFolder = string.Empty;
        private string strBrowseDialogTitle = string.Empty;
        private string strFileNotFoundText = "The file does not exist.";
        private string strInvalidExtensionText = "The file does not have a correct extension.";
        private string strInvalidCharactersText = "The filename has invalid characters.";
        private Color crError = Color.Red;
        private Color crText = SystemColors.WindowText;
        private bool bFileMustExist = true;

        /// <summary>
        /// Raised with the new name whenever the text changes, also when FileName is set in code.
        /// </summary>
        public event FileOperationHandler FileNameChanged;

        /// <summary>
        /// Clicks on the file name box reach the subscribers too.
        /// </summary>
        public new event MouseEventHandler MouseClick
        {
            add
            {
                base.MouseClick += value;
                txtFileName.MouseClick += value;
            }
            remove
            {
                base.MouseClick -= value;
                txtFileName.MouseClick -= value;
            }
        }

        public FileBrowser()
        {
            // Docking runs from the last control added: the menu button is rightmost, Browse to
            // its left, and the text box fills the rest.
            txtFileName.Dock = DockStyle.Fill;
            btBrowse.Dock = DockStyle.Right;
            btBrowse.Width = 75;
            btMenu.Dock = DockStyle.Right;
            btMenu.Width = 16;
            btMenu.Visible = false;
            Controls.Add(txtFileName);
            Controls.Add(btBrowse);
            Controls.Add(btMenu);
            Size = new Size(600, 20);

            txtFileName.TextChanged += txtFileName_TextChanged;
            btBrowse.Click += delegate { Browse(); };
            btBrowse.Paint += btBrowse_Paint;
            btMenu.Click += btMenu_Click;
            btMenu.Paint += btMenu_Paint;
        }

        #region Properties

        public string FileName
        {
            get { return txtFileName.Text; }
            set { txtFileName.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// A name is valid when it is not empty, has no illegal characters, has an extension the
        /// FileFilter lists, and (with FileMustExist) names an existing file.
        /// </summary>
        [Browsable(false)]
        public bool IsValid
        {
            get { return txtFileName.Text.Length > 0 && GetError() == null; }
        }

        /// <summary>
        /// An open-file-dialog filter, e.g. "CSV Files (*.csv)|*.csv"; empty allows any extension.
        /// </summary>
        public string FileFilter
        {
            get { return strFileFilter; }
            set { strFileFilter = value ?? string.Empty; ShowState(); }
        }

        /// <summary>
        /// The folder the browse dialog opens in when the current name has none.
        /// </summary>
        public string DefaultFolder
        {
            get { return strDefaultFolder; }
            set { strDefaultFolder = value ?? string.Empty; }
        }

        public string BrowseButtonText
        {
            get { return strBrowseButtonText; }
            set { strBrowseButtonText = value; btBrowse.Invalidate(); }
        }

        public string BrowseDialogTitle
        {
            get { return strBrowseDialogTitle; }
            set { strBrowseDialogTitle = value ?? string.Empty; }
        }

        public string FileNotFoundText
        {
            get { return strFileNotFoundText; }
            set { strFileNotFoundText = value; ShowState(); }
        }

        public string InvalidExtensionText
        {
            get { return strInvalidExtensionText; }
            set { strInvalidExtensionText = value; ShowState(); }
        }

        public string InvalidCharactersText
        {
            get { return strInvalidCharactersText; }
            set { strInvalidCharactersText = value; ShowState(); }
        }

        public Color ErrorColor
        {
            get { return crError; }
            set { crError = value; ShowState(); }
        }

        public Color TextColor
        {
            get { return crText; }
            set { crText = value; ShowState(); }
        }

        [DefaultValue(true)]
        public bool FileMustExist
        {
            get { return bFileMustExist; }
            set { bFileMustExist = value; ShowState(); }
        }

        /// <summary>
        /// Shows a drop-down button beside Browse that opens the control's ContextMenuStrip.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowContextMenuSplit
        {
            get { return btMenu.Visible; }
            set { btMenu.Visible = value; }
        }

        #endregion

        /// <summary>
        /// Lets the user pick a file; OK sets FileName. The dialog starts in the current file's
        /// folder if it exists, otherwise in DefaultFolder.
        /// </summary>
        public void Browse()
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = strFileFilter;
                dlg.Title = strBrowseDialogTitle;
                dlg.CheckFileExists = bFileMustExist;
                dlg.InitialDirectory = strDefaultFolder;
                if (txtFileName.Text.Length > 0 && !HasInvalidCharacters(txtFileName.Text))
                {
                    string strFolder = Path.GetDirectoryName(txtFileName.Text);
                    if (Directory.Exists(strFolder))
                        dlg.InitialDirectory = strFolder;
                    dlg.FileName = Path.GetFileName(txtFileName.Text);
                }
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    FileName = dlg.FileName;
            }
        }

        /// <summary>
        /// The reason the name is not valid, or null. An empty name has no message.
        /// </summary>
        private string GetError()
        {
            string strFile = txtFileName.Text;
            if (strFile.Length == 0)
                return string.Empty;
            if (HasInvalidCharacters(strFile))
                return strInvalidCharactersText;
            if (!HasFilterExtension(strFile))
                return strInvalidExtensionText;
            if (bFileMustExist && !File.Exists(strFile))
                return strFileNotFoundText;
            return null;
        }

        private static bool HasInvalidCharacters(string strFile)
        {
            return strFile.IndexOfAny(Path.GetInvalidPathChars()) >= 0
                || Path.GetFileName(strFile).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0;
        }

        /// <summary>
        /// The patterns are every second part of the filter; "*" or "*.*" accept any name.
        /// </summary>
        private bool HasFilterExtension(string strFile)
        {
            string[] astrParts = strFileFilter.Split('|');
            if (astrParts.Length < 2)
                return true;
            string strExtension = Path.GetExtension(strFile);
            for (int i = 1; i < astrParts.Length; i += 2)
            {
                foreach (string strPattern in astrParts[i].Split(';'))
                {
                    string str = strPattern.Trim();
                    if (str == "*" || str == "*.*"
                        || string.Equals(Path.GetExtension(str), strExtension, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        private void ShowState()
        {
            string strError = GetError();
            txtFileName.ForeColor = string.IsNullOrEmpty(strError) ? crText : crError;
            tipError.SetToolTip(txtFileName, strError ?? string.Empty);
        }

        private void txtFileName_TextChanged(object sender, EventArgs e)
        {
            ShowState();
            if (FileNameChanged != null)
                FileNameChanged(txtFileName.Text);
        }

        private void btMenu_Click(object sender, EventArgs e)
        {
            if (ContextMenuStrip != null)
                ContextMenuStrip.Show(btMenu, new Point(0, btMenu.Height));
        }

        /// <summary>
        /// The caption is drawn here because Mono leaves the text off buttons under 23 pixels high.
        /// </summary>
        private void btBrowse_Paint(object sender, PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, strBrowseButtonText, Font, btBrowse.ClientRectangle,
                Enabled ? SystemColors.ControlText : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
        }

        private void btMenu_Paint(object sender, PaintEventArgs e)
        {
            int iX = btMenu.Width / 2, iY = btMenu.Height / 2 - 1;
            e.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(iX - 3, iY), new Point(iX + 4, iY), new Point(iX, iY + 4) });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tipError.Dispose();
            base.Dispose(disposing);
        }
    }
}
