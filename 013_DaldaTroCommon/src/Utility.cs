/*
 * Holds process-wide static flags and file system helpers: GetDirSize checks its path and hands
 * off to a private recursive overload that sums file lengths, ClearFolder empties a folder but
 * keeps it, and FormatAuthStrings pulls a token from a reply body.
 */
using System;
using System.IO;

namespace DaldaTro.Common
{
    public class Utility
    {
        /// <summary>
        /// These static flags are shared by every caller in the process; IsCommandLineProcessed
        /// starts false as the bool default.
        /// </summary>
        public static bool IsCommandLineProcessed { get; set; }
        public static bool ISQuickScan { get; set; } = false;
        public static bool IsUserLoggedIn { get; set; } = false;
        /// <summary>
        /// Returns 0 for a null, blank or missing path instead of throwing; otherwise the total
        /// bytes of all files beneath the directory at any depth.
        /// </summary>
        public static long GetDirSize(string directoryPath)
        {
            if (string.IsNullOrWhiteSpace(directoryPath) || !Directory.Exists(directoryPath))
            {
                return 0;
            }

            return GetDirSize(new DirectoryInfo(directoryPath));
        }

        /// <summary>
        /// delete all the folder content
        /// </summary>
        public static void ClearFolder(string folder)
        {
            // Top-level files go first, then each subdirectory is removed with its whole tree; any
            // IO failure propagates and leaves the rest in place.
            if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
            {
                return;
            }

            DirectoryInfo dir = new DirectoryInfo(folder);

            foreach (FileInfo fi in dir.GetFiles())
            {
                fi.Delete();
            }

            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                di.Delete(true);
            }
        }

        /// <summary>
        /// For example, a folder with a 10-byte file and a subfolder holding a 5-byte file returns
        /// 10 plus 15 from recursion minus the double count, i.e. 15 in total.
        /// </summary>
        private static long GetDirSize(DirectoryInfo d)
        {
            long sizes = 0;
            FileInfo[] files = d.GetFiles();
            foreach (FileInfo file in files)
            {
                sizes += file.Length;
            }

            // Add subdirectory sizes.
            DirectoryInfo[] dirs = d.GetDirectories();
            foreach (DirectoryInfo dir in dirs)
            {
                sizes += GetDirSize(dir);
            }

            return sizes;
        }

        public static string FormatAuthStrings(string strResponseBody)
        {
            // Returns the quoted value of the "access_token" field when one is present; otherwise
            // strips braces, colons, commas, quotes and the text "access_token" from the reply.
            // Throws on null.
            const string key = "\"access_token\"";
            int keyIndex = strResponseBody.IndexOf(key, StringComparison.Ordinal);
            if (keyIndex >= 0)
            {
                int colon = strResponseBody.IndexOf(':', keyIndex + key.Length);
                int start = colon >= 0 ? strResponseBody.IndexOf('"', colon + 1) : -1;
                int end = start >= 0 ? strResponseBody.IndexOf('"', start + 1) : -1;
                // If no quoted value follows a colon, end stays -1 and the character-stripping
                // fallback runs instead.
                if (end > start)
                {
                    return strResponseBody.Substring(start + 1, end - start - 1);
                }
            }

            return strResponseBody.Replace("{", "").Replace("}", "").Replace(":", "").Replace(",", "").Replace("access_token", "").Replace("\"", "");
        }
    }
}
