namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Daldatro scan graph data
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ScanGraphInfo
    {
        /// <summary>
        ///     Number of threats detected by DaldaTro regularly
        /// </summary>
        public uint dwThreatCount;

        /// <summary>
        /// A 100-character buffer; a longer date string is truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string csDate;
    }
}
