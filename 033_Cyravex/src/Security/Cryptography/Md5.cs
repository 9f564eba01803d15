/*
 * Hashes text with MD5 over its UTF-16 little-endian bytes. It returns the 16-byte digest as 32
 * lowercase hexadecimal characters.
 */
using System.Security.Cryptography;
using System.Text;

namespace Cyravex.Security.Cryptography
{
    public class Md5
    {
        public static string Encode(string text)
        {
            using(var md5Hash = MD5.Create())
            {
                var data = md5Hash.ComputeHash(Encoding.Unicode.GetBytes(text));
                var sb = new StringBuilder();
                foreach(var b in data)
                    sb.Append(b.ToString("x2")); // format as hex string
                return sb.ToString();
            }
        }
    }
}
