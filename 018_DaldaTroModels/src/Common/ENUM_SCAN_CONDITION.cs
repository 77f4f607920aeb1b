/*
 * Scan start reasons numbered 0 to 8; ScanStartInfo.iMessageId carries these values as a plain
 * int.
 */
namespace DaldaTro.Models.Common
{
    public enum ENUM_SCAN_CONDITION : int
    {
        ENUM_SC_DO_NOT_RUN_SCAN = 0,
        ENUM_SC_AUTOSCAN,
        ENUM_SC_SCHEDULED,
        ENUM_SC_USERCLICKED,
        ENUM_SC_FORCEFULLSCAN,
        ENUM_SC_CMDCONTINUESCAN,
        ENUM_SC_CUSTOMSCAN,
        ENUM_SC_SETTINGSDLG,
        ENUM_SC_REGISTERNOW
    }
}
