/*
 * Passes one path to native code in an inline 260-character UTF-16 buffer, giving a fixed-size
 * record; longer paths are truncated.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Application on the black list
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct BlackListedApps
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string BlackApplicationPath;
    }
}
