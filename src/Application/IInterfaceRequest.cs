using System.Windows.Forms;

namespace BRASATEC.Application
{
    /// <summary>
    /// Asks the user a question on behalf of non-UI code.
    /// </summary>
    public interface IInterfaceRequest
    {
        DialogResult Request(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
