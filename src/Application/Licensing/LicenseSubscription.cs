using System;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// This represents a concrete product license, not a license type.  A concrete product license specifically
    /// defines a product, a serial number, and a product expiration date.
    /// 
    /// Example License:
    /// <PRODUCT ID="BRASATEC040">
    ///     <SERIAL>Value</SERIAL>
    ///     <EXPIRATION>Value</EXPIRATION>
    /// </PRODUCT>
    /// 
    /// The <PRODUCT> ID attribute is simply a reference to a <PRODUCT> in the user's ProgramInformation.xml file.
    /// It has no control over the license serial or extended expiration.
    /// </summary>
    public class LicenseSubscription : System.IEquatable<LicenseSubscription>
    {
        #region " Members "

            #region " Definitions "
            /// <summary>
            /// Specifically labels the product defined in the product information file.
            /// </summary>
            public string ProductID { get; set; }

            /// <summary>
            /// The concrete product licensing number.  This cannot be blank.
            /// </summary>
            public string Serial { get; set; }

            /// <summary>
            /// This is the last computing date the product was used.  It is a fail-safe security check against the user
            /// changing the licensing date forward.
            /// </summary>
            public System.DateTime LastChecked { get; set; }

            /// <summary>
            /// The calculated expiration date for the license in date, hours, minutes, and seconds format.
            /// </summary>
            public System.DateTime Expiration { get; set; }

            /// <summary>
            /// The Signature is a user specific (machine) encrypted string that the RSA checker encodes with
            /// the private key.  The public key to decrypt this is available where this is used.
            /// </summary>
            public string Signature { get; set; }

            #endregion

        #endregion

        #region " Read-only Properties "

            /// <summary>
            /// Validates the signature of a registration.
            /// </summary>
            /// <returns>True if the signature is valid</returns>
            [XmlIgnore]
            internal bool IsValid
            {
                get
                {
                    // A subscription without a serial is never valid, whatever its signature says.
                    if (string.IsNullOrEmpty(this.Serial))
                        return false;

                    // make sure we have something valid to verify
                    if (string.IsNullOrEmpty(this.Signature))
                        return false;

                    // Verify the data.
                    bool status = true;
                    RSACryptoServiceProvider RSAalgorithm = BRASATECSignatureKey.PublicKey;
                    try
                    {
                        // The signed text is ToString(), so any change to its fields, order, date
                        // formats or line endings invalidates every signature already issued.
                        byte[] originalData = System.Text.Encoding.UTF8.GetBytes(ToString());
                        // A Signature that is not valid Base64 throws here and is reported as
                        // invalid by the catch below.
                        byte[] signedData = System.Convert.FromBase64String(this.Signature);
                        SHA1Managed Hash = new SHA1Managed();
                        // The SHA1 digest is what was signed; passing null as the hash name lets
                        // VerifyHash treat it as SHA1.
                        byte[] hashedData = Hash.ComputeHash(originalData);
                        status = RSAalgorithm.VerifyHash(hashedData, null, signedData);
                    }
                    catch (System.Exception)
                    {
                        // Any failure while verifying, including a malformed signature, counts as
                        // an invalid license rather than an exception for the caller.
                        status = false;
                    }
                    finally
                    {
                        // Clear releases the key object handed out by PublicKey, so each check
                        // needs its own instance from that property.
                        RSAalgorithm.Clear();
                    }

                    // return
                    return status;
                }
            }
        #endregion

        #region " Static Methods "

            /// <summary>
            /// Static instance to create a license subscription from an XML string.
            /// </summary>
            /// <param name="strSubscription">A valid XML string containing a subscription</param>
            /// <returns>A LicenseSubscription class.</returns>
            internal static LicenseSubscription FromXmlString(string strSubscription)
            {
                using (StringReader objSR = new StringReader(strSubscription))
                {
                    // An empty default namespace keeps elements unqualified, matching what
                    // ToXmlString writes.
                    XmlSerializer objSerializer = new XmlSerializer(typeof(LicenseSubscription), "");
                    // The "as" cast yields null instead of throwing if the root does not map to
                    // LicenseSubscription; malformed XML still throws.
                    LicenseSubscription objSub = objSerializer.Deserialize(objSR) as LicenseSubscription;
                    return objSub;
                }
            }

            /// <summary>
            /// Static instance to create an XML string from a license subscription.
            /// </summary>
            /// <param name="sub">The license subscription to serialize as a backup string for auto updates.</param>
            /// <returns>An XML string containing the Subscription</returns>
            internal static string ToXmlString(LicenseSubscription sub)
            {
                using (StringWriter objSR = new StringWriter())
                {
                    XmlSerializer objSerializer = new XmlSerializer(typeof(LicenseSubscription), "");
                    objSerializer.Serialize(objSR, sub);
                    string strXml = objSR.ToString();
                    // StringWriter always reports UTF-16, so the declaration is rewritten to UTF-8
                    // for when the text is saved as UTF-8.
                    strXml = strXml.Replace("<?xml version=\"1.0\" encoding=\"utf-16\"?>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                    return strXml;
                }
            }

            /// <summary>
            /// Create an XML string out of the current subscription.
            /// </summary>
            /// <returns>An XML string containing the Subscription</returns>
            internal string ToXmlString()
            {
                return LicenseSubscription.ToXmlString(this);
            }
            
        #endregion

        #region " Overrides "

            /// <summary>
            /// The string form of the subscription contains the Product ID, Serial Number, Last Checked date and the Expiration.  
            /// This defines what makes an active license a unique license.
            /// </summary>
            /// <returns>A valid string representation for the subscription</returns>
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(this.ProductID);
                sb.AppendLine(this.Serial);
                // "u" gives a sortable universal form ending in Z, and "s" gives the ISO form
                // without a zone; both are culture-independent so the signed text is the same on
                // every machine.
                sb.AppendLine(this.LastChecked.ToString("u"));
                sb.AppendLine(this.Expiration.ToString("s"));
                // AppendLine uses the platform newline, so carriage returns are stripped to leave
                // plain "\n" separators, for example "ID\nSERIAL\n2020-01-02
                // 03:04:05Z\n2021-01-01T00:00:00\n".
                sb.Replace("\r", "");
                return sb.ToString();
            }

            /// <summary>
            /// This will implement the equals operator for this class
            /// </summary>
            /// <param name="other">The other subscription to compare for unique fields</param>
            /// <returns>True if equal (not including the lastDateChecked, which is assumed to be the current date [definitely should be])</returns>
            public bool Equals(LicenseSubscription other)
            {
                // Comparisons are ordinal-style and case-sensitive; LastChecked is deliberately
                // left out so the same license checked on different days still matches. A null
                // other throws.
                if (String.Compare(this.ProductID, other.ProductID, false) != 0)
                    return false;

                if (String.Compare(this.Serial, other.Serial, false) != 0)
                    return false;

                // Expiration must match exactly, down to the tick.
                if (this.Expiration != other.Expiration)
                    return false;

                return true;
            }
        #endregion
    }
}
