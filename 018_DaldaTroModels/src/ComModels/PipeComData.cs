namespace DaldaTro.Models.ComModels
{
    #region Namespaces

    using System.Runtime.InteropServices;

    #endregion Namespaces

    /// <summary>
    ///     ComData struct to handle named pipe
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PipeComData
    {
        /// <summary>
        /// The first four ints must stay in this order to match the native side.
        /// </summary>
        public int iMessageId;
        public int iPercentage;
        public int iFilesCount;
        public int iThreatCount;

        /// <summary>
        ///     Other data that caller want to send. Data size can vary between 0 and 1024
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string csData;
    }
}
