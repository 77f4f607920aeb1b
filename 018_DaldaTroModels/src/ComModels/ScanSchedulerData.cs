/*
 * Interop form of a schedule: eight ints followed by two fixed-size Unicode strings, with the
 * field order fixed by sequential layout.
 */
namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     Scan scheduler struct
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct ScanSchedulerData
    {
        public int iScanSchStatus;
        public int iScanOption;
        public int iDeepScan;
        public int iScanFreq;
        public int iDay;
        public int iHrMins;
        public int iAction;
        public int iShutdownAction;

        /// <summary>
        /// ByValTStr with SizeConst 9 holds at most 8 characters plus the terminating null; an
        /// "HH:mm" time needs 5.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 9)]
        public string csSchTime; // scan time

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string csPath; // scan path
    }
}
