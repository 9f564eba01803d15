/*
 * Hashes text with SHA-512 over its UTF-8 bytes and returns the 64-byte digest as an 88-character
 * Base64 string. The salted overload appends salt to text before hashing, so text "ab" with salt
 * "c" gives the same result as unsalted "abc".
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Cyravex.Security.Cryptography
{
    public class Sha512
    {
        public static string Encode(string text)
        {
            // Empty text throws ArgumentNullException too, not only null text.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }

            var data = Encoding.UTF8.GetBytes(text);
            using (var sha512 = new SHA512Managed())
            {
                return Convert.ToBase64String(sha512.ComputeHash(data));
            }
        }

        public static string Encode(string text, string salt)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            if (string.IsNullOrEmpty(salt))
            {
                throw new ArgumentNullException("salt");
            }

            var data = Encoding.UTF8.GetBytes(text + salt);
            using (var sha512 = new SHA512Managed())
            {
                return Convert.ToBase64String(sha512.ComputeHash(data));
            }
        }
    }
}
