 
 /*
  * Assigns a fixed integer to each message code and groups the codes by numeric range. Values 0 to
  * 157 come in item and report pairs, 200 to 230 cover the Starting_ codes and Finished_Scanning,
  * and separate blocks run from 300 up to 4012. Every member up to SCANNER_UnSupportedCall has an
  * explicit value, so reordering those lines leaves their numbers unchanged. The members after it
  * take implicit values counting up from 4013, so their numbers depend on their position.
  */
 namespace DaldaTro.Models.Common
 {
     /// <summary>
     /// The underlying type is int. No member uses values such as 44 to 99 or 159 to 199, so
     /// casting one of those integers to this enum gives a value with no name, which Enum.IsDefined
     /// reports as false.
     /// </summary>
     public enum SD_Message_Info
     {
         /// <summary>
         /// From here to 157 each item code is even and its report code is the next odd number, so
         /// report = item + 1 and item = report &amp; ~1. For example, File 6 pairs with
         /// File_Report 7, and Virus_File 138 with Virus_File_Report 139. This rule holds only
         /// while members are added here as even and odd pairs.
         /// </summary>
         Process                 = 0,
         Process_Report          = 1,
         Cookie                  = 2,
         Cookie_Report           = 3,
         Folder                  = 4,
         Folder_Report           = 5,
         File                    = 6,
         File_Report             = 7,
 
         /// <summary>
         /// The numbering continues without a gap from 8.
         /// </summary>
         MD5                     = 8,
         MD5_Report              = 9,
         ExecPath                = 10,
         ExecPath_Report         = 11,
         GenPEScan               = 12,
         GenPEScan_Report        = 13,
 
 
         /// <summary>
         /// The blank lines leave no gap in values: Rootkit_Process takes 14, right after
         /// GenPEScan_Report at 13.
         /// </summary>
         Rootkit_Process         = 14,
         Rootkit_Process_Report = 15,
         Rootkit_File = 16,
         Rootkit_File_Report = 17,
         Rootkit_Folder = 18,
         Rootkit_Folder_Report = 19,
 
         Special_Process             = 20,
         Special_Process_Report      = 21,
         Special_File                = 22,
         Special_File_Report         = 23,
         Special_Folder              = 24,
         Special_Folder_Report       = 25,
         KeyLogger_Process           = 26,
         KeyLogger_Process_Report    = 27,
         KeyLogger_File              = 28,
         KeyLogger_File_Report       = 29,
         KeyLogger_Folder            = 30,
         KeyLogger_Folder_Report     = 31,
         FilePath                    = 32,
         FilePath_Report             = 33,
         SplSpy                      = 34,
         SplSpy_Report               = 35,
         System_File_Replace        = 36,
         System_File_Replace_Report = 37,
         Recursive_Quarantine       = 38,
         Recursive_Quarantine_Report = 39,
         Pattern_File               = 40,
         Pattern_File_Report        = 41,
         Status_Bar_File            = 42,
         Status_Bar_File_Report     = 43,
         /// <summary>
         /// The second paired range starts at 100, leaving 44 to 99 unused. BHO 100 and BHO_Report
         /// 101 follow the same even and odd rule.
         /// </summary>
         BHO                         = 100,
         BHO_Report                  = 101,
         ActiveX                     = 102,
         ActiveX_Report              = 103,
         MenuExt_Key                 = 104,
         MenuExt_Key_Report          = 105,
         MenuExt_Value               = 106,
         MenuExt_Value_Report        = 107,
         Run1                        = 108,
         Run1_Report                 = 109,
         Toolbar                     = 110,
         Toolbar_Report              = 111,
         RegKey                      = 112,
         RegKey_Report               = 113,
         Service                     = 114,
         Service_Report              = 115,
         SSODL                       = 116,
         SSODL_Report                = 117,
         SharedTask                  = 118,
         SharedTask_Report           = 119,
         SharedDlls                  = 120,
         SharedDlls_Report           = 121,
         ShellExecuteHooks           = 122,
         ShellExecuteHooks_Report    = 123,
         Notify                      = 124,
         Notify_Report               = 125,
         RegValue                    = 126,
         RegValue_Report             = 127,
         RegData                     = 128,
         RegData_Report              = 129,
         RegFix                      = 130,
         RegFix_Report               = 131,
         Rootkit_RegKey              = 132,
         Rootkit_RegKey_Report       = 133,
         Rootkit_RegVal              = 134,
         Rootkit_RegVal_Report       = 135,
         Virus_Process               = 136,
         Virus_Process_Report        = 137,
         Virus_File                  = 138,
         Virus_File_Report           = 139,
         Virus_File_Repair           = 140,
         Virus_File_Repair_Report    = 141,
         Virus_RegKey                = 142,
         Virus_RegKey_Report         = 143,
         Virus_RegVal                = 144,
         Virus_RegVal_Report         = 145,
         Special_RegKey              = 146,
         Special_RegKey_Report       = 147,
         Special_RegVal              = 148,
         Special_RegVal_Report       = 149,
         Special_RegFix              = 150,
         Special_RegFix_Report       = 151,
         Module                      = 152,
         Module_Report               = 153,
         AppInit                     = 154,
         AppInit_Report              = 155,
         Network                     = 156,
         Network_Report              = 157,
         /// <summary>
         /// Cookie_New is the only member from 0 to 158 without a report partner. Item + 1 would
         /// give 159, which no member has.
         /// </summary>
         Cookie_New                  = 158,
 
         /// <summary>
         /// Values 200 to 229 hold one Starting_ code per scanner and have no report pairs.
         /// Finished_Scanning at 230 closes the block.
         /// </summary>
         Starting_Process_Scanner                = 200,
         Starting_Cookie_Scanner                 = 201,
         Starting_Folder_Scanner                 = 202,
         Starting_File_Scanner                   = 203,
         Starting_AppInit_DLL_Scanner            = 204,
         Starting_BHO_Scanner                    = 205,
         Starting_ActiveX_Scanner                = 206,
         Starting_MenuExt_Key_Scanner            = 207,
         Starting_MenuExt_Value_Scanner          = 208,
         Starting_RunEntry_Scanner               = 209,
         Starting_Toolbar_Scanner                = 210,
         Starting_Services_Scanner               = 211,
         Starting_SSODL_Scanner                  = 212,
         Starting_SharedTask_Scanner             = 213,
         Starting_SharedDlls_Scanner             = 214,
         Starting_ShellExecuteHooks_Scanner      = 215,
         Starting_Notify_Scanner                 = 216,
         Starting_RegKey_Scanner                 = 217,
         Starting_RegVal_Scanner                 = 218,
         Starting_RegFix_Scanner                 = 219,
         Starting_Signature_Scanner              = 220,
         Starting_Rootkit_Process_Scanner        = 221,
         Starting_Rootkit_FileSystem_Scanner     = 222,
         Starting_Rootkit_Registry_Scanner       = 223,
         Starting_Signature_And_Virus_Scanner    = 224,
         Starting_SpecialSpy_Scanner             = 225,
         Starting_KeyLogger_Scanner              = 226,
         Starting_Heuristic_Scanner              = 227,
         Starting_Network_Scanner                = 228,
         Starting_Startup_Scanner                = 229,
         Finished_Scanning                       = 230,
 
         /// <summary>
         /// From 300 the values run one by one up to 341 with no gaps. Pause_Scanning 308,
         /// Resume_Scanning 309 and Scanner_Paused 310 are three distinct codes.
         /// </summary>
         Stop_Scanning                           = 300,
         Perform_SplQuarantine                   = 301,
         Finished_Quarantine                     = 302,
         Perform_Restore                         = 303,
         Finished_Recovery                       = 304,
         Restart_Required                        = 305,
         Total_DB_Count                          = 306,
         Report_Scanner_Failure                  = 307,
         Pause_Scanning                          = 308,
         Resume_Scanning                         = 309,
         Scanner_Paused                          = 310,
         Scanner_NotRunning                      = 311,
         GamingMode                              = 312,
         SetProxySetting                         = 313,
         SetNativeScanSetting                    = 314,
         SetCopyPasteSetting                     = 315,
         IsScanner_Ready                         = 316,
         ScanSingleFile                          = 317,
         Quarantine_MailDB_Entry                 = 318,
 
         Enable_Replication                      = 319,
 
         WD_StartingApp                          = 320,
         WD_StoppingApp                          = 321,
         WD_AppCrashed                           = 322,
 
         Exit_Scanner                            = 323,
         Stop_Exit_Scanner                       = 324,
         Enable_Stop_WD                          = 325,
         Register_WD_PID                         = 326,
         Start_LiveUpdate_process                = 327,
         WD_ShutdownSD                           = 328,
         WD_RestartAfterShutdown                 = 329,
         WD_StartSD                              = 330,
         AM_Notification                         = 331,
         Quarantine_DB_Entry                     = 332,
         TerminateCMDScanner                     = 333,
         DiskFullMessage                         = 334,
         Exit_MaxSDTray                          = 335,
 
         Finished_Saving_DB                      = 336,
         TimeRemainingMsg                        = 337,
         LockWorkstationMsg                      = 338,
         TextToSpeech                            = 339,
         NetworkEnableDisable                    = 340,
         SD_ScanFile                             = 341,
         /// <summary>
         /// A new block starts at 400, leaving 342 to 399 unused, and runs without gaps up to 416.
         /// </summary>
         Custom_Field1                           = 400,
         Install_Firewall                        = 401,
         Install_Firewall_MSI                    = 402,
         Show_AUSuccessDlg                       = 403,
         Delete_TempFile                         = 404,
         LaunchAppAs_USER                        = 405,
         Manage_SystemRestore                    = 406,
         Fix_LSP                                 = 407,
         SendGuid                                = 408,
         ValidateAdmin                           = 409,
 
         RestorePolicySetting                    = 410,
         EmailReloadDataBase                     = 411,
         ReloadDataBase                          = 412,
         LaunchAppAsSystem                       = 413,
 
         Scanner_Is_Ready                        = 414,
         Set_RegistrySetting                     = 415,
 
         SetNativeScanSettingEnterprise          = 416,
         /// <summary>
         /// From 500 on, each block starts on a round hundred: 500, 600, 700 to 703, 800 and 900 to
         /// 906, with unused numbers in between.
         /// </summary>
         MTS_Options = 500,
         RO_StartScan = 600,
         IO_StartOpimize = 700,
         IO_StartRollBack = 701,
         IO_Finish_Optimize = 702,
         IO_Finish_Rollback = 703,
         PCP_StartScan = 800,
 
         RC_StartScan = 900,
         RC_StopScan = 901,
         RC_ScanStatus = 902,
         RC_Quarantine = 903,
         RC_Recover = 904,
         RC_Ignore_Entries = 905,
         RC_FinishedScan = 906,
 
         /// <summary>
         /// This block shares the RC_ prefix with the 900 block but has its own numbers, 1000 to
         /// 1007, so the prefix alone does not identify the range.
         /// </summary>
         RC_Analyze = 1000,
         RC_Defrag = 1001,
         RC_StopDefrag = 1002,
         RC_Finished_Analyze = 1003,
         RC_Finished_Defrag = 1004,
         RC_Finished_Rollback = 1005,
         RC_Finished_Stopping = 1006,
         RC_UpdateRecover = 1007,
 
         /// <summary>
         /// The 2000 to 2007 block mixes RC_ members with other names. Perform_Quarentine 2005 and
         /// Perform_Recover 2006 are separate codes from Perform_SplQuarantine 301 and
         /// Perform_Restore 303.
         /// </summary>
         RC_StartIgnoring = 2000,
         RC_Ignoring = 2001,
         RC_Ignore_Recover = 2002,
         RC_FinishedIgnoring = 2003,
         Finished_LiveUpdate = 2004,
         Perform_Quarentine = 2005,
         Perform_Recover = 2006,
         RegisterPlugin = 2007,
         /// <summary>
         /// DBC_ members take 3000 to 3019 without gaps. DBC_SetGamingMode 3010 is a different code
         /// from GamingMode 312.
         /// </summary>
         DBC_FinalConstruct = 3000,
         DBC_FinalRelease = 3001,
         DBC_ReloadAllDB = 3002,
         DBC_IsExcluded = 3003,
         DBC_Exclude = 3004,
         DBC_Recover = 3005,
         DBC_GetThreatInfo = 3006,
         DBC_GetRemoveDBData = 3007,
         DBC_AddToRemoveDB = 3008,
         DBC_AddFileToRescannedDB = 3009,
         DBC_SetGamingMode = 3010,
         DBC_GetScanStatus = 3011,
         DBC_SetScanStatus = 3012,
         DBC_ReloadRemoveDB = 3013,
         DBC_AddMailToRemoveDB = 3014,
         DBC_GetMailRemoveDBData = 3015,
         DBC_ReloadMailRemoveDB = 3016,
         DBC_IsServerReady = 3017,
         DBC_ServerReady = 3018,
         DBC_UnSupportedCall = 3019,
 
         /// <summary>
         /// SCANNER_ members take 4000 to 4012 without gaps. SCANNER_ScanFile 4009 differs from
         /// ScanSingleFile 317 and SD_ScanFile 341.
         /// </summary>
         SCANNER_FinalConstruct = 4000,
         SCANNER_FinalRelease = 4001,
         SCANNER_ReloadScanner = 4002,
         SCANNER_SetAutomationLabStatus = 4003,
         SCANNER_ReloadInstantINI = 4004,
         SCANNER_ReloadMailScannerDB = 4005,
         SCANNER_UnloadScanner = 4006,
         SCANNER_IsScannerReady = 4007,
         SCANNER_ScannerReady = 4008,
         SCANNER_ScanFile = 4009,
         SCANNER_ScanADS = 4010,
         SCANNER_ExitScanner = 4011,
 
         /// <summary>
         /// This is the last member with an explicit value. Every member after it gets the previous
         /// value plus one.
         /// </summary>
         SCANNER_UnSupportedCall = 4012,
         /// <summary>
         /// Install_Firewall_Setup is therefore 4013 and UnRegister_WD_PPL is 4023. Inserting a
         /// member anywhere in this tail shifts every later value up by one.
         /// </summary>
         Install_Firewall_Setup,
         RestartFirewallMonitor,
         StopFirewallMonitor,
         EnableDisablePlugin,
         Skip_Folder,
         DeleteLocalDB,
         FSMonitorRestart,
         ChangeFilesLocalDBValue,
         Uninstall_Firewall_Setup,
         Enable_Stop_WD_PPL,
         UnRegister_WD_PPL,
 
         /// <summary>
         /// ResetProToIS is 4024, and Reserve_1 to Reserve_4 take 4025 to 4028.
         /// </summary>
         ResetProToIS,
         Reserve_1,
         Reserve_2,
         Reserve_3,
         Reserve_4,
 
         /// <summary>
         /// Max_Scan_Type is 4029, one above Reserve_4. It moves up whenever an implicit member is
         /// added before it.
         /// </summary>
         Max_Scan_Type
     };
 }
