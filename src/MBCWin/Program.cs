using System;
using BRASATEC.Application;
using BRASATEC.Application.Licensing;
using BRASATEC.Forms.MBC;

namespace BRASATEC.MBCWin
{
    /// <summary>
    /// The program's start.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The arguments go to the main window: a project file to open, or "/trace".
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            return BRASATECApplication<MBCAppInfo, MBCv1License, LicenseManagerSingleton, IMBCSettings, ApplicationSettings, ApplicationForm>.Run(args, a => new ApplicationForm(a));
        }
    }
}
