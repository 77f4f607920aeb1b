/*
 * Computes the total byte size of every file in a directory tree: the public method turns blank or
 * missing paths into 0, then the private overload recurses.
 */
using System.IO;

namespace DaldaTro.Common
{
    /// <summary>
    /// public class depicts common methods used application wide.
    /// </summary>
    public class Utility
    {
        public static long GetDirSize(string directoryPath)
        {
            // The blank check runs first, so Directory.Exists is never reached for empty or
            // whitespace paths.
            if (string.IsNullOrWhiteSpace(directoryPath) || !Directory.Exists(directoryPath))
            {
                return 0;
            }

            return GetDirSize(new DirectoryInfo(directoryPath));
        }

        /// <summary>
        /// Adds this folder's file lengths, then each subfolder's total: files of 10 and 20 bytes
        /// plus a subfolder holding 5 give 35.
        /// </summary>
        private static long GetDirSize(DirectoryInfo d)
        {
            long size = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                size += fi.Length;
            }
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                size += GetDirSize(di);
            }
            return size;
        }
    }
}
