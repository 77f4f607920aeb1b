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
        ActiveMonitor,
        /// <summary>
        /// Count of the flags above: the length of the array exchanged with the engine.
        /// </summary>
        MAX_NO_OF_ADV_FLAG
    }
}
