/*
 * Holds a backend library file name and a configuration key name as shared string constants.
 */
namespace DaldaTro.Diagnostics.Common.Constants
{
    public class BackendCommunicatorConstants
    {
        public const string BKComDll_dll = "AuBKComDll.dll";
    }

    public class ConfigrationConstants
    {
        public const string MaxLimitForQuarantineData = "maxLimitForQuarantineData";
    }
}
