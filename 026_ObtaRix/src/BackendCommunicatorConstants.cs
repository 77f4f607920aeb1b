/*
 * Holds the native uninstall library's file name as a constant.
 */
namespace ObtaRix
{
    public class BackendCommunicatorConstants
    {
        public const string BKComDll_dll = "AuUninstall.dll";
    }
}
