namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     live update status data
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
    public struct LiveUpdateStatusData
    {
        /// <summary>
        ///     Update status
        /// </summary>
        public int iUpdateStatus;

        /// <summary>
        ///     Percentage count
        /// </summary>
        public int iPercentage;

        /// <summary>
        ///     Total percentage
        /// </summary>
        public int iTotalPercentage;

        /// <summary>
        ///     Success Error type
        /// </summary>
        public int iSuccessErr;

        /// <summary>
        ///     Name of definition file
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szFiles;

        /// <summary>
        ///     Status of definition update
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string szStatus;

        /// <summary>
        ///     Remaining time
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string szTimeRemaining;
    }
}
