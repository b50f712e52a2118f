/*
 * Encrypts ASCII text with Rijndael (128-bit block by default) in ECB mode under a caller-supplied
 * key and returns Base64, and decrypts it back. It also gives a Base64 SHA-1 digest of a string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Crypto
{
    public static class Crypto
    {
        public static string Encrypt(string input, byte[] key)
        {
            // The key must have a length Rijndael accepts (16, 24 or 32 bytes) or the setter
            // throws. ECB needs no IV, and the default PKCS7 padding lets input of any length be
            // encrypted.
            using (var algorithm = new RijndaelManaged { Mode = CipherMode.ECB, Key = key })
            using (var encryptor = algorithm.CreateEncryptor())
                return Convert.ToBase64String(encryptor.TransformFinalBlock(Encoding.ASCII.GetBytes(input)));
        }

        /// <summary>
        /// Input must be Base64 text produced by Encrypt with the same key; otherwise decoding or
        /// unpadding throws.
        /// </summary>
        public static string Decrypt(string input, byte[] key)
        {
            using (var algorithm = new RijndaelManaged { Mode = CipherMode.ECB, Key = key })
            using (var encryptor = algorithm.CreateDecryptor())
                return Encoding.ASCII.GetString(encryptor.TransformFinalBlock(Convert.FromBase64String(input)));
        }

        /// <summary>
        /// SHA-1 yields 20 bytes, which Base64 renders as 28 characters.
        /// </summary>
        public static string Hash(string input)
        {
            using (var mhash = SHA1.Create())
                return Convert.ToBase64String(mhash.ComputeHash(Encoding.ASCII.GetBytes(input)));
        }

        private static string GetString(this Encoding that, byte[] bytes)
        {
            return that.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Lets the one-argument calls above cover the whole buffer, since ICryptoTransform itself
        /// offers only the offset-and-count overload.
        /// </summary>
        private static byte[] TransformFinalBlock(this ICryptoTransform that, byte[] inputBuffer)
        {
            return that.TransformFinalBlock(inputBuffer, 0, inputBuffer.Length);
        }
    }
}
