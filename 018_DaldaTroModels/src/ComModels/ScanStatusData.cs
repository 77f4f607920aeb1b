namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Daldatro scan status data
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ScanStatusData
    {
        /// <summary>
        ///     Enum value corresponding to the <see cref="ENUM_INIT_LOG" />
        /// </summary>
        public int iMessageId;

        /// <summary>
        ///     Percentage count
        /// </summary>
        public int iPercentage;

        /// <summary>
        ///     File count
        /// </summary>
        public uint dwFilesCount;

        /// <summary>
        ///     Threat count
        /// </summary>
        public uint dwThreatCount;

        /// <summary>
        ///     Other data that caller want to send to DaldaTro. Data size can vary between 0 and 1024
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string csData;
    }
}
