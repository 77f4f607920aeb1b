/*
 * Names advanced option toggles; the 11 members take implicit values 0 through 10 in declaration
 * order.
 */
namespace DaldaTro.Diagnostics.Models.Common
{
    public enum AdvanceSettings
    {
        WindowStartScan,
        SkipCompressFile,
        ProtectSysRegistry,
        CopyProtection,
        BlockReplicatingPattern,
        AutoQuarantine,
        CleanBroswer,
        HeuristicScanML,
        CookiesScan,
        EnableGamingMode,
        ActiveMonitor
    };
}
