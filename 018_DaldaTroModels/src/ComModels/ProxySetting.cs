/*
 * Sequential Unicode record with inline buffers: 260 characters for the server, 10 for the port
 * and 100 each for user name and password, so its size is fixed.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Proxy used by the engine and the live update
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ProxySetting
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string ProxyServer;

        /// <summary>
        /// With the terminator counted, at most 9 port characters fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string ProxyPort;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string ProxyUserName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string ProxyPassword;
    }
}
