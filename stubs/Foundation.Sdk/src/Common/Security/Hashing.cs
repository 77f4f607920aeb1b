// Stands in for the hashing and machine identity helpers of Foundation.Common.Security in the
// maker's SDK, which are not available.
using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Foundation.Common.Security
{
    public static class HashAlgorithmExtensions
    {
        public static byte[] ComputeHash<THashAlgorithm>(byte[] data) where THashAlgorithm : HashAlgorithm, new()
        {
            using var algorithm = new THashAlgorithm();
            return algorithm.ComputeHash(data);
        }
    }

    /// <summary>
    /// The machine's identity: Windows' MachineGuid where the registry has it, else a GUID derived
    /// from the machine name.
    /// </summary>
    public static class MachineGuid
    {
        private static readonly Lazy<Guid> LazyValue = new Lazy<Guid>(Read);

        public static Guid Value => LazyValue.Value;

        private static Guid Read()
        {
            try
            {
                using var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography");
                if (Guid.TryParse(key?.GetValue("MachineGuid") as string, out var guid))
                {
                    return guid;
                }
            }
            catch (Exception e) when (e is UnauthorizedAccessException || e is System.Security.SecurityException || e is PlatformNotSupportedException || e is System.IO.IOException)
            {
            }

            using var md5 = MD5.Create();
            return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)));
        }
    }
}
