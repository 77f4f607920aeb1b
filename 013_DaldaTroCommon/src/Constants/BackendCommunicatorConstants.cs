/*
 * Names the two backend native library files as string constants.
 */
namespace DaldaTro.Common.Constants
{
    public class BackendCommunicatorConstants
    {
        public const string BKComDll_dll = "AuBKComDll.dll";
        public const string LiveUpdate_dll = "AuLiveUpdateDLL.dll";
    }
}
