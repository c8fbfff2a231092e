using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A page of a TabStrip; Title is the text on its tab.
    /// </summary>
    public class TabStripItem : Panel
    {
        private string m_strTitle = string.Empty;

        public string Title
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value ?? string.Empty;
                if (Parent != null)
                    Parent.Invalidate();
            }
        }
    }
}
