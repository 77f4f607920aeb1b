// Stands in for Vpn.Client.Auxiliary.Shell in the maker's client layers, which is not available:
// the desktop applications of the user (the shortcuts of the Start menus) and their icons, offered
// to split tunnelling, and the store (UWP) applications, which this stand-in does not enumerate.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Vpn.Client.Auxiliary.Shell
{
    /// <summary>An application the user can start.</summary>
    public sealed class ShellApplication
    {
        public ShellApplication(string name, string fileName, string iconSource)
        {
            Name = name;
            FileName = fileName;
            IconSource = iconSource;
        }

        public string Name { get; }

        public string FileName { get; }

        public string IconSource { get; }
    }

    public static class ShellHelper
    {
        /// <summary>The applications of the Start menus (the user's and the common one), but <paramref name="excludedFileName"/>.</summary>
        public static IEnumerable<ShellApplication> EnumerateUserApplications(string excludedFileName)
        {
            var folders = new[]
            {
                Environment.GetFolderPath(Environment.SpecialFolder.StartMenu),
                Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu)
            };
            return folders
                .Where(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(folder))
                .SelectMany(folder => Directory.EnumerateFiles(folder, "*.lnk", SearchOption.AllDirectories))
                .Where(file => !string.Equals(Path.GetFileNameWithoutExtension(file), Path.GetFileNameWithoutExtension(excludedFileName), StringComparison.OrdinalIgnoreCase))
                .Select(file => new ShellApplication(Path.GetFileNameWithoutExtension(file), file, file))
                .ToList();
        }
    }

    public static class FileIcon
    {
        /// <summary>The icon associated with the file, as PNG bytes; null when it has none.</summary>
        public static byte[] ExtractIcon(string fileName)
        {
            using (var icon = Icon.ExtractAssociatedIcon(fileName))
            {
                if (icon == null)
                {
                    return null;
                }

                using (var bitmap = icon.ToBitmap())
                using (var stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Png);
                    return stream.ToArray();
                }
            }
        }
    }
}

namespace Vpn.Client.Auxiliary.Shell.Uwp
{
    public static class UwpHelper
    {
        /// <summary>The store applications; this stand-in has no package manager to ask and yields none.</summary>
        public static async IAsyncEnumerable<ShellApplication> EnumerateUwpApplicationsAsync(bool includeSystemApplications)
        {
            await Task.CompletedTask.ConfigureAwait(false);
            yield break;
        }
    }
}
