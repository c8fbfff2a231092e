/*
 * Opens the license manager form with no owner window whenever the manager is asked to display
 * itself.
 */
namespace BRASATEC.Application.Licensing
{
	public class LicenseManagerSingleton : ILicenseManager
	{
		public override void DisplayManager()
		{
			LicenseManagerApp.DisplayLicenseManagerForm(null);
		}
	}
}
