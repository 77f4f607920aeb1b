namespace DaldaTro.Models.Common
{
    /// <summary>
    /// Values are indices counted from 0, so insert new members only at the end.
    /// </summary>
    public enum AdvanceSettings : int
    {
        WindowStartScan = 0,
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
    }
}
