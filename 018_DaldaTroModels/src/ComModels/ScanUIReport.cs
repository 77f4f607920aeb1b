namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Daldatro scan report UI data
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ScanUIReport
    {
        /// <summary>
        /// The position of this field comes before iMessageId, unlike ScanStatusData; keep this
        /// order when editing.
        /// </summary>
        public uint dwIndex;

        public int iMessageId;

        /// <summary>
        /// 0->Report, 1->Quarantine, 2->CleanBackup
        /// </summary>
        public int iActionStatus;

        /// <summary>
        /// Spyware name
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csSpyName;

        /// <summary>
        /// File path. It can be also Registry path for registry entries
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csPath;     
    }
}
