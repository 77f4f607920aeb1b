// Stands in for the assembly and collection helpers of the maker's Foundation.Common.Extensions
// and for the instance id of Foundation.Common.Security.Instance, which are not available.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Foundation.Common.Data;

namespace Foundation.Common.Extensions
{
    public static class AssemblyVersionExtensions
    {
        /// <summary>The product version of the file: its major, minor and build numbers.</summary>
        public static Version GetProductVersionShort(this Assembly assembly)
        {
            var version = ProductVersion(assembly);
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0));
        }

        /// <summary>The release: the fourth number of the product version.</summary>
        public static int GetProductRelease(this Assembly assembly)
        {
            return Math.Max(ProductVersion(assembly).Revision, 0);
        }

        /// <summary>The assembly version with <paramref name="fieldCount"/> of its numbers.</summary>
        public static string GetAssemblyVersion(this Assembly assembly, int fieldCount)
        {
            var version = assembly.GetName().Version;
            return version.ToString(Math.Min(fieldCount, version.Revision >= 0 ? 4 : version.Build >= 0 ? 3 : 2));
        }

        private static Version ProductVersion(Assembly assembly)
        {
            var text = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
            if (string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(assembly.Location))
            {
                text = FileVersionInfo.GetVersionInfo(assembly.Location).ProductVersion;
            }

            var numbers = new string((text ?? string.Empty).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            return Version.TryParse(numbers, out var version) ? version : assembly.GetName().Version;
        }
    }

    public static class EnumerableEmptinessExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> source) => !source.Any();

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source) => source == null || !source.Any();
    }
}

namespace Foundation.Common.Security.Instance
{
    /// <summary>The id of this installation on this machine, per name and id scheme version.</summary>
    public static class InstanceIdFactory
    {
        /// <summary>
        /// A stable id made from the name, the scheme version, the machine and the user; hashed, it is
        /// 32 hexadecimal digits that reveal none of them.
        /// </summary>
        public static IValueProvider<string> CreateValueProvider(string name, IValueProvider<byte> versionProvider, bool hashed)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("The instance id needs a name.", nameof(name));
            }

            if (versionProvider == null)
            {
                throw new ArgumentNullException(nameof(versionProvider));
            }

            var source = string.Join("|", name, versionProvider.Value, Environment.MachineName, Environment.UserName);
            if (!hashed)
            {
                return ValueProvider.Create(source);
            }

            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(source));
                return ValueProvider.Create(BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty).ToLowerInvariant());
            }
        }
    }
}
