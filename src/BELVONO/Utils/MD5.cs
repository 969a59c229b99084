using System;
using System.Text;

namespace BELVONO.Utils {
    public static class MD5 {
        /// <summary>
        /// Lowercase hex MD5 of the UTF-8 bytes, as the voice clip names are made.
        /// </summary>
        public static string Get(string input) {
            using (var md5 = System.Security.Cryptography.MD5.Create()) {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
