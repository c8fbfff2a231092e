using System;
using System.IO;
using System.Linq;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// Reads the licence file, which holds the registration server's response as XML.
    /// </summary>
    public static class LicenseFile
    {
        /// <summary>
        /// True only when the file holds a verified response with a signed, unexpired subscription
        /// to the product whose serial a signed registration lists; anything else is false.
        /// </summary>
        public static bool IsLicensed(string strFile, string strProductID)
        {
            if (!File.Exists(strFile))
            {
                return false;
            }

            try
            {
                return IsLicensed(RegistrationRequestResponse.FromXmlString(File.ReadAllText(strFile)), strProductID);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True only for a verified response with a signed, unexpired subscription to the product
        /// whose serial a signed registration lists.
        /// </summary>
        public static bool IsLicensed(RegistrationRequestResponse response, string strProductID)
        {
            if (!response.Success || !response.Verify() || response.RegistrationResponses == null || response.SubscriptionResponses == null)
            {
                return false;
            }

            try
            {
                // IsValid is false for a missing, empty or wrong signature.
                Registration.RegisteredSerialInfo[] aSerials = response.RegistrationResponses
                    .Select(Registration.FromString)
                    .Where(r => r != null && r.IsValid)
                    .SelectMany(r => r.RegisteredSerials)
                    .ToArray();

                return response.SubscriptionResponses
                    .Select(LicenseSubscription.FromXmlString)
                    .Any(s => s != null && s.IsValid && s.ProductID == strProductID && s.Expiration > DateTime.Now
                        && aSerials.Any(r => r.ProductID == s.ProductID && r.Serial == s.Serial));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
