/*
 * Computes the total byte size of a directory tree by adding up file lengths. The public overload
 * checks the path, then hands a DirectoryInfo to the private overload, which walks subdirectories
 * recursively.
 */
using System.IO;

namespace DaldaTro.Diagnostics.Common
{
    public class Utility
    {
        public string Ispath { get; set; }


        public static long GetDirSize(string directoryPath)
        {
            // A null, blank or missing path returns 0 instead of throwing.
            if (string.IsNullOrWhiteSpace(directoryPath) || !Directory.Exists(directoryPath))
            {
                return 0;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(directoryPath);
            return GetDirSize(directoryInfo);
        }

        private static long GetDirSize(DirectoryInfo d)
        {
            long Size = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                Size += fi.Length;
            }
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                // Each subdirectory adds its whole nested total, so a 100-byte file plus a
                // subfolder holding 50 bytes gives 150.
                Size += GetDirSize(di);
            }
            return Size;
        }
    }
}
