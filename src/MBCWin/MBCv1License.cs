using System;
using BRASATEC.Application.Licensing;
using BRASATEC.MBC.Project;

namespace BRASATEC.MBCWin
{
    /// <summary>
    /// The MBC version 1 licence: Demo, with the demo respondent limit, unless the licence file
    /// verifies.
    /// </summary>
    public class MBCv1License : ILicenseInfo
    {
        public LicenseTypes LicenseType { get; private set; } = LicenseTypes.Demo;

        public void Load(string strLicenseFile, string strProductID)
        {
            this.LicenseType = LicenseFile.IsLicensed(strLicenseFile, strProductID) ? LicenseTypes.Full : LicenseTypes.Demo;
        }

        /// <summary>
        /// The only limit is "MaxRespondents".
        /// </summary>
        public int GetLimit(string strLimit)
        {
            if (strLimit != "MaxRespondents")
            {
                throw new ArgumentException("Unknown licence limit: " + strLimit);
            }

            return this.LicenseType == LicenseTypes.Demo ? MBCLimits_v1_0_0.MaxDemoRespondents : int.MaxValue;
        }
    }
}
