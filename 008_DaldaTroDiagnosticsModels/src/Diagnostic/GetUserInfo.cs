/*
 * Reads machine and product details for the diagnostic report: a device hash built from WMI
 * hardware IDs, user identity from a token stored in the registry, OS name, computer model,
 * product folder and version. The registry and model lookups fall back to an empty string or a
 * fixed default on failure, so callers test Length instead of catching exceptions. GetDeviceHash
 * and its two helpers have no try blocks, so WMI errors pass through them.
 */
using Microsoft.Win32;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace DaldaTro.Diagnostics.Models.Diagnostic
{
    public class GetUserInfo
    {
        /// <summary>
        /// Hashes the text cpuId-serial with MD5; when neither query returns a row, the hashed text
        /// is a single hyphen.
        /// </summary>
        public static string GetDeviceHash()
        {
            string cpuId = GetCpuId();
            string biosSerialNumber = GetBiosSerialNumber();

            string combinedString = cpuId + "-" + biosSerialNumber;

            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(combinedString));
                // BitConverter writes hyphen-separated hex pairs; removing the hyphens leaves 32
                // characters for the 16-byte digest.
                return BitConverter.ToString(hash).Replace("-", "").ToUpper();
            }
        }

        /// <summary>
        /// Returns the ProcessorId from the first row only. A null property gives null, which the
        /// concatenation treats as empty, and no rows gives an empty string.
        /// </summary>
        private static string GetCpuId()
        {
            using (var searcher = new ManagementObjectSearcher("select ProcessorId from Win32_Processor"))
            {
                foreach (var item in searcher.Get())
                {
                    return item[DiagnosticsConstants.ProcessorIdString]?.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same pattern for the BIOS serial: first row only, empty string when there are no rows.
        /// </summary>
        private static string GetBiosSerialNumber()
        {
            using (var searcher = new ManagementObjectSearcher("select SerialNumber from Win32_BIOS"))
            {
                foreach (var item in searcher.Get())
                {
                    return item[DiagnosticsConstants.SerialNumberString]?.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns (sub, alias) from the token stored under RegPath. A missing key, a short or
        /// malformed token, or an absent claim gives two empty strings.
        /// </summary>
        public static (string UserId, string UserEmail) GetUserID()
        {
            try
            {
                string jwtToken = "";
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DiagnosticsConstants.RegPath))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(DiagnosticsConstants.TokenKeyName);
                        if (value != null)
                        {
                            jwtToken = value.ToString();
                        }
                    }
                }

                // A stored value of five characters or fewer is treated as no token.
                if (jwtToken.Length > 5)
                {
                    var handler = new JwtSecurityTokenHandler();
                    // ReadJwtToken only decodes the claims; a value that is not a well-formed JWT
                    // throws and ends in the catch.
                    var token = handler.ReadJwtToken(jwtToken);

                    var claims = token.Claims;

                    var aliasClaim = claims.FirstOrDefault(c => c.Type == DiagnosticsConstants.JWTKeyAlias);
                    var subClaim = claims.FirstOrDefault(c => c.Type == DiagnosticsConstants.JWTKeySub);

                    // Both claims must be present; if only one is found, it is discarded.
                    if (aliasClaim != null && subClaim != null)
                    {
                        // Order matters: sub becomes UserId and alias becomes UserEmail, and
                        // CollectAndSendLog appends UserId to the device hash after a |.
                        return (subClaim.Value, aliasClaim.Value);
                    }
                }
            }
            catch (Exception)
            {
                return ("", "");
            }

            return ("", "");
        }

        /// <summary>
        /// Checks Windows first, then Linux, then macOS; anything else gets the unknown label.
        /// </summary>
        public static string GetOsName()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return DiagnosticsConstants.OSWindows;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                return DiagnosticsConstants.OSLinux;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return DiagnosticsConstants.OSmacOS;
            }
            else
            {
                return DiagnosticsConstants.OSUnknownOS;
            }
        }

        /// <summary>
        /// First of the three product-folder lookups SetLogPath tries: the AppFolder value under
        /// RegPath, or empty when the key, the value or access to them is missing.
        /// </summary>
        public static string GetProductPathFromRegistry()
        {
            string productPath = "";
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DiagnosticsConstants.RegPath))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(DiagnosticsConstants.AppKeyName);
                        if (value != null)
                        {
                            return value.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return productPath;
            }
            return productPath;
        }

        /// <summary>
        /// Second fallback: builds the path without checking that it exists, for example C:\Program
        /// Files becomes C:\Program Files\DaldaTro, so it is empty only when Program Files cannot
        /// be resolved.
        /// </summary>
        public static string GetProductPathFromProgramFiles()
        {
            string productPath = "";
            try
            {
                string programFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                if (programFilesPath.Length > 0)
                {
                    productPath = programFilesPath + "\\DaldaTro";
                }
            }
            catch (Exception)
            {
                return productPath;
            }
            return productPath;
        }

        /// <summary>
        /// Last fallback: the running program's base directory.
        /// </summary>
        public static string GetProductPathFromExecutable()
        {
            string productPath = "";
            try
            {
                productPath = AppDomain.CurrentDomain.BaseDirectory;
            }
            catch (Exception)
            {
                return productPath;
            }
            return productPath;
        }

        public static string GetSystemModelName()
        {
            // Keeps the Model of the last Win32_ComputerSystem row and stays DEFAULT when there
            // are no rows.
            var systemModel = "DEFAULT";
            try
            {
                // Create a management object searcher for the computer system class
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(DiagnosticsConstants.SystemModelNameQuery);

                // Iterate through each object returned by the search
                foreach (ManagementObject obj in searcher.Get())
                {
                    // Check for the Model property
                    systemModel = obj["Model"].ToString();
                }
            }
            catch (Exception)
            {
                // A null Model or a WMI failure throws and resets the result to DEFAULT, even if a
                // value was already read.
                systemModel = "DEFAULT";
            }

            return systemModel;
        }

        /// <summary>
        /// Reads ProductVersionNo under RegPath for the report's app version; any miss or error
        /// gives an empty string.
        /// </summary>
        public static string GetProductVersion()
        {
            string productVersion = "";
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(DiagnosticsConstants.RegPath))
                {
                    if (key != null)
                    {
                        object value = key.GetValue(DiagnosticsConstants.VersionKeyName);
                        if (value != null)
                        {
                            return value.ToString();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return productVersion;
            }
            return productVersion;
        }
    }
}
