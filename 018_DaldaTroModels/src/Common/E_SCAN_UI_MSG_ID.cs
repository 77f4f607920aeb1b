/*
 * Names each scanner stage for the UI by taking the number of an SD_Message_Info member, so the
 * values follow that type: renumbering it renumbers these, while reordering members here changes
 * nothing.
 */
namespace DaldaTro.Models.Common
{
    /// <summary>
    /// Scan progress message ids that ScanStatusData.iMessageId carries. They are the scanner
    /// notices of SD_Message_Info (200 to 230), so both enums give one number to each notice.
    /// </summary>
    public enum E_SCAN_UI_MSG_ID : int
    {
        /// <summary>
        /// Keep the aliases one to one; two members with the same value would make ToString and
        /// Enum.GetName return only one of their names.
        /// </summary>
        SCAN_STATUS_CHECKING_PROCESS = SD_Message_Info.Starting_Process_Scanner,
        SCAN_STATUS_SCANNING_COOKIES = SD_Message_Info.Starting_Cookie_Scanner,
        SCAN_STATUS_SCANNING_FOLDER = SD_Message_Info.Starting_Folder_Scanner,
        SCAN_STATUS_SCANNING_FILE = SD_Message_Info.Starting_File_Scanner,
        SCAN_STATUS_APPINIT_DLL = SD_Message_Info.Starting_AppInit_DLL_Scanner,
        SCAN_STATUS_BHO = SD_Message_Info.Starting_BHO_Scanner,
        SCAN_STATUS_ACTIVEX = SD_Message_Info.Starting_ActiveX_Scanner,
        SCAN_STATUS_MENUEXT = SD_Message_Info.Starting_MenuExt_Key_Scanner,
        SCAN_STATUS_MENUEXTVAL = SD_Message_Info.Starting_MenuExt_Value_Scanner,
        SCAN_STATUS_RUNENTRY = SD_Message_Info.Starting_RunEntry_Scanner,
        SCAN_STATUS_TOOLBAR = SD_Message_Info.Starting_Toolbar_Scanner,
        SCAN_STATUS_SERVICES = SD_Message_Info.Starting_Services_Scanner,
        SCAN_STATUS_SSODL = SD_Message_Info.Starting_SSODL_Scanner,
        SCAN_STATUS_SHAREDTASK = SD_Message_Info.Starting_SharedTask_Scanner,
        SCAN_STATUS_SHAREDDLLS = SD_Message_Info.Starting_SharedDlls_Scanner,
        /// <summary>
        /// A received number that no member here takes, such as another SD_Message_Info notice,
        /// still converts to this enum, but Enum.IsDefined returns false and ToString gives digits.
        /// </summary>
        SCAN_STATUS_SHELLEXECHOOKS = SD_Message_Info.Starting_ShellExecuteHooks_Scanner,
        SCAN_STATUS_NOTIFY = SD_Message_Info.Starting_Notify_Scanner,
        SCAN_STATUS_REGKEY = SD_Message_Info.Starting_RegKey_Scanner,
        SCAN_STATUS_REGVALUE = SD_Message_Info.Starting_RegVal_Scanner,
        SCAN_STATUS_REGFIX = SD_Message_Info.Starting_RegFix_Scanner,
        SCAN_STATUS_SIGNATURE = SD_Message_Info.Starting_Signature_Scanner,
        SCAN_STATUS_ROOTKITP = SD_Message_Info.Starting_Rootkit_Process_Scanner,
        SCAN_STATUS_ROOTKITFS = SD_Message_Info.Starting_Rootkit_FileSystem_Scanner,
        SCAN_STATUS_ROOTKITREG = SD_Message_Info.Starting_Rootkit_Registry_Scanner,
        /// <summary>
        /// Aliases the combined signature and virus scanner, separate from SCAN_STATUS_SIGNATURE
        /// above.
        /// </summary>
        SCAN_STATUS_SIGVIR = SD_Message_Info.Starting_Signature_And_Virus_Scanner,
        /// <summary>
        /// Named SPECIALFILE here, but it aliases the SpecialSpy scanner.
        /// </summary>
        SCAN_STATUS_SPECIALFILE = SD_Message_Info.Starting_SpecialSpy_Scanner,
        SCAN_STATUS_KEYSTROKE = SD_Message_Info.Starting_KeyLogger_Scanner,
        SCAN_STATUS_NETWORK = SD_Message_Info.Starting_Network_Scanner,
        SCAN_STATUS_STARTUP = SD_Message_Info.Starting_Startup_Scanner,
        /// <summary>
        /// The only member not named for a scanner starting; it marks the end of the scan.
        /// </summary>
        SCAN_SCANFINISHED = SD_Message_Info.Finished_Scanning
    }
}
