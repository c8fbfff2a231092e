/*
 * Packs a user name and password into one Base64 token and unpacks it again, and AuthHeader
 * carries such a token as a SOAP header. Encrypt joins the two values with a pipe, runs the bytes
 * through TripleDES with a fixed key and vector, and Base64-encodes the result. Decrypt reverses
 * each step with the same key and vector and then splits on the pipe. The two methods share only
 * the static key and vector arrays, so a token decrypts only where those arrays are the same.
 */
namespace BRASATEC.Application.Licensing
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Web.Services.Description;

    public class AuthHeader : SoapHeader
    {
        public string Token { get; set; }
    }

    static class AuthEncryption
    {
        /// <summary>
        /// Shared by Encrypt and Decrypt; a 16-byte key makes TripleDES run in its two-key form.
        /// </summary>
        private static readonly byte[] key = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };
        private static readonly byte[] vector = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 };

        public static string Encrypt(string strUser, string strPassword)
        {
            // convert data to a byte array
            byte[] originalBytes = Encoding.UTF8.GetBytes(string.Format("{0}|{1}", strUser, strPassword));
            TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider();
            MemoryStream memoryStream = new MemoryStream();

            //Write the encrypted data to a memory stream
            using (CryptoStream writer = new CryptoStream(memoryStream, desProvider.CreateEncryptor(key, vector), CryptoStreamMode.Write))
            {
                writer.Write(originalBytes, 0, originalBytes.Length);
                // Writes the padded final block into memoryStream before its bytes are read below.
                writer.FlushFinalBlock();
            }

            //Encode the encrypted data as a base64 string.
            return Convert.ToBase64String(memoryStream.ToArray());
        }

        public static void Decrypt(string strEncryptedMsg, out string strUser, out string strPassword)
        {
            if (strEncryptedMsg == null)
            {
                throw new Exception("The authentication header was not found.");
            }

            // Text that is not Base64 throws a FormatException here, before any decryption is
            // attempted.
            byte[] encBytes = Convert.FromBase64String(strEncryptedMsg);

            //Decrypt the incoming data.
            TripleDESCryptoServiceProvider desProvider = new TripleDESCryptoServiceProvider();

            MemoryStream memoryStream = new MemoryStream();

            using (CryptoStream writer = new CryptoStream(memoryStream, desProvider.CreateDecryptor(key, vector), CryptoStreamMode.Write))
            {
                writer.Write(encBytes, 0, encBytes.Length);
                writer.FlushFinalBlock();
            }

            string msg = Encoding.UTF8.GetString(memoryStream.ToArray());
            // Only the first two pieces are used. A message with no pipe, such as "alice", gives
            // one piece, so components[1] throws and the catch resets both outputs to empty.
            string[] components = msg.Split('|');

            try
            {
                strUser = components[0];
                strPassword = components[1];
            }
            catch
            {
                strUser = string.Empty;
                strPassword = string.Empty;
            }
        }
    }
}
