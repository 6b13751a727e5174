/*
 * Turns strings into Base64 ciphertext and back with Rijndael in CBC mode, using a key derived
 * from a passphrase and a fixed IV shared by both methods. Encrypt and Decrypt must be given the
 * same passphrase, and both default to the class constant. Both return null and log the exception
 * on any failure, so callers must check for null as well as empty.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    ///     http://stackoverflow.com/questions/10168240/encrypting-decrypting-a-string-in-c-sharp
    /// </summary>
    public class CryptoHelper
    {
        public const string CredentialEncryptPass = "CREDENTIAL_PASSPHRASE_PLACEHOLDER";
        /// <summary>
        /// Key size in bits; divided by 8 it gives the 32-byte key both methods derive.
        /// </summary>
        private const int Keysize = 256;

        /// <summary>
        /// Its byte length must match the cipher's block size, which is 16 bytes by default.
        /// </summary>
        private static readonly byte[] InitVectorBytes = Encoding.ASCII.GetBytes("IV_PLACEHOLDER16");

        /// <summary>
        /// Encrypt the specified plainText and passPhrase.
        /// </summary>
        /// <param name="plainText">Plain text.</param>
        /// <param name="passPhrase">Pass phrase.</param>
        public static string Encrypt(string plainText, string passPhrase = CredentialEncryptPass)
        {
            // Null or empty input comes back unchanged, and Decrypt does the same, so such values
            // round-trip.
            if (string.IsNullOrEmpty(plainText))
                return plainText;

            try
            {
                var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
                // No salt is passed, so the same passphrase yields the same key on every call,
                // which lets Decrypt rebuild it.
                var keyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(Keysize / 8);

                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (var encryptor = symmetricKey.CreateEncryptor(keyBytes, InitVectorBytes))
                    using (var memoryStream = new MemoryStream())
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                        // Writes the padded last block; without it the tail of the ciphertext
                        // would be missing from the stream.
                        cryptoStream.FlushFinalBlock();
                        return Convert.ToBase64String(memoryStream.ToArray())
                            ;
                    }
                }
            }
            catch (Exception e)
            {
                // Failures give null, not an empty string.
                Debug.LogError(e);
                return null;
            }
        }

        /// <summary>
        ///     Decrypt the specified cipherText and passPhrase.
        ///     If the cipherText is the original string, a Format exception is raised.
        /// </summary>
        /// <param name="cipherText">Cipher text.</param>
        /// <param name="passPhrase">Pass phrase.</param>
        public static string Decrypt(string cipherText, string passPhrase = CredentialEncryptPass)
        {
            if (string.IsNullOrEmpty(cipherText))
                return cipherText;

            try
            {
                // Input that is not valid Base64 throws FormatException, which the catch turns
                // into null.
                var cipherTextBytes = Convert.FromBase64String(cipherText);

                var keyBytes = new PasswordDeriveBytes(passPhrase, null).GetBytes(Keysize / 8);

                using (var symmetricKey = new RijndaelManaged())
                {
                    symmetricKey.Mode = CipherMode.CBC;
                    using (var decryptor = symmetricKey.CreateDecryptor(keyBytes, InitVectorBytes))
                    using (var memoryStream = new MemoryStream(cipherTextBytes))
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    {
                        // Unpadded plaintext is never longer than the ciphertext, so this buffer
                        // is big enough.
                        var plainTextBytes = new byte[cipherTextBytes.Length];
                        // With the flag false, this reads until the stream ends and returns the
                        // real count. For example, 5 bytes of text give 16 bytes of ciphertext,
                        // and 5 bytes are read back.
                        var decryptedByteCount = cryptoStream.ReadAtLeast(plainTextBytes, plainTextBytes.Length, false);
                        return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return null;
            }
        }
    }
}
