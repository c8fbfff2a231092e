namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// Where the licensing web pages are.
    /// </summary>
    public static class LicensingServicesLocator
    {
        /// <summary>
        /// The page for registering by hand; the same address ManualRegistrationForm shows when
        /// it cannot open a browser.
        /// </summary>
        public const string ManualRegistrationPage = "http://www.registration.example/userregistration.aspx";
    }
}
