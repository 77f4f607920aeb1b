/*
 * Defines the numeric codes of the scan message protocol. SD_Message_Type holds the base of each
 * category, and SD_Message_Info restarts its numbering at the same bases. Each member's value is
 * therefore the last explicit value plus its position after it. Because members between bases
 * carry no values of their own, inserting, removing or reordering one shifts every later code in
 * that block, which then no longer agrees with any stored or exchanged number.
 */
namespace DaldaTro.Models.Common
{
    //Scan Info Type
    public class SD_Message_Type
    {
        /// <summary>
        /// Bases step by 100 up to 1000 and then by 1000, and each one matches an explicit start
        /// value in SD_Message_Info.
        /// </summary>
        public const int SD_Message_Info_TYPE_FILE = 0;
        public const int SD_Message_Info_TYPE_REG = 100;
        public const int SD_Message_Info_TYPE_INFO = 200;
        public const int SD_Message_Info_TYPE_ADMIN = 300;
        public const int SD_Message_Info_TYPE_CUSTOM = 400;
        public const int SD_Message_Info_TYPE_MTS = 500;
        public const int SD_Message_Info_TYPE_RO = 600;
        public const int SD_Message_Info_TYPE_IO = 700;
        public const int SD_Message_Info_TYPE_PCP = 800;
        public const int SD_Message_Info_TYPE_RC = 900;
        public const int SD_Message_Info_TYPE_RC_DEFRAG = 1000;
        public const int SD_Message_Info_TYPE_RC_Ignore = 2000;
        public const int SD_Message_Info_TYPE_DBCache = 3000;
        public const int SD_Message_Info_TYPE_Scanner = 4000;
    }

    public enum SD_Message_Info
    {
        /// <summary>
        /// Each name is followed by its _Report partner, so pairs take consecutive values: Process
        /// 0 and Process_Report 1, Cookie 2 and 3, File 6 and File_Report 7. This block runs from 0
        /// to 43, below the next base of 100.
        /// </summary>
        Process, Process_Report,
        Cookie, Cookie_Report,
        Folder, Folder_Report,
        File, File_Report,

        MD5, MD5_Report,
        ExecPath, ExecPath_Report,
        GenPEScan, GenPEScan_Report,

        Rootkit_Process, Rootkit_Process_Report,
        Rootkit_File, Rootkit_File_Report,
        Rootkit_Folder, Rootkit_Folder_Report,

        Special_Process, Special_Process_Report,
        Special_File, Special_File_Report,
        Special_Folder, Special_Folder_Report,

        KeyLogger_Process, KeyLogger_Process_Report,
        KeyLogger_File, KeyLogger_File_Report,
        KeyLogger_Folder, KeyLogger_Folder_Report,

        FilePath, FilePath_Report,
        SplSpy, SplSpy_Report,
        System_File_Replace, System_File_Replace_Report,
        Recursive_Quarantine, Recursive_Quarantine_Report,
        Pattern_File, Pattern_File_Report,
        Status_Bar_File, Status_Bar_File_Report,

        /// <summary>
        /// Registry-type entries restart at 100, so BHO_Report is 101 and ActiveX is 102; the block
        /// ends with Network_Report at 157.
        /// </summary>
        BHO = 100, BHO_Report,
        ActiveX, ActiveX_Report,
        MenuExt_Key, MenuExt_Key_Report,
        MenuExt_Value, MenuExt_Value_Report,
        Run1, Run1_Report,
        Toolbar, Toolbar_Report,
        RegKey, RegKey_Report,
        Service, Service_Report,
        SSODL, SSODL_Report,
        SharedTask, SharedTask_Report,
        SharedDlls, SharedDlls_Report,
        ShellExecuteHooks, ShellExecuteHooks_Report,
        Notify, Notify_Report,
        RegValue, RegValue_Report,
        RegData, RegData_Report,
        RegFix, RegFix_Report,

        Rootkit_RegKey, Rootkit_RegKey_Report,
        Rootkit_RegVal, Rootkit_RegVal_Report,

        Virus_Process, Virus_Process_Report,
        Virus_File, Virus_File_Report,
        Virus_File_Repair, Virus_File_Repair_Report,
        Virus_RegKey, Virus_RegKey_Report,
        Virus_RegVal, Virus_RegVal_Report,

        Special_RegKey, Special_RegKey_Report,
        Special_RegVal, Special_RegVal_Report,
        Special_RegFix, Special_RegFix_Report,

        Module, Module_Report,
        AppInit, AppInit_Report,

        Network, Network_Report,

        /// <summary>
        /// Cookie_New has no _Report partner and takes 158.
        /// </summary>
        Cookie_New,

        /// <summary>
        /// Scanner start notices begin at 200 and run through Finished_Scanning at 230.
        /// </summary>
        Starting_Process_Scanner = 200, Starting_Cookie_Scanner,
        Starting_Folder_Scanner, Starting_File_Scanner, Starting_AppInit_DLL_Scanner,
        Starting_BHO_Scanner, Starting_ActiveX_Scanner,
        Starting_MenuExt_Key_Scanner, Starting_MenuExt_Value_Scanner, Starting_RunEntry_Scanner,
        Starting_Toolbar_Scanner, Starting_Services_Scanner, Starting_SSODL_Scanner,
        Starting_SharedTask_Scanner, Starting_SharedDlls_Scanner, Starting_ShellExecuteHooks_Scanner,
        Starting_Notify_Scanner, Starting_RegKey_Scanner, Starting_RegVal_Scanner,
        Starting_RegFix_Scanner, Starting_Signature_Scanner, Starting_Rootkit_Process_Scanner,
        Starting_Rootkit_FileSystem_Scanner, Starting_Rootkit_Registry_Scanner, Starting_Signature_And_Virus_Scanner,
        Starting_SpecialSpy_Scanner, Starting_KeyLogger_Scanner, Starting_Heuristic_Scanner,
        Starting_Network_Scanner, Starting_Startup_Scanner,
        Finished_Scanning,

        /// <summary>
        /// Control and status messages start at 300 and reach SD_ScanFile at 341.
        /// </summary>
        Stop_Scanning = 300, Perform_SplQuarantine, Finished_Quarantine,
        Perform_Restore, Finished_Recovery,
        Restart_Required,
        Total_DB_Count,
        Finished_Scan, Pause_Scanning, Resume_Scanning, Scanner_Paused, Scanner_NotRunning, GamingMode,
        SetProxySetting, SetNativeScanSetting, SetCopyPasteSetting,
        IsScanner_Ready, ScanSingleFile, Quarantine_MailDB_Entry, Enable_Replication,
        WD_StartingApp, WD_StoppingApp, WD_AppCrashed, Exit_Scanner, Stop_Exit_Scanner, Enable_Stop_WD, Register_WD_PID,
        Start_LiveUpdate_process, WD_ShutdownSD, WD_RestartAfterShutdown, WD_StartSD,
        AM_Notification, Quarantine_DB_Entry, TerminateCMDScanner, DiskFullMessage, Exit_MaxSDTray,
        Finished_Saving_DB, TimeRemainingMsg, LockWorkstationMsg, TextToSpeech, NetworkEnableDisable,
        SD_ScanFile,

        /// <summary>
        /// Custom messages begin at 400 and end with SetNativeScanSettingEnterprise at 416.
        /// </summary>
        Custom_Field1 = 400, Install_Firewall, Install_Firewall_MSI, Show_AUSuccessDlg, Delete_TempFile,
        LaunchAppAs_USER, Manage_SystemRestore, Fix_LSP, SendGuid, ValidateAdmin, RestorePolicySetting, EmailReloadDataBase,
        ReloadDataBase, LaunchAppAsSystem, Scanner_Is_Ready, Set_RegistrySetting, SetNativeScanSettingEnterprise,

        /// <summary>
        /// MTS_Options, RO_StartScan and PCP_StartScan each hold the single value at their base;
        /// the IO block runs from 700 to 703.
        /// </summary>
        MTS_Options = 500,
        RO_StartScan = 600,
        IO_StartOpimize = 700, IO_StartRollBack, IO_Finish_Optimize, IO_Finish_Rollback,
        PCP_StartScan = 800,
        /// <summary>
        /// RC_StartScan through RC_FinishedScan take 900 to 906.
        /// </summary>
        RC_StartScan = 900, RC_StopScan, RC_ScanStatus, RC_Quarantine, RC_Recover, RC_Ignore_Entries,
        RC_FinishedScan,
        /// <summary>
        /// This block matches SD_Message_Info_TYPE_RC_DEFRAG and runs from 1000 to 1007.
        /// </summary>
        RC_Analyze = 1000, RC_Defrag, RC_StopDefrag, RC_Finished_Analyze, RC_Finished_Defrag,
        RC_Finished_Rollback, RC_Finished_Stopping, RC_UpdateRecover,
        /// <summary>
        /// Counting from 2000, RC_FinishedIgnoring is 2003, and Finished_LiveUpdate,
        /// Perform_Quarentine, Perform_Recover and RegisterPlugin follow at 2004 to 2007 under the
        /// same base.
        /// </summary>
        RC_StartIgnoring = 2000, RC_Ignoring, RC_Ignore_Recover, RC_FinishedIgnoring, Finished_LiveUpdate,
        Perform_Quarentine, Perform_Recover, RegisterPlugin,
        /// <summary>
        /// Members with the DBC_ prefix take 3000 to 3019.
        /// </summary>
        DBC_FinalConstruct = 3000, DBC_FinalRelease, DBC_ReloadAllDB, DBC_IsExcluded, DBC_Exclude, DBC_Recover,
        DBC_GetThreatInfo, DBC_GetRemoveDBData, DBC_AddToRemoveDB, DBC_AddFileToRescannedDB, DBC_SetGamingMode,
        DBC_GetScanStatus, DBC_SetScanStatus, DBC_ReloadRemoveDB, DBC_AddMailToRemoveDB, DBC_GetMailRemoveDBData,
        DBC_ReloadMailRemoveDB, DBC_IsServerReady, DBC_ServerReady, DBC_UnSupportedCall,
        /// <summary>
        /// Counting from 4000, the scanner codes reach SCANNER_UnSupportedCall at 4012, and the
        /// members after it continue the same count, so Install_Firewall_Setup is 4013.
        /// </summary>
        SCANNER_FinalConstruct = 4000, SCANNER_FinalRelease, SCANNER_ReloadScanner, SCANNER_SetAutomationLabStatus,
        SCANNER_ReloadInstantINI, SCANNER_ReloadMailScannerDB, SCANNER_UnloadScanner, SCANNER_IsScannerReady,
        SCANNER_ScannerReady, SCANNER_ScanFile, SCANNER_ScanADS, SCANNER_ExitScanner, SCANNER_UnSupportedCall,
        Install_Firewall_Setup, RestartFirewallMonitor, StopFirewallMonitor, EnableDisablePlugin, Skip_Folder, DeleteLocalDB,
        FSMonitorRestart, ChangeFilesLocalDBValue, Uninstall_Firewall_Setup, Enable_Stop_WD_PPL, UnRegister_WD_PPL, ResetProToIS,
        /// <summary>
        /// Reserve_1 to Reserve_4 take 4025 to 4028, which leaves Max_Scan_Type at 4029.
        /// </summary>
        Reserve_1, Reserve_2, Reserve_3, Reserve_4, Max_Scan_Type
    }
}
