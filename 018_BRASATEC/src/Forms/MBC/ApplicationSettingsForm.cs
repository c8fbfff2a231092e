using System.Drawing;
using System.Windows.Forms;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.MBCWin;

namespace BRASATEC.Forms.MBC
{
    /// <summary>
    /// Edits the application settings in a property grid; they are saved when the program closes.
    /// </summary>
    public class ApplicationSettingsForm : Form
    {
        public ApplicationSettingsForm()
        {
            this.Text = "Preferences";
            this.ClientSize = new Size(420, 400);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;

            PropertyGrid grid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            grid.SelectedObject = BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.AppSettings;

            Button btnClose = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };

            this.Controls.Add(grid);
            this.Controls.Add(btnClose);
            this.CancelButton = btnClose;
        }
    }
}
