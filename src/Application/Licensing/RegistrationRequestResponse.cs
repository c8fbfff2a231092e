/*
 * Holds the result of a registration request and converts it to and from text: XML through the
 * project's XmlSerializer helper, or Base64 of gzipped XML for copying by hand. FromZippedXml
 * undoes ToZippedXml and then passes the text to FromXmlString, which rejects input that lacks the
 * type name. Verify checks two RSA signatures against the embedded public key from
 * BRASATECSignatureKey. One covers Success, FailureResponse and every response string, and the
 * other covers CheckDate in universal time. Any exception raised while checking counts as a failed
 * verification.
 */
namespace BRASATEC.Application.Licensing
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml.Serialization;

    using BRASATEC.Data;
    using BRASATEC.Forms;

    public class RegistrationRequestResponse
    {
        public bool Success { get; set; }

        public string FailureResponse { get; set; }

        /// <summary>
        /// May be null; Verify skips a null array when building the signed text.
        /// </summary>
        public string[] RegistrationResponses { get; set; }

        public string[] SubscriptionResponses { get; set; }

        /// <summary>
        /// Base64 RSA signature over the concatenated fields that Verify rebuilds.
        /// </summary>
        public string Signature { get; set; }

        public DateTime CheckDate { get; set; }

        /// <summary>
        /// Base64 RSA signature over CheckDate written as universal "u" text.
        /// </summary>
        public string CheckDateSignature { get; set; }

        /// <summary>
        /// Defaults Success to true, so an object built without arguments counts as successful
        /// unless the caller or the XML sets otherwise.
        /// </summary>
        public RegistrationRequestResponse()
        {
            this.Success = true;
        }

        public RegistrationRequestResponse(bool bSuccess)
        {
            this.Success = bSuccess;
        }

        public string ToXmlString()
        {
            return XmlSerializer<RegistrationRequestResponse>.WriteToString(this, string.Empty);
        }

        public static RegistrationRequestResponse FromXmlString(string str)
        {
            // Rejects text lacking the type name before deserializing; a null str throws
            // NullReferenceException at this call.
            if (!str.Contains("RegistrationRequestResponse"))
            {
                throw new Exception("The data does not contain a registration response header.");
            }

            // don't do the usual assignment & return, messes up the cmdlet processing
            return XmlSerializer<RegistrationRequestResponse>.ReadFromString(str, string.Empty);
        }

        public string ToZippedXml()
        {
            using (var ms = new MemoryStream())
            {
                // leaveOpen keeps ms usable after the GZipStream is disposed, and that disposal
                // must come first so the compressed data is complete before ms is read.
                using (GZipStream compressionStream = new GZipStream(ms, CompressionMode.Compress, true))
                {
                    byte[] inflatedBytes = System.Text.Encoding.UTF8.GetBytes(this.ToXmlString());
                    compressionStream.Write(inflatedBytes, 0, inflatedBytes.Length);
                }

                return Convert.ToBase64String(ms.GetBuffer());
            }
        }

        public static RegistrationRequestResponse FromZippedXml(string strCompressedText)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Non-Base64 text throws FormatException here, which the manual registration form
                // turns into a failed response.
                using (MemoryStream deflatedStream = new MemoryStream(Convert.FromBase64String(strCompressedText), false))
                {
                    using (GZipStream decompressionStream = new GZipStream(deflatedStream, CompressionMode.Decompress))
                    {
                        // Reads in chunks of up to 4096 bytes until Read returns 0 at the end of
                        // the data; for example, 10000 inflated bytes might arrive as reads of
                        // 4096, 4096 and 1808, then 0.
                        byte[] inflatedBytes = new byte[4096];
                        int cbInflated = decompressionStream.Read(inflatedBytes, 0, inflatedBytes.Length);
                        while (cbInflated > 0)
                        {
                            memoryStream.Write(inflatedBytes, 0, cbInflated);
                            cbInflated = decompressionStream.Read(inflatedBytes, 0, inflatedBytes.Length);
                        }
                    }
                }

                return FromXmlString(System.Text.Encoding.UTF8.GetString(memoryStream.GetBuffer()));
            }
        }

        /// <summary>
        /// Both signatures must match: verified starts true and each VerifyHash result is ANDed
        /// into it.
        /// </summary>
        public bool Verify()
        {
            // Each read of PublicKey builds a new provider, so this using block owns it and
            // disposes it.
            using (var signatureKey = BRASATECSignatureKey.PublicKey)
            {
                bool verified = true;

                try
                {
                    var sha1 = new SHA1Managed();

                    // Signed text is "True" or "False", then FailureResponse (null adds nothing),
                    // then each registration and subscription response in order with no
                    // separators; Success true, a null failure text and registrations ["A","B"]
                    // give "TrueAB".
                    string data = this.Success.ToString() + this.FailureResponse;
                    if (this.RegistrationResponses != null)
                    {
                        foreach (string strResponse in this.RegistrationResponses)
                        {
                            data += strResponse;
                        }
                    }

                    if (this.SubscriptionResponses != null)
                    {
                        foreach (string strResponse in this.SubscriptionResponses)
                        {
                            data += strResponse;
                        }
                    }

                    // Windows treats CR/LF as two characters for text files, need to
                    // make same adjust for byte counting on all platforms
                    data = data.Replace("\r", string.Empty);
                    // Once carriage returns are gone, "a\r\nb" and "a\nb" encode to the same bytes
                    // and hash alike.
                    byte[] rgbData = Encoding.UTF8.GetBytes(data);

                    // limit data size to what can actually be signed
                    if (rgbData.Length > BRASATECSignatureKey.MaxDataLength)
                    {
                        // Keeps the first MaxDataLength bytes, 373 for the 3072-bit key, and the
                        // hash below is taken over that prefix only.
                        rgbData = rgbData.Where((b, i) => i < BRASATECSignatureKey.MaxDataLength).ToArray();
                    }

                    byte[] rgbHash = sha1.ComputeHash(rgbData);
                    // A null or non-Base64 Signature throws here and is caught below, which yields
                    // false.
                    byte[] rgbSignature = Convert.FromBase64String(this.Signature);
                    // Checks the PKCS#1 signature of the SHA-1 hash with the public key; the OID
                    // names the hash algorithm.
                    verified &= signatureKey.VerifyHash(
                        rgbHash, CryptoConfig.MapNameToOID("SHA1"), rgbSignature);

                    // The "u" format has whole seconds only, so any fraction of a second in
                    // CheckDate is not part of the signed text; a CheckDate of Unspecified kind is
                    // treated as local time by ToUniversalTime.
                    var strCheckDate = this.CheckDate.ToUniversalTime().ToString("u");
                    var rgbCheckDate = System.Text.Encoding.UTF8.GetBytes(strCheckDate);
                    var rgbCheckDateHash = sha1.ComputeHash(rgbCheckDate);
                    var rgbCheckDateSig = Convert.FromBase64String(this.CheckDateSignature);
                    verified &= signatureKey.VerifyHash(
                        rgbCheckDateHash, CryptoConfig.MapNameToOID("SHA1"), rgbCheckDateSig);
                }
                catch (Exception)
                {
                    // A missing or malformed signature does not verify.
                    verified = false;
                }
                finally
                {
                    // Releases the provider's key resources before the using block disposes it
                    // again.
                    signatureKey.Clear();
                }

                return verified;
            }
        }
    }

    /// <summary>
    /// Holds the embedded RSA public key and the size limit that Verify applies to signed data.
    /// </summary>
    class BRASATECSignatureKey
    {
        [XmlIgnore]
        public static readonly int KeyLength = 3072; // in bits.

        /// <summary>
        /// PKCS#1 v1.5 padding leaves room for the key size in bytes minus 11: 3072 / 8 - 11 = 373
        /// bytes.
        /// </summary>
        [XmlIgnore]
        public static readonly int MaxDataLength = KeyLength / 8 - 11; // formula from spec

        /// <summary>
        /// Key XML holding only Modulus and Exponent, so the loaded provider can verify signatures
        /// but cannot create them.
        /// </summary>
        private static readonly string strPublicKey =
            "<RSAKeyValue><Modulus>wNT9w+9H3H905d/yaVN0W5IyFloRlCn9VCF5ZdA8iX5vqxhL9zw+fZB/rpbJc3tdj0LPskbA" +
            "LzVRcEX/0/gnYMWhqu1zRUijgJLKUI4hxgkGGMdDkKYfzcylFkZfZi6XofoaTvI7aU+/V8RP0iI6XKV16uzijJlCBwMJ9bat" +
            "aCSOc7d5qKky+CU2bCGSncEptba6Gtk6EMbEATJZXVmkTMEVdNcuWV4gMSTWcDTebC67bPBZnT9pZ9kI076lxXGICsESAG76" +
            "EAsCKULQYrgewAHpqyCqsoi6byTIHobBceh4g0EclXE8Qy4Y6C7HAT56X4Qp20+GOulkyNZZVW6Yo0KSnLBHtp4aHrqX1YDD" +
            "X6qaJ5j4mUiOaerO31O6rhywMaYsvNdwGMsAg+FKvtI4Pyt1jZIr2k2jYde5WFn+727S1MEQ7UkRs8vDkfZDpbcQwuC8+o+H" +
            "LtHgAqchFvLP/5UvVXWQgisYMlmxdgPxbU41r/cxPYdGvLYFMepeu1c95FRLePnW5iBNiz5+jDA3E0pyHUVkpFYIaOOFYSpM" +
            "KhkXFrCMjopZenRtOKzLlsMFrZaL16Es9Bcy49KFHY8Zbt1ttjyk17kJShcUiEJV9/EeeDd3442OA8uCMnhhftPuvbSjE5m9" +
            "Hothd7rSyRLeImBTbvhQ31nl11aESeKyVE0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Returns a new provider on every read, and the caller owns and disposes it, as Verify
        /// does.
        /// </summary>
        public static RSACryptoServiceProvider PublicKey
        {
            get
            {
                var rsa = new RSACryptoServiceProvider();
                rsa.FromXmlString(strPublicKey);
                return rsa;
            }
        }
    }
}
