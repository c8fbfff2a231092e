using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BRASATEC.Application
{
    /// <summary>
    /// Keeps the recently used files, newest first, as the items of a menu.
    /// </summary>
    public class MRUMenuManager
    {
        private readonly List<string> lstFiles = new List<string>();
        private Action<string> fnClicked;
        private ToolStripMenuItem menuRecent;

        public int MaxMRUEntries { get; set; } = 10;

        /// <summary>
        /// Takes the stored list (newest first), skipping empty entries, and fills the menu.
        /// </summary>
        public void Initialize(Action<string> fnClicked, ToolStripMenuItem menuRecent, string[] astrFiles)
        {
            this.fnClicked = fnClicked;
            this.menuRecent = menuRecent;

            this.lstFiles.Clear();
            if (astrFiles != null)
            {
                for (int i = astrFiles.Length - 1; i >= 0; i--)
                {
                    if (!string.IsNullOrEmpty(astrFiles[i]))
                    {
                        this.Add(astrFiles[i]);
                    }
                }
            }

            this.UpdateMenu();
        }

        /// <summary>
        /// Puts the file first, dropping an older entry for it and the oldest beyond the limit.
        /// </summary>
        public void Add(string strFile)
        {
            this.lstFiles.RemoveAll(f => string.Compare(f, strFile, true) == 0);
            this.lstFiles.Insert(0, strFile);

            if (this.lstFiles.Count > this.MaxMRUEntries)
            {
                this.lstFiles.RemoveRange(this.MaxMRUEntries, this.lstFiles.Count - this.MaxMRUEntries);
            }

            this.UpdateMenu();
        }

        public void Remove(string strFile)
        {
            this.lstFiles.RemoveAll(f => string.Compare(f, strFile, true) == 0);
            this.UpdateMenu();
        }

        /// <summary>
        /// The files, newest first.
        /// </summary>
        public string[] GetFileList()
        {
            return this.lstFiles.ToArray();
        }

        private void UpdateMenu()
        {
            if (this.menuRecent == null)
            {
                return;
            }

            this.menuRecent.DropDownItems.Clear();
            for (int i = 0; i < this.lstFiles.Count; i++)
            {
                string strFile = this.lstFiles[i];
                this.menuRecent.DropDownItems.Add(string.Format("&{0} {1}", i + 1, strFile), null, (o, e) => this.fnClicked(strFile));
            }

            this.menuRecent.Enabled = this.lstFiles.Count > 0;
        }
    }
}
