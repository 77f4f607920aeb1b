namespace DaldaTro.Common.Constants
{
    /// <summary>
    /// Holds the file name of the library the backend is reached through.
    /// </summary>
    public class BackendCommunicatorConstants
    {
        /// <summary>
        /// Glue dll to Backend
        /// </summary>
        public const string BKComDll_dll = "IxdaVanDll.dll";
    }
}
