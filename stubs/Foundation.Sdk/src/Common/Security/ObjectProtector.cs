// Stands in for ObjectProtector of Foundation.Common.Security in the maker's SDK (values protected
// for the current user), which is not available. Protection goes through the system's data
// protection for the current user.
using System;
using System.Security.Cryptography;
using System.Text;
using Foundation.Annotations;

namespace Foundation.Common.Security
{
    public static class ObjectProtector
    {
        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("Foundation.Common.Security.ObjectProtector");

        public static string ProtectString(string value)
        {
            Check.NotNull(value, nameof(value));
            return Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(value), Entropy, DataProtectionScope.CurrentUser));
        }

        public static string UnprotectString(string protectedValue)
        {
            Check.NotNull(protectedValue, nameof(protectedValue));
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(protectedValue), Entropy, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// A stable name derived from the text: the first <paramref name="length"/> hex digits of its
        /// SHA-256 hash, so the text itself is not stored.
        /// </summary>
        public static string DeriveSecureString(string value, int length)
        {
            Check.NotNull(value, nameof(value));
            using var sha = SHA256.Create();
            var hex = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(value))).Replace("-", string.Empty);
            return hex.Substring(0, Math.Min(length, hex.Length));
        }
    }
}
