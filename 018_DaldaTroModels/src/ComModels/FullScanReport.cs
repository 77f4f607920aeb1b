namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Daldatro scan report UI data
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FullScanReport
    {
        /// <summary>
        /// Field order and types set the native layout, so both sides must change together.
        /// </summary>
        public int iScannerType;

        /// <summary>
        ///     0->NoAction/Detection, 1->Quarantine, 2-> CleanBackup
        /// </summary>
        public int iActionStatus;

        /// <summary>
        ///     SpyID of selected threat
        /// </summary>
        public uint dwSpyID;

        /// <summary>
        /// Strings are fixed inline buffers of UTF-16 characters, and longer text is cut to fit.
        /// </summary>
        public int iTypeOfEntry;

        /// <summary>
        ///     Spyware name
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csSpyName;

        /// <summary>
        ///     Threat time
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string csDateTime;

        /// <summary>
        ///     File path. It can be also Registry path for registry entries
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csPath;
    }
}
