using System.Windows.Forms;

namespace BRASATEC.Application
{
    /// <summary>
    /// Remembers the bounds and window state of forms.
    /// </summary>
    public interface IFormStateManager
    {
        /// <summary>
        /// Restores the form's state when it loads and saves it when it closes.
        /// </summary>
        void Attach(Form form);

        void Restore(Form form);
        void Save(Form form);
    }
}
