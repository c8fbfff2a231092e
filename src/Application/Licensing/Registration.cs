using System;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;

namespace BRASATEC.Application.Licensing
{
    /// <summary>
    /// This is the main registration class.  This keeps track of the product information (not exactly the same as 
    /// a subscription because you may not have a license, you could need a trial).  This information is
    /// used in conjunction with the subscription information, it has its own signature, so that
    /// it can't be tampered.
    /// </summary>
    public class Registration
    {
        #region " Members "

            /// <summary>
            /// A string containing the text from the data signed.  This confirms 
            /// contact information.
            /// </summary>
            [XmlIgnore]
            internal string Email 
            { 
                get 
                {
                    // Without Data there is no purchaser, so an empty string is returned instead
                    // of throwing.
                    if (this.Data == null || this.Data.Length == 0)
                        return string.Empty;

                    // Data is Base64 of UTF-8 text whose first line is the purchaser; invalid
                    // Base64 throws here.
                    string strData = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(this.Data));
                    string[] strLines = strData.Split('\n');
                    // Splitting only on '\n' leaves a trailing '\r' when the text used CRLF line
                    // endings.
                    return strLines[0];
                }
            }

            /// <summary>
            /// This property tells us what date the registration was issued on, and 
            /// can therefore do an expiration type check.  The date is signed too.
            /// </summary>
            [XmlIgnore]
            internal DateTime Date
            {
                get
                {
                    // Without Data the date is MaxValue, so an issue-date check compares against
                    // the latest possible date.
                    if (this.Data == null || this.Data.Length == 0)
                        return DateTime.MaxValue;

                    string strData = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(this.Data));
                    string[] strLines = strData.Split('\n');
                    // The second line is parsed with en-US rules so a date like "March 05, 2012"
                    // reads the same on every machine; too few lines or an unparsable date throws.
                    return DateTime.Parse(strLines[1], System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
                }
            }

            /// <summary>
            /// Nested class to contain serial/id information
            /// </summary>
            public class RegisteredSerialInfo
            {
                /// <summary>
                /// The product id
                /// </summary>
                public string ProductID { get; set; }
                
                /// <summary>
                /// The serial code
                /// </summary>
                public string Serial { get; set; }
            }

            /// <summary>
            /// Gets the array containing the serials that are registered to this machine.
            /// </summary>
            [XmlIgnore]
            internal RegisteredSerialInfo[] RegisteredSerials
            {
                get
                {
                    // Null rather than an empty array when Data is absent; callers must check for
                    // both.
                    if (this.Data == null || this.Data.Length == 0)
                        return null;

                    string strData = System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(this.Data));
                    // Splitting on both '\n' and '\r' with empty entries removed handles either
                    // line ending and ignores blank lines.
                    string[] fields = strData.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

                    // The first two lines are the purchaser and the date, so fewer than two lines
                    // makes this length negative and throws.
                    RegisteredSerialInfo[] rsiResult = new RegisteredSerialInfo[fields.Length - 2];
                    for (int i = 0; i < fields.Length - 2; i++)
                    {
                        // Each remaining line must be "ProductID,Serial"; any extra comma rejects
                        // the whole registration.
                        string[] splitten = fields[i + 2].Split(',');
                        if (splitten.Length != 2)
                            throw new Exception("The registration is invalid.");

                        rsiResult[i] = new RegisteredSerialInfo() { ProductID = splitten[0], Serial = splitten[1] };
                    }

                    return rsiResult;
                }
            }
        #endregion

        #region " Read-Only Properties "

            /// <summary>
            /// Validates the signature of a registration.
            /// </summary>
            /// <returns>True if the signature is valid</returns>
            [XmlIgnore]
            internal bool IsValid
            {
                get
                {
                    if (this.Data == null || this.Data.Length == 0)
                        return false;

                    // make sure we have something valid to verify
                    if (string.IsNullOrEmpty(this.Signature))
                        return false;

                    // Create some code signing stuff.
                    bool status = true;
                    // Clear is called on this key afterwards, so a fresh instance is expected from
                    // the property.
                    RSACryptoServiceProvider RSAalgorithm = BRASATECSignatureKey.PublicKey;

                    // Verify the data.
                    try
                    {
                        // Unlike the subscription, the signature covers the raw decoded Data
                        // bytes, so the text inside need not be rebuilt to verify.
                        byte[] originalData = System.Convert.FromBase64String(this.Data);
                        byte[] signedData = System.Convert.FromBase64String(this.Signature);
                        SHA1Managed Hash = new SHA1Managed();
                        byte[] hashedData = Hash.ComputeHash(originalData);
                        // Any decoding or verification error falls through to the catch and
                        // reports the registration as invalid.
                        status = RSAalgorithm.VerifyHash(hashedData, null, signedData);
                    }
                    catch (Exception)
                    {
                        //return false
                        status = false;
                    }
                    finally
                    {
                        RSAalgorithm.Clear();
                    }

                    // return
                    return status;
                }
            }
        #endregion

        #region " Public Members "
            
            /// <summary>
            /// Interpret an XML string as a Registration
            /// </summary>
            /// <param name="strRegistration">The data from the file containing a valid XML string</param>
            /// <returns>A new Registration with the registration properties</returns>
            internal static Registration FromString(string strRegistration)
            {
                // An empty default namespace keeps elements unqualified.
                XmlSerializer objSerializer = new XmlSerializer(typeof(Registration), "");
                StringReader objStringReader = new StringReader(strRegistration);
                // The "as" cast yields null if the root is not a Registration; malformed XML
                // throws and the reader is then left unclosed.
                Registration retVal = objSerializer.Deserialize(objStringReader) as Registration;
                objStringReader.Close();
                return retVal;
            }

            /// <summary>
            /// The data to store in the registration.  The data is a text file, base 64 encoded.  
            /// The first line is the name/email of the purchaser so that all users know who paid.
            /// The second line is the Date the serial/registration was issued format "Month DD, YYYY"
            /// 
            /// The following lines contain the serial to register, and the product to validate it in.
            /// </summary>
            /// <returns>A new string containing the Base64 encoded data</returns>
            public string Data { get; set; }

            /// <summary>
            /// The Signature is an encrypted string of the data.  It is checked to see if the data has been altered.
            /// 
            /// The user can't easily create the signature to unlock the program.
            /// </summary>
            public string Signature { get; set; }

        #endregion
    }
}
