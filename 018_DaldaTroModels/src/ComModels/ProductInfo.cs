/*
 * Six inline Unicode buffers of 100 characters each, laid out in this order; native code reads
 * them by offset, so reordering or resizing one shifts every later field.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Product and engine versions
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ProductInfo
    {
        /// <summary>
        /// Each buffer takes at most 99 characters plus the terminator; longer text is truncated
        /// when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string CoreScanEngineVer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string VirusScanEngineVer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string ThreatDefinationVer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string LastLiveUpdate;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string UpdateVer;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string FirstPriorityVer;
    }
}
