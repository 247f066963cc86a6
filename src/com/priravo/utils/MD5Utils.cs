/*
 * Hashes a string with MD5 and returns the digest as text, encoding the input as UTF-8 first so
 * non-ASCII characters hash byte for byte.
 */
using System.Security.Cryptography;
using System.Text;

namespace com.priravo.utils
{
    public class MD5Utils
    {
        /// <summary>
        /// 与PHP的md5()相同: lower-case hex MD5 of the UTF-8 text.
        /// </summary>
        public static string PHP_MD5(string s)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(s));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                // "x2" pads each byte to two lower-case hex digits (0x0A gives "0a"), so the
                // 16-byte hash always gives 32 characters.
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
