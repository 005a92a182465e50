using System;
using System.Security.Cryptography;
using System.Text;

namespace AlnoLor
{
    public static class MD5Helper
    {
        /// <summary>
        /// MD5 of the value as lower case hex
        /// </summary>
        public static String InsecureHash(String value)
        {
            using (MD5 md5 = MD5.Create())
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }

        /// <summary>
        /// SHA-256 of the value and its salt as lower case hex (used as a folder name)
        /// </summary>
        public static String SecureHash(String value, String salt)
        {
            using (SHA256 sha = SHA256.Create())
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(value + "|" + salt)));
        }

        public static String EvaluateMd5Hash(String value)
        {
            return InsecureHash(value);
        }

        private static String ToHex(byte[] hash)
        {
            StringBuilder hex = new StringBuilder(hash.Length * 2);
            foreach (byte b in hash)
                hex.Append(b.ToString("x2"));
            return hex.ToString();
        }
    }
}
