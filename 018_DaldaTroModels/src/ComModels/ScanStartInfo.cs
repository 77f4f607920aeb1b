namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Daldatro scan start info to start scan
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ScanStartInfo
    {
        /// <summary>
        ///     Enum value corresponding to the <see cref="ENUM_SCAN_CONDITION" />
        /// </summary>
        public int iMessageId;

        /// <summary>
        ///     Scan type
        /// </summary>
        public int iScanType;

        /// <summary>
        ///     1 => Deep scan, 0 => Regular scan
        /// </summary>
        public int iDeepScan;

        /// <summary>
        ///     1 => Critical scan, 0 => Regular scan
        /// </summary>
        public int iCriticalScan;

        /// <summary>
        ///     1 => Shutdown, 0 => Logoff
        /// </summary>
        public int iShutdownFinish;

        /// <summary>
        ///     Path to scan (in case of custom scan)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csPath;
    }
}
