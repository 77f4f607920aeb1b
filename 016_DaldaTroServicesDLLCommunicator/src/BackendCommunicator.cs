using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.ComModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.Interfaces.Services;

namespace DaldaTro.Services.DLLCommunicator
{
    /// <summary>
    /// Wraps the native scanning library. It turns engine callbacks into Prism events and keeps the
    /// threats reported during the current scan so that some of them can be quarantined by index.
    /// </summary>
    public class BackendCommunicator : IBackendCommunicator
    {
        #region Local Attributes

        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Threats collected from result callbacks during the current scan. It is replaced with a
        /// new list whenever a computer or USB scan starts.
        /// </summary>
        private List<ScanThreatReportEntity> _threatReportList;

        #endregion

        #region Public Attributes
        /// <summary>
        /// Holds the status callback handed to the native engine. It must stay referenced for as
        /// long as a scan can report progress, so it is reassigned on each start rather than
        /// created as a temporary.
        /// </summary>
        public ScanStatusDelegate oScanStatus { get; set; }

        /// <summary>
        /// Holds the result callback handed to the native engine. It follows the same lifetime rule
        /// as the status callback.
        /// </summary>
        public ScanResultDelegate oScanResult { get; set; }

        public List<ScanThreatReportEntity> ThreatReportList
        {
            get { return _threatReportList; }
            set { _threatReportList = value; }
        }

        #endregion

        #region Dll Imports

        /// <summary>
        /// Starts the scan.
        /// </summary>
        /// <param name="oScanStatus">The o scan status.</param>
        /// <param name="oScanResult">The o scan result.</param>
        /// <param name="oScanStartInfo">The o scan start information.</param>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void StartScanFromUI(ScanStatusDelegate oScanStatus, ScanResultDelegate oScanResult, ScanStartInfo oScanStartInfo);       
        /// <summary>
        /// Does the quarantine.
        /// </summary>
        /// <param name="iQuarantineDataLength">Length of the quarantine data.</param>
        /// <param name="ptrQuarantineData">The data for quarantine.</param>
        /// <param name="iTotalCount">The total count.</param>
        /// <param name="ptrQuarantinedResult">The result.</param>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void DoManualQuarantine(UInt32 iQuarantineDataLength, UInt32[] ptrQuarantineData,UInt32 iTotalCount, [In, Out] UInt32[] ptrQuarantinedResult);

        /// <summary>
        /// Launches the UI for scan backend operations.
        /// </summary>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool LaunchWPFUI();

        /// <summary>
        /// Closes the UI.
        /// </summary>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool CloseWPFUI();

        /// <summary>
        /// Checks the state of the scanner.
        /// </summary>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool CheckScannerRunningState();

        /// <summary>
        /// Pause Resume Scanner.
        /// </summary>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void PauseResumeScanner();

        /// <summary>
        /// Stops the scanner.
        /// </summary>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void StopScanner();

        /// <summary>
        /// Starts the USB scan.
        /// </summary>
        /// <param name="oScanStatus">The o scan status.</param>
        /// <param name="oScanResult">The o scan result.</param>
        /// <param name="oScanStartInfo">The o scan start information.</param>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void StartScanFromUSB(ScanStatusDelegate oScanStatus, ScanResultDelegate oScanResult, ScanStartInfo oScanStartInfo);

        /// <summary>
        /// Does the USB quarantine.
        /// </summary>
        /// <param name="iQuarantineDataLength">Length of the quarantine data.</param>
        /// <param name="ptrQuarantineData">The data for quarantine.</param>
        /// <param name="iTotalCount">The total count.</param>
        /// <param name="ptrQuarantinedResult">The result.</param>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void DoManualUSBQuarantine(UInt32 iQuarantineDataLength, UInt32[] ptrQuarantineData, UInt32 iTotalCount, [In, Out] UInt32[] ptrQuarantinedResult);

        /// <summary>
        /// Stops the USB scan.
        /// </summary>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void StopUSBScanner();


        /// <summary>
        /// Closes the usb portal
        /// </summary>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern bool CloseUSBUI();

        /// <summary>
        /// Sends the shutdown status.
        /// </summary>
        /// <param name="bShutdown">if set to <c>true</c> [i shutdown].</param>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void UsbShutdownStatus(bool bShutdown);

        /// <summary>
        /// Shutdowns the reboot system.
        /// </summary>
        /// <param name="iStatus">The i status.</param>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void ShutdownRebootSystem(int iStatus);

        /// <summary>
        /// Gets the advance settings.
        /// </summary>
        /// <param name="CustomSettingLength">Length of the custom setting.</param>
        /// <param name="ArrCustomSetting">The array custom setting.</param>
        [DllImport("AuBKComDll.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern void GetAdvanceSettings(ref int CustomSettingLength, int[] ArrCustomSetting);
        #endregion

        #region Delegate Calls Backs

        /// <summary>
        /// called from DLL to call the UI
        /// </summary>
        /// <param name="objScanReportData">changes detaild</param>
        public delegate void ScanResultDelegate(ScanUIReport objScanReportData);

        /// <summary>
        /// called from DLL to call the UI
        /// </summary>
        /// <param name="objScanStatusData">status of the scan</param>
        public delegate void ScanStatusDelegate(ScanStatusData objScanStatusData);

        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="BackendCommunicator"/> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        public BackendCommunicator(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }
        #endregion

        #region Functions

        /// <summary>
        /// Starts a scan.
        /// </summary>
        /// <param name="scanType">Type of the scan.</param>
        /// <param name="scanCondition">The scan condition.</param>
        /// <param name="isDeepScan">if set to <c>true</c> [is deep scan].</param>
        /// <param name="isCriticalScan">if set to <c>true</c> [is critical scan].</param>
        /// <param name="isShutdownFinish">if set to <c>true</c> [is shutdown finish].</param>
        /// <param name="customFilePath">The custom file path.</param>
        public void StartScan(TYPE_OF_SCAN scanType, ENUM_SCAN_CONDITION scanCondition = ENUM_SCAN_CONDITION.ENUM_SCAN_START, bool isDeepScan = false, bool isCriticalScan = false, bool isShutdownFinish = false, string customFilePath = "")
        {
            try
            {
                // A custom path is refused only for a quick scan. Any other scan type passes the
                // path on to the engine unchanged, and an empty path is allowed.
                if (scanType == TYPE_OF_SCAN.TYPE_QUICK_SCAN && !string.IsNullOrWhiteSpace(customFilePath))
                {
                    // The message names custom and full scans, but the check above rejects only a
                    // quick scan with a path.
                    throw new Exception("Custom file scan is only available for custom or full scan.");
                }

                // Starting a scan discards the report list from any earlier scan, so results
                // collected before the start are no longer held here.
                _threatReportList = new List<ScanThreatReportEntity>();
                ScanStartInfo startInfo = new ScanStartInfo()
                {
                    iMessageId = (int)scanCondition,
                    iScanType = (int)scanType,
                    iDeepScan = isDeepScan ? 1 : 0,
                    iCriticalScan = isCriticalScan ? 1 : 0,
                    iShutdownFinish = isShutdownFinish ? 1 : 0,
                    csPath = customFilePath
                };

                // The delegates are kept in properties so they stay referenced while the native
                // engine holds the callbacks. A delegate passed straight into the call could be
                // garbage collected while the engine still calls it, and later progress or result
                // callbacks would then fail.
                oScanStatus = new ScanStatusDelegate(GetScanStatusUpdate);
                oScanResult = new ScanResultDelegate(GetScanResult);

                StartScanFromUI(oScanStatus, oScanResult, startInfo);
            }

            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Gets the scan status update.
        /// </summary>
        /// <param name="objData">The object data.</param>
        public void GetScanStatusUpdate(ScanStatusData objData)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("UI: FileCount:" + objData.dwFilesCount.ToString() + ", Detected:" + objData.dwThreatCount.ToString() + ", Percentage:" + objData.iPercentage.ToString() + ":" + objData.csData);
                // The id of each status message is turned into display text, and the end of a
                // computer or USB scan is marked by comparing it with the matching end message.
                var scanStatus = new ScanStatusEntity
                {
                    FilesCount = objData.dwFilesCount,
                    MessageId = objData.iMessageId,
                    Percentage = objData.iPercentage,
                    ScanPath = objData.csData,
                    ThreatCount = objData.dwThreatCount,
                    ScanStatus = GetScanStatusById(objData.iMessageId),
                    IsCompleted = objData.iMessageId == (int)SD_Message_Info.SD_SCANNER_END || objData.iMessageId == (int)SD_Message_Info.SD_USB_SCANNER_END
                };

                // The engine invokes this callback, so subscribers receive the event on whatever
                // thread the native code uses for it.
                _eventAggregator.GetEvent<ScanningDataRecievedEventMessage>().Publish(scanStatus);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Gets the scan result.
        /// </summary>
        /// <param name="objScanReportData">The object scan report data.</param>
        public void GetScanResult(ScanUIReport objScanReportData)
        {
            try
            {
                System.Diagnostics.Trace.WriteLine("Scan Index: " + objScanReportData.dwIndex.ToString() + "Path:" + objScanReportData.csPath + "Spyware Name:" + objScanReportData.csSpyName);
                var scanThreatReportEntity = new ScanThreatReportEntity
                {
                    ActionStatus = objScanReportData.iActionStatus,
                    Index = objScanReportData.dwIndex,
                    MessageId = objScanReportData.iMessageId,
                    ScanPath = objScanReportData.csPath,
                    SpyName = objScanReportData.csSpyName
                };

                // Each threat is published to the interface first and then recorded in the report
                // list, one event per engine callback.
                _eventAggregator.GetEvent<ScanningReportDataRecievedEventMessage>().Publish(scanThreatReportEntity);

                // The list can be null if results arrive before any scan was started here, or
                // after the caller set the property to null.
                if (ThreatReportList == null)
                {
                    ThreatReportList = new List<ScanThreatReportEntity>();
                }

                ThreatReportList.Add(scanThreatReportEntity);

            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Launches the UI.
        /// </summary>
        public void LaunchUI()
        {
            LaunchWPFUI();
        }

        /// <summary>
        /// Closes the UI.
        /// </summary>
        public void CloseUI()
        {
            CloseWPFUI();
        }

        /// <summary>
        /// Pauses the scan.
        /// </summary>
        public void PauseScan()
        {
            // The native call toggles between paused and running, so the effect depends on the
            // scanner's current state.
            PauseResumeScanner();
        }

        /// <summary>
        /// Resumes the scan.
        /// </summary>
        public void ResumeScan()
        {
            // Resuming calls the same native toggle as pausing. Calling ResumeScan on a running
            // scan, or PauseScan twice, flips the state rather than setting it.
            PauseResumeScanner();
        }

        /// <summary>
        /// Stops the scan.
        /// </summary>
        public void StopScan()
        {
            StopScanner();
        }

        /// <summary>
        /// Gets the scan status by identifier.
        /// </summary>
        /// <param name="messageId">The message identifier.</param>
        /// <returns>The status text.</returns>
        private string GetScanStatusById(int messageId)
        {
            string status = "";
            switch (messageId)
            {
                case (int)SD_Message_Info.SD_SCAN_PROCESS:
                    status = "Starting process scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_COOKIE:
                    status = "Starting cookie scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_FOLDER:
                    status = "Starting folder scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_FILE:
                    status = "Starting file scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_APP_INIT_DLL:
                    status = "Starting app init dll scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_BHO:
                    status = "Starting BHO scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_ACTIVE_X:
                    status = "Starting activeX scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_MENU_EXTENSION_REGKEY:
                    status = "Starting menu extension key scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_MENU_EXTENSION_REGVALUE:
                    status = "Starting menu extension value scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_RUNENTRY:
                    status = "Starting run entry scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_TOOLBAR:
                    status = "Starting toolbar scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SERVICES:
                    status = "Starting services scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SSODL:
                    status = "Starting SSODL scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SHARED_TASK:
                    status = "Starting shared task scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SHARED_DLLS:
                    status = "Starting shared dlls scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SHELL_EXECUTE_HOOKS:
                    status = "Starting shell execute hooks scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_NOTIFY:
                    status = "Starting notify scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_REG_KEY:
                    status = "Starting registry key scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_REG_VALUE:
                    status = "Starting registry value scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_REG_FIX:
                    status = "Starting registry fix scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SIGNATURE:
                    status = "Starting signature scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_ROOTKIT_PROCESS:
                    status = "Starting root kit process scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_ROOTKIT_FILESYSTEM:
                    status = "Starting root kit file system scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_ROOTKIT_REGISTRY:
                    status = "Starting root kit registry scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SIGNATURE_VIRUS:
                    status = "Starting signature and virus scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_SPECIAL_SPY:
                    status = "Starting special spy scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_KEY_LOGGER:
                    status = "Starting key logger scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_NETWORK:
                    status = "Starting network scanner";
                    break;
                case (int)SD_Message_Info.SD_SCAN_STARTUP:
                    status = "Starting startup scanner";
                    break;
                // Both the computer and USB end messages map to the same finished text, and both
                // set IsCompleted in the status update.
                case (int)SD_Message_Info.SD_SCANNER_END:
                    status = "Scan Finished";
                    break;
                case (int)SD_Message_Info.SD_USB_SCANNER_END:
                    status = "Scan Finished";
                    break;
                default:
                    // Any message id without a text above falls back to its enum name. An id
                    // outside the enum prints as its number.
                    status = ((SD_Message_Info)messageId).ToString();
                    break;
            }
            return status;
        }

        /// <summary>
        /// Manual Quarantain Data to be Quarantained
        /// </summary>
        public void ManualQuarantainData(List<ScanThreatReportEntity> scanThreatReportEntities, UInt32 totalThreats)
        {
            // An empty or null selection returns without calling the engine, so no quarantine
            // request with zero items is ever sent.
            if (scanThreatReportEntities == null || !scanThreatReportEntities.Any())
                return;

            // Threats are identified to the engine only by the index it assigned in its result
            // callback, so entries must come from the current scan's report. For example,
            // selecting the threats reported with indices 2 and 5 sends {2, 5} with a length of 2.
            UInt32[] IDs = scanThreatReportEntities.Select(s => s.Index).ToArray();
            // The output buffer is sized one-to-one with the requested indices so the engine can
            // write a result for each of them.
            UInt32[] arrOutData = new UInt32[IDs.Length];

            // The engine gets the number of selected threats and their indices, along with the
            // total threat count for the scan. arrOutData is filled in place by the engine with
            // one result per selected index, and it is not returned to the caller.
            DoManualQuarantine((uint)IDs.Length, IDs, totalThreats, arrOutData);
        }

        /// <summary>
        /// Start USB Scan.
        /// </summary>
        public void StartUSBScan(TYPE_OF_SCAN scanType, ENUM_SCAN_CONDITION iMessageId = ENUM_SCAN_CONDITION.ENUM_SCAN_START, bool isDeepScan = false, bool isCriticalScan = false, bool isShutdownFinish = false, string customFilePath = "")
        {
            try
            {
                // Whatever scan type the caller passes, a USB scan always reports itself as the
                // basic USB scan type to the engine.
                scanType = TYPE_OF_SCAN.TYPE_BASIC_USB_SCAN;
                // As with a computer scan, the report list is reset so only this USB scan's
                // results are kept.
                _threatReportList = new List<ScanThreatReportEntity>();
                ScanStartInfo startInfo = new ScanStartInfo()
                {
                    iMessageId = (int)iMessageId,
                    iScanType = (int)scanType,
                    iDeepScan = isDeepScan ? 1 : 0,
                    iCriticalScan = isCriticalScan ? 1 : 0,
                    iShutdownFinish = isShutdownFinish ? 1 : 0,
                    csPath = customFilePath
                };

                oScanStatus = new ScanStatusDelegate(GetScanStatusUpdate);
                oScanResult = new ScanResultDelegate(GetScanResult);

                StartScanFromUSB(oScanStatus, oScanResult, startInfo);
            }

            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Close USB Application.
        /// </summary>
        public void CloseUSBManagerUI()
        {
            CloseUSBUI();
        }

        /// <summary>
        /// Stop USB Scan
        /// </summary>
        public void StopUSBScan()
        {
            StopUSBScanner();
        }

        /// <summary>
        /// Manual Quarantain Data to be Quarantained
        /// </summary>
        public void ManualUSBQuarantainData(List<ScanThreatReportEntity> scanThreatReportEntities, UInt32 totalThreats)
        {
            // Same rule as the computer quarantine: nothing is sent to the engine for an empty or
            // null selection.
            if (scanThreatReportEntities == null || !scanThreatReportEntities.Any())
                return;

            UInt32[] IDs = scanThreatReportEntities.Select(s => s.Index).ToArray();
            UInt32[] arrOutData = new UInt32[IDs.Length];

            DoManualUSBQuarantine((uint)IDs.Length, IDs, totalThreats, arrOutData);
        }

        /// <summary>
        /// Call Backend for shutting down the USB client.
        /// </summary>
        public void ShutdownPC(bool status)
        {
            // Passes the caller's choice to the engine. The status tells the engine whether to
            // shut down after the USB scan.
            UsbShutdownStatus(status);
        }

        /// <summary>
        /// Gets the advance settings.
        /// </summary>
        /// <param name="AdvSettingLengthNew">The advance setting length.</param>
        /// <param name="ArrAdvSettingNew">The array settings.</param>
        public void GetAdvSettings(ref int AdvSettingLengthNew, int[] ArrAdvSettingNew)
        {
            // Each slot is cleared before the native call, so any setting the engine leaves
            // untouched reads as 0. The caller's array must be long enough for the highest
            // AdvanceSettings index, or this line throws IndexOutOfRangeException.
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_SCAN)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_SHOW_WARNING_FOUND_THREAT)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_SHOW_FOUND_THREAT_HISTORY)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_ENABLE_REALTIME_SCAN)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_ENABLE_AUTO_QUARANTINE)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_SCANTHREAD_NUMBER)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_MODE_USB_SCAN)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_DEEP_SCAN)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_FS_STARTUP_SCAN)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_FS_IMASAFE)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SD_ADVANCE_FS_USBSCAN_ARCHIEVE)] = 0;

            // Eleven matches the number of setting slots cleared above. If a setting is added or
            // removed, this count and the array the caller supplies must change with it.
            int length = 11;
            GetAdvanceSettings(ref length, ArrAdvSettingNew);
        }

        #endregion
    }

}
