using System.Security.Cryptography;
using System.Text;

namespace Scripts.Utilities
{
    /// <summary>
    /// Hashes text for identifiers that must not reveal their input.
    /// </summary>
    public static class HashUtil
    {
        /// <summary>
        /// The SHA-1 hash of the UTF-8 text, as lower-case hex.
        /// </summary>
        public static string GetSha1HashData(string data)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in sha1.ComputeHash(Encoding.UTF8.GetBytes(data)))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
