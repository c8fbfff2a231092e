namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// A product licence: its type, read from the licence file, and its limits.
    /// </summary>
    public interface ILicenseInfo : ILicense
    {
        LicenseTypes LicenseType { get; }

        /// <summary>
        /// Decides the licence type from the licence file; Demo when it is missing or does not verify.
        /// </summary>
        void Load(string strLicenseFile, string strProductID);
    }
}
