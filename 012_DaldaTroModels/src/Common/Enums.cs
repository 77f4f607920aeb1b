/*
 * Declares the option, scan and action enums used by the models; every member takes an implicit
 * value counted from 0 in declaration order.
 */
namespace DaldaTro.Models.Common
{
    public enum CustomSettings { ShowActMonNotification, CleanTempRecycleFiles, CleanTempInternetFiles, AutoLiveUpdate, LiveUpdateReminder, DontQuarantineBackup }
    public enum AdvanceSettings { WindowStartScan,SkipCompressFile,ProtectSysRegistry,CopyProtection,BlockReplicatingPattern,AutoQuarantine,CleanBroswer,HeuristicScanML,CookiesScan,EnableGamingMode,ActiveMonitor}

    public enum ENUM_SCAN_CONDITION
    {
        ENUM_SC_DO_NOT_RUN_SCAN,
        ENUM_SC_AUTOSCAN,
        ENUM_SC_SCHEDULED,
        ENUM_SC_USERCLICKED,
        ENUM_SC_FORCEFULLSCAN,
        ENUM_SC_CMDCONTINUESCAN,
        ENUM_SC_CUSTOMSCAN,
        ENUM_SC_SETTINGSDLG,
        ENUM_SC_REGISTERNOW
    }
    public enum E_RECOVER_SPYWARE_ACTION
    {
        E_ACTION_NONE,
        E_ACTION_LOADING_SPYWARE_DB,
        E_ACTION_RECOVER,
        E_ACTION_EXCLUDE_RECOVER,
        E_ACTION_DELETE
    }

    /// <summary>
    /// ScanThreatReportEntity compares ActionStatus against these values as ints, so None 0,
    /// Cleaned 1 and Repaired 2 must keep this order for its labels to stay correct.
    /// </summary>
    public enum ScanActionStatus { None, Cleaned, Repaired }

    public enum TYPE_OF_SCAN
    {
        ENUM_SCAN_QUICK,
        ENUM_SCAN_CUSTOM,
        ENUM_SCAN_FULL,
    }
}
