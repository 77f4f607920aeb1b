/*
 * Connects the UI layer to two native Windows libraries through P/Invoke. The backend library
 * handles settings, scanning, quarantine, exclusions, application and USB lists, scheduling and
 * login; a separate library handles live updates. Most public methods take one of three shapes:
 * read a count from the native side, allocate a managed array of that size, let a native call fill
 * it and map each struct into a UI entity; map UI entities into structs and pass the array with
 * its length; or forward a single value. Scans and live updates report back through delegates kept
 * in this object's properties, whose callbacks turn each native struct into an entity and publish
 * it through the Prism event aggregator given to the constructor. The only other state shared
 * between calls is the list of threat results for the current scan, which StartScan resets and
 * GetScanResult fills, and a small ini reader decides which optional UI controls are shown.
 */
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.ComModels;
using DaldaTro.Models.PubSubEvents;

namespace DaldaTro.Services.DLLCommunicator
{
    /// <summary>
    /// Implements IBackendCommunicator over the native exports declared below. The scan and update
    /// callback delegates live in this instance's properties, so the instance must stay reachable
    /// for as long as a scan or update it started can still call back.
    /// </summary>
    public class BackendCommunicator : IBackendCommunicator
    {

        /// <summary>
        /// Every import here uses the stdcall convention; with ExactSpelling false the runtime may
        /// also try a name with an A or W suffix, chosen by character set, if the plain export
        /// isn't found. The caller supplies both the array and its length, and the length goes by
        /// reference so the native side can read and update it.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetCustomSetting(ref int CustomSettingLength, int[] ArrCustomSetting);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetCustomSetting(int iSettng, int iValue);

        /// <summary>
        /// CharSet.Unicode marshals each string in the array as UTF-16. iListSize should equal the
        /// array's length, which is how SaveExtension calls it.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "ApplyExtensionList", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void ApplyExtensionList(int iListSize, string[] csExtensionArray);

        /// <summary>
        /// [In][Out] makes the marshaler copy what the native side writes back into the managed
        /// array, so the array must already be allocated at the size passed, which callers take
        /// from GetExtensionListCnt.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "GetExtensionList", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GetExtensionList([In][Out] ExcludeExtensions[] personArray, int size);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetExtensionListCnt", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetExtensionListCnt();

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetAdvanceSettings(ref int CustomSettingLength, int[] ArrCustomSetting);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetAdvanceSettings(int iSetOption, int iSetVal);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool CheckRegistrationStatus();

        /// <summary>
        /// Returns the number of report entries, which ShowFullScanHistoryList uses to size the
        /// buffer passed to ShowFullScanHistory.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern uint GetFullScanReportDataLength();

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void ShowFullScanHistory([In][Out] FullScanReport[] objFullScanReport, uint dwReportLength);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void UpdateFullScanReportData(FullScanReport[] objFullScanReport, uint dwReportLength);

        /// <summary>
        /// The struct is filled in place through ref, so the caller's copy holds the native values
        /// after the call returns.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetProductInformation(ref ProductInfo pProductInfoArray);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetProxySetting(ref ProxySetting pProxySettingArray);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetProxySettings(ref ProxySetting pProxySettingArray);

        /// <summary>
        /// Receives the status int from BlockAllphoneDeviceRestrat unchanged.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void ShutdownRebootSystem(int iStatus);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool OpenUSBActivityLog();

        /// <summary>
        /// Paired with QuarantineDBCount: the count sizes the array and the array is then filled in
        /// place.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "ReadQuarantineData", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void ReadQuarantineData([In][Out] QuarantainData[] QuarantainArray, int size);

        [DllImport("AuBKComDll.dll", EntryPoint = "QuarantineDBCount", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int QuarantineDBCount();

        /// <summary>
        /// Takes the entries to act on with their count, a by-ref count, an index buffer the native
        /// side can fill, and an integer action code from E_RECOVER_SPYWARE_ACTION, so one export
        /// serves every action in that enum.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "RecoverData", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void RecoverData([In][Out] QuarantainData[] QuarantainArray, int QuarantainArraySize, ref int RecoverLength, int[] RecoveredIndexArray, int iAction);

        [DllImport("AuBKComDll.dll", EntryPoint = "CloseRecoveryScanner", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void CloseRecoveryScanner();

        /// <summary>
        /// The two callbacks are marshaled as function pointers, which stay valid only while the
        /// managed delegates behind them are reachable; that is why StartScan stores them in
        /// oScanStatus and oScanResult before this call.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void StartScanFromUI(ScanStatusDelegate oScanStatus, ScanResultDelegate oScanResult, ScanStartInfo oScanStartInfo);

        /// <summary>
        /// Takes the number of indexes, the index array, a separate total, and a result buffer of
        /// the same length that the native side may write into.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void DoManualQuarantine(uint iQuarantineDataLength, uint[] ptrQuarantineData, uint iTotalCount, [In][Out] uint[] ptrQuarantinedResult);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool LaunchWPFUI();

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool CloseWPFUI();

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool CheckScannerRunningState();

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void PauseResumeScanner();

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void StopScanner();

        /// <summary>
        /// No size argument is passed, so the managed buffer's length is set by the caller;
        /// GetScannerGraph allocates ten slots.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GetScannerGraphData([In][Out] ScanGraphInfo[] objScanGraphInfo);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void CancelScheduler();

        /// <summary>
        /// Fills the struct through ref; the bool result is not checked by GetScheduler.
        /// </summary>
        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool GetSchedulerData(ref ScanSchedulerData objScanSchInfo);

        [DllImport("AuBKComDll.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool SetSchedulerData(ScanSchedulerData objScanSchInfo);

        /// <summary>
        /// Lives in the live-update library rather than the backend library, so loading fails
        /// independently of the other imports; StartLiveUpdate turns such a failure into -1.
        /// </summary>
        [DllImport("AuLiveUpdateDLL.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int StartLiveUpdate(LiveUpdateStatusDelegate oUpdateStatus, LiveUpdate_Option pUpdateOption);      

        [DllImport("AuLiveUpdateDLL.dll", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern bool StopLiveUpdate();

        [DllImport("AuBKComDll.dll", EntryPoint = "GetExcludeCount", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GetExcludeCount();

        [DllImport("AuBKComDll.dll", EntryPoint = "ReadExcludeData", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void ReadExcludeData([In][Out] ExcludeData[] ExcludeDataArray, int ExcludeDataArraySize);

        [DllImport("AuBKComDll.dll", EntryPoint = "ExcludeFolder", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int ExcludeFolder([In][Out] string csFolderPath);

        [DllImport("AuBKComDll.dll", EntryPoint = "RecoverExcludedData", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern bool RecoverExcludedData([In][Out] ExcludeData[] ExcludeDataArray, int ExcludeDataArraySize);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetApplicationWhiteListStatus", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GetApplicationWhiteListStatus();

        [DllImport("AuBKComDll.dll", EntryPoint = "SetApplicationWhiteListStatus", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void SetApplicationWhiteListStatus(int iValue);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetListedApplications", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void GetListedApplications([In][Out] WhiteListedApps[] WhiteListDataArray, int iWhiteListDataArraySize, [In][Out] BlackListedApps[] BlackListDataArray, int BlackListDataArraySize);

        /// <summary>
        /// Fills a two-element array: the white-list count first, the black-list count second.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "GetListedAppCount", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void GetListedAppCount([In][Out] int[] ListedAppCntArray);

        [DllImport("AuBKComDll.dll", EntryPoint = "SetListedApplications", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void SetListedApplications([In][Out] WhiteListedApps[] WhiteListDataArray, int iWhiteListDataArraySize, [In][Out] BlackListedApps[] BlackListDataArray, int BlackListDataArraySize);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetCryptMonStatus", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GetCryptMonStatus();

        [DllImport("AuBKComDll.dll", EntryPoint = "SetCryptMonStatus", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void SetCryptMonStatus(int iValue);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetCryptExtCnt", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GetCryptExtCnt();

        [DllImport("AuBKComDll.dll", EntryPoint = "GetExtForCryptMon", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void GetExtForCryptMon([In][Out] CrptExtList[] pCryptMonExtDataArray, int iCryptMonExtDataArraySize);

        /// <summary>
        /// Sends the white list, black list and extension list in one call, each with its own
        /// count.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "SetDataForCrypMon", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void SetDataForCrypMon([In][Out] WhiteListedApps[] WhiteListDataArray, int iWhiteListDataArraySize, [In][Out] BlackListedApps[] BlackListDataArray, int BlackListDataArraySize, [In][Out] CrptExtList[] pCryptMonExtDataArray, int iCryptMonExtDataArraySize);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetUSBSettings", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetUSBSettings(ref USBManagerSetting USBSettings);

        [DllImport("AuBKComDll.dll", EntryPoint = "SetUSBSettings", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetUSBSettings(ref USBManagerSetting USBSettings);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetUSBAttachedList", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetUSBAttachedList([In][Out] AttachedUSB[] pAttachedUSB, int ipAttachedUSBSize);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetAttachedUSBCount", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetAttachedUSBCount();

        /// <summary>
        /// Takes one device by reference together with a display name.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "WhiteListUSB", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int WhiteListUSB(ref AttachedUSB pAttachedUSB, string strName);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetUSBWhiteListData", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetUSBWhiteListData([In][Out] AttachedUSB[] pAttachedUSB, int ipWhitelistcount);

        [DllImport("AuBKComDll.dll", EntryPoint = "DeleteUSBWhiteListData", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int DeleteUSBWhiteListData(ref AttachedUSB pAttachedUSB, int iAttachedUSBCnt);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetUSBWhiteListDataCnt", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern int GetUSBWhiteListDataCnt();

        /// <summary>
        /// Fills a two-element array with two counts whose sum GetScanByDataCount returns to size
        /// the buffer for GetScanByNameData.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "GetScanByNameCount", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetScanByNameCount([In][Out] ref int ScanByNameArrayLen, int[] ScanByNameCountArray);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetScanByNameData", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void GetScanByNameData([In][Out] ScanByName[] ScanByNameArray, int ScanByNameArraySize);

        [DllImport("AuBKComDll.dll", EntryPoint = "SetScanByNameData", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern void SetScanByNameData([In][Out] ScanByName[] ScanByNameArray, int ScanByNameArraySize);

        [DllImport("AuBKComDll.dll", EntryPoint = "RemoveScanByNameData", ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void RemoveScanByNameData([In][Out] ScanByName[] ScanByNameArray, int ScanByNameArraySize);

        [DllImport("AuBKComDll.dll", EntryPoint = "ApplyScanByName", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void ApplyScanByName();

        [DllImport("AuBKComDll.dll", EntryPoint = "SetCurrentLanguage", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern void SetCurrentLanguage(int iLang);

        [DllImport("AuBKComDll.dll", EntryPoint = "GetLoginStatus", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        internal static extern int GetLoginStatus();

        /// <summary>
        /// These token and login imports are public, so other code can call them directly without
        /// the wrapper methods further down.
        /// </summary>
        [DllImport("AuBKComDll.dll", EntryPoint = "StoreRegTokens", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int StoreRegTokens(string strRefreshToken, string strRegInfo, string strExpInfo);

        [DllImport("AuBKComDll.dll", EntryPoint = "IsProductionMode", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern int IsProductionMode();

        [DllImport("AuBKComDll.dll", EntryPoint = "GetRefreshToken", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetRefreshToken(ref RefreshToken pRefreshToken);

        [DllImport("AuBKComDll.dll", EntryPoint = "UpdateToken", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void UpdateToken(string strRefreshToken, string strRegInfo, string strExpInfo);

        [DllImport("AuBKComDll.dll", EntryPoint = "LogOff", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern void LogOff();

        [DllImport("AuBKComDll.dll", EntryPoint = "LogOut", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        public static extern bool LogOut();

        /// <summary>
        /// Prism aggregator set once in the constructor; every publish in this class goes through
        /// it, so it must not be null.
        /// </summary>
        private IEventAggregator _eventAggregator;

        public delegate void ScanStatusDelegate(ScanStatusData objScanStatusData);
        /// <summary>
        /// Holding the delegate in this property keeps it reachable for as long as this object is,
        /// which native code calling back through it relies on. StartScan replaces it on every
        /// scan.
        /// </summary>
        public ScanStatusDelegate oScanStatus { get; set; }

        public delegate void ScanResultDelegate(ScanUIReport objScanReportData);
        /// <summary>
        /// Same lifetime role as oScanStatus, for per-threat results.
        /// </summary>
        public ScanResultDelegate oScanResult { get; set; }

        public delegate void LiveUpdateStatusDelegate(LiveUpdateStatusData objliveUpdateStatusData);
        /// <summary>
        /// Set by StartLiveUpdate before the native update starts, for the same reachability reason
        /// as the scan delegates.
        /// </summary>
        public LiveUpdateStatusDelegate oUpdateStatus { get; set; }

        private List<ScanThreatReportEntity> _threatReportList;
        /// <summary>
        /// Threat results of the current scan, reset to an empty list by StartScan and appended to
        /// by GetScanResult in arrival order.
        /// </summary>
        public List<ScanThreatReportEntity> ThreatReportList
        {
            get { return _threatReportList; }
            set { _threatReportList = value; }
        }

        private List<LiveUpdateStatusEntity> _liveUpdateList;
        /// <summary>
        /// StartLiveUpdate replaces this with an empty list at the start of each update.
        /// </summary>
        public List<LiveUpdateStatusEntity> LiveUpdateList
        {
            get { return _liveUpdateList; }
            set { _liveUpdateList = value; }
        }

        private List<FullScanReportEntity> _fullScanReportList;
        public List<FullScanReportEntity> FullScanReportList
        {
            get { return _fullScanReportList; }
            set { _fullScanReportList = value; }
        }

        /// <summary>
        /// The aggregator is the only dependency; nothing native is called during construction, so
        /// a missing DLL first shows up on the first method that calls an import.
        /// </summary>
        public BackendCommunicator(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void GetCustomSettings(ref int customSettingLengthNew, int[] arrCustomSettingNew)
        {
            // Each index is the integer value of a CustomSettings member, so the array must be
            // longer than the largest of these values or the write throws IndexOutOfRangeException
            // before the native call happens.
            arrCustomSettingNew[Convert.ToInt32(CustomSettings.ShowActMonNotification)] = 0;
            arrCustomSettingNew[Convert.ToInt32(CustomSettings.CleanTempRecycleFiles)] = 0;
            arrCustomSettingNew[Convert.ToInt32(CustomSettings.CleanTempInternetFiles)] = 0;
            arrCustomSettingNew[Convert.ToInt32(CustomSettings.AutoLiveUpdate)] = 0;
            arrCustomSettingNew[Convert.ToInt32(CustomSettings.LiveUpdateReminder)] = 0;
            arrCustomSettingNew[Convert.ToInt32(CustomSettings.DontQuarantineBackup)] = 0;

            // The native side is told there are six entries regardless of
            // arrCustomSettingNew.Length; any of the six slots it leaves untouched still reads as
            // the 0 written above.
            var arrCustomSettingLength = 6;
            GetCustomSetting(ref arrCustomSettingLength, arrCustomSettingNew);
        }
        /// <summary>
		/// Sets the Custom Setting.
		/// </summary>
		/// <param name="iSettng">iSettng.</param>
		/// <param name="iValue">The i value.</param>
		public void SetCustomSettings(int iSettng, int iValue)
        {
            SetCustomSetting(iSettng, iValue);
        }

        public void GetProdInformation(ref ProductInfo productInfo)
        {
            ProductInfo mydata = new ProductInfo();
            ProductInfoEntity stProductInfo = new ProductInfoEntity();
            stProductInfo.CoreScanEngineVersion = mydata.CoreScanEngineVer;
            stProductInfo.VirusScanEngineVersion = mydata.VirusScanEngineVer;
            stProductInfo.ThreatDefinitionVersion = mydata.ThreatDefinationVer;
            stProductInfo.LastLiveUpdateVersion = mydata.LastLiveUpdate;
            stProductInfo.UpdateVersion = mydata.UpdateVer;
            stProductInfo.FirstPriorityVersion = mydata.FirstPriorityVer;           
            // The native call fills the caller's productInfo through ref; that struct is what the
            // caller receives.
            GetProductInformation(ref productInfo);
        }

        public void GetAdvSettings(ref int AdvSettingLengthNew, int[] ArrAdvSettingNew)
        {
            // Same pattern as GetCustomSettings: slots are indexed by AdvanceSettings values, so
            // the array must cover the largest of the eleven indexes used here.
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.WindowStartScan)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.HeuristicScanML)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.CookiesScan)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.ProtectSysRegistry)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.ActiveMonitor)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.AutoQuarantine)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.SkipCompressFile)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.CleanBroswer)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.CopyProtection)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.BlockReplicatingPattern)] = 0;
            ArrAdvSettingNew[Convert.ToInt32(AdvanceSettings.EnableGamingMode)] = 0;
            // Eleven matches the number of slots zeroed above; the native side gets this fixed
            // length, not the array's actual length.
            int arrAdvSettingLength = 11;
            GetAdvanceSettings(ref arrAdvSettingLength, ArrAdvSettingNew);
        }

        /// <summary>
        /// Sets the Advanced Setting.
        /// </summary>
        /// <param name="iSettng">iSettng.</param>
        /// <param name="iValue">The i value.</param>
        public void SetAdvSetting(int iSettng, int iValue)
        {
            SetAdvanceSettings(iSettng, iValue);
        }

        public bool RegStatus()
        {
            // Passes the native registration flag through unchanged.
            return CheckRegistrationStatus();
        }      

        /// <summary>
        /// Reads the quarantained data and recovers it with deletion.
        /// </summary>
        public void GetQuarantainData()
        {
            // Sizing the buffer from QuarantineDBCount just before ReadQuarantineData keeps the
            // array length and the size argument in step; a count of 0 gives an empty array.
            QuarantainData[] QuarantainArray = new QuarantainData[QuarantineDBCount()];
            ReadQuarantineData(QuarantainArray, QuarantainArray.Length);

            // A fixed batch of 50 entries is copied out; the loop indexes QuarantainArray directly
            // from 0 to 49, so it needs at least 50 entries to have been read.
            int RecoverLength = 50;
            QuarantainData[] SelectedValues = new QuarantainData[RecoverLength];
            int[] RecoveredIndexArray = new int[RecoverLength];
            for (int i = 0; i < RecoverLength; i++)
            {
                SelectedValues[i].Index = QuarantainArray[i].Index;
                SelectedValues[i].BackupFilePath = QuarantainArray[i].BackupFilePath;
                SelectedValues[i].DateTime = QuarantainArray[i].DateTime;
                SelectedValues[i].SpyName = QuarantainArray[i].SpyName;
                SelectedValues[i].SpyID = QuarantainArray[i].SpyID;
                SelectedValues[i].ThreatFilePath = QuarantainArray[i].ThreatFilePath;
                SelectedValues[i].iUseSpyID = QuarantainArray[i].iUseSpyID;
                // iSpyNameParent is always sent as 0 rather than copied from the read entry,
                // matching RecoverExcludeDeleteQuarantainData.
                SelectedValues[i].iSpyNameParent = 0;
            }
            RecoveredIndexArray = new int[RecoverLength];
            // Runs the recover action on the batch and then closes the recovery scanner in the
            // same method; RecoverExcludeDeleteQuarantainData instead leaves closing to
            // ShutDownRecoveryScanner.
            RecoverData(SelectedValues, SelectedValues.Length, ref RecoverLength, RecoveredIndexArray, Convert.ToInt32(E_RECOVER_SPYWARE_ACTION.E_ACTION_RECOVER));
            CloseRecoveryScanner();
        }

        /// <summary>
        /// Gets the quarantain data list.
        /// </summary>
        /// <returns>quarantainlist.</returns>
        public ObservableCollection<ThreatFileEntity> GetQuarantainDataList()
        {
            // Reads every quarantine record with the same count-then-fill sequence as
            // GetQuarantainData.
            QuarantainData[] QuarantainArray = new QuarantainData[QuarantineDBCount()];
            ReadQuarantineData(QuarantainArray, QuarantainArray.Length);
            List<ThreatFileEntity> List = new List<ThreatFileEntity>();
            foreach (var item in QuarantainArray)
            {
                // Entries whose threat path or date text is null, empty or whitespace are dropped,
                // which also keeps Convert.ToDateTime from receiving blank input; a non-blank date
                // it can't parse under the current culture throws FormatException out of this
                // method.
                if (!string.IsNullOrWhiteSpace(item.ThreatFilePath) && !string.IsNullOrWhiteSpace(item.DateTime))
                {
                    List.Add(new ThreatFileEntity
                    {
                        Index = item.Index,
                        SpyName = item.SpyName,
                        SpyID = item.SpyID,
                        ThreatFilePath = item.ThreatFilePath,
                        BackupFilePath = item.BackupFilePath,
                        ThreatDateTimeString = item.DateTime,
                        ThreatDateTime = Convert.ToDateTime(item.DateTime),
                        UseSpyID = item.iUseSpyID,
                        SpyNameParent = item.iSpyNameParent

                    });
                }
            }
            // The filtered list is wrapped in a new ObservableCollection, so later changes to the
            // collection don't reach the native quarantine store.
            return new ObservableCollection<ThreatFileEntity>(List);
        }

        /// <summary>
        /// Recovers the quarantained data.
        /// </summary>
        /// <param name="threatFileEntities">The selected quarantained data.</param>
        public List<int> RecoverExcludeDeleteQuarantainData(List<ThreatFileEntity> threatFileEntities, E_RECOVER_SPYWARE_ACTION action)
        {
            // The struct array is built in the list's order, so position i in the native call
            // matches item i of threatFileEntities; an empty list sends zero-length arrays and a
            // count of 0.
            int RecoverLength = threatFileEntities.Count;
            int i = 0;
            QuarantainData[] SelectedValues = new QuarantainData[RecoverLength];
            foreach (var item in threatFileEntities)
            {
                SelectedValues[i].Index = item.Index;
                SelectedValues[i].BackupFilePath = item.BackupFilePath;
                // The original date text is sent back rather than the parsed ThreatDateTime, so
                // the native side receives the string it produced in ReadQuarantineData.
                SelectedValues[i].DateTime = item.ThreatDateTimeString;
                SelectedValues[i].SpyName = item.SpyName;
                SelectedValues[i].SpyID = item.SpyID;
                SelectedValues[i].ThreatFilePath = item.ThreatFilePath;
                SelectedValues[i].iUseSpyID = item.UseSpyID;
                SelectedValues[i].iSpyNameParent = 0;
                i++;
            }
            int[] RecoveredIndexArray = new int[RecoverLength];
            // action is cast to its integer value, so this one wrapper serves whichever
            // E_RECOVER_SPYWARE_ACTION member the caller passes. The recovery scanner stays open
            // afterwards until ShutDownRecoveryScanner is called.
            RecoverData(SelectedValues, SelectedValues.Length, ref RecoverLength, RecoveredIndexArray, Convert.ToInt32(action));

            // The returned list always has as many entries as the input list; slots the native
            // call didn't write stay 0.
            return RecoveredIndexArray.ToList();
        }
        /// <summary>
		/// Closes the recovery scanner.
		/// </summary>
		public void ShutDownRecoveryScanner()
        {
            // Closes what RecoverExcludeDeleteQuarantainData leaves open; call it after the last
            // of a series of actions.
            CloseRecoveryScanner();
        }

        public void StartScan(TYPE_OF_SCAN scanType, ENUM_SCAN_CONDITION scanCondition = ENUM_SCAN_CONDITION.ENUM_SC_DO_NOT_RUN_SCAN, bool isDeepScan = false, bool isCriticalScan = false, bool isShutdownFinish = false, string customFilePath = "")
        {
            // Starting a scan discards the threat results collected by the previous one.
            _threatReportList = new List<ScanThreatReportEntity>();
            var objScanStartInfo = new ScanStartInfo();
            // scanCondition goes into the message-id field; when the caller omits it the value is
            // ENUM_SC_DO_NOT_RUN_SCAN.
            objScanStartInfo.iMessageId = (int)scanCondition;
            objScanStartInfo.iScanType = (int)scanType;
            // Flags cross the boundary as 0/1 ints; for example isDeepScan true with the other two
            // false gives iDeepScan 1, iCriticalScan 0 and iShutdownFinish 0.
            objScanStartInfo.iDeepScan = isDeepScan ? 1 : 0;
            objScanStartInfo.iCriticalScan = isCriticalScan ? 1 : 0;
            objScanStartInfo.iShutdownFinish = isShutdownFinish ? 1 : 0;
            // An empty customFilePath, the default, is sent as an empty string rather than null.
            objScanStartInfo.csPath = customFilePath;
            // New delegates bound to this instance are stored in the properties before being
            // handed to native code, so they stay reachable while it can call them; a later
            // StartScan replaces them with fresh ones.
            oScanStatus = new ScanStatusDelegate(GetScanStatusUpdate);
            oScanResult = new ScanResultDelegate(GetScanResult);
            StartScanFromUI(oScanStatus, oScanResult, objScanStartInfo);
            // Running is published only after StartScanFromUI returns, so any status callback made
            // during that call reaches subscribers before this event.
            RaiseScanStatusChange(ScanStatus.Running);
        }

        /// <summary>
        /// Publishes only the coarse scan state; per-message progress goes out separately through
        /// ScanningDataRecievedEventMessage in GetScanStatusUpdate.
        /// </summary>
        private void RaiseScanStatusChange(ScanStatus scanStatus)
        {
            _eventAggregator.GetEvent<ScanningStatusEventMessage>().Publish(new ScanStatusUIEntity { Status = scanStatus });
        }

        /// <summary>
        /// Invoked by the native scanner through oScanStatus for each progress message; it
        /// publishes one ScanStatusEntity per call and keeps no state of its own.
        /// </summary>
        public void GetScanStatusUpdate(ScanStatusData objData)
        {
            try
            {
                // The status text comes from GetScanStatusById, and IsCompleted is true only for
                // the SCAN_SCANFINISHED message id, so subscribers learn the scan ended from this
                // flag rather than from RaiseScanStatusChange.
                var dataObject = new ScanStatusEntity
                {
                    FilesCount = objData.dwFilesCount,
                    MessageId = objData.iMessageId,
                    Percentage = objData.iPercentage,
                    ScanPath = objData.csData,
                    ThreatCount = objData.dwThreatCount,
                    ScanStatus = GetScanStatusById(objData.iMessageId),
                    IsCompleted = objData.iMessageId == (int)E_SCAN_UI_MSG_ID.SCAN_SCANFINISHED
                };

                // Subscribers run inside this callback, on whatever thread the native side calls
                // from.
                _eventAggregator.GetEvent<ScanningDataRecievedEventMessage>().Publish(dataObject);
            }
            catch (Exception e)
            {
                // Any exception from building the entity or from a subscriber is caught here and
                // dropped, so it never propagates back into the native caller.
                e.ToString();
            }
        }

        /// <summary>
        /// Invoked through oScanResult once per reported threat; it both publishes the entry and
        /// records it in ThreatReportList.
        /// </summary>
        public void GetScanResult(ScanUIReport objScanReportData)
        {
            try
            {
                var dataObject = new ScanThreatReportEntity
                {
                    ActionStatus = objScanReportData.iActionStatus,
                    Index = objScanReportData.dwIndex,
                    MessageId = objScanReportData.iMessageId,
                    ScanPath = objScanReportData.csPath,
                    SpyName = objScanReportData.csSpyName,
                };
                // Subscribers see the entry before it is added to ThreatReportList.
                _eventAggregator.GetEvent<ScanningReportDataRecievedEventMessage>().Publish(dataObject);
                // The list is recreated when null, which covers a result arriving on an instance
                // whose StartScan never ran.
                if (ThreatReportList == null)
                {
                    ThreatReportList = new List<ScanThreatReportEntity>();
                }
                ThreatReportList.Add(dataObject);
            }
            catch (Exception e)
            {
                // As in GetScanStatusUpdate, exceptions are caught and dropped so none leaves the
                // callback.
                e.ToString();
            }
        }

        public void LaunchUI()
        {
            // The bool result of the native launch is not passed on; callers get no indication of
            // success.
            LaunchWPFUI();
        }

        public void CloseUI()
        {
            CloseWPFUI();
        }

        public void PauseScan()
        {
            // PauseScan and ResumeScan both call the same PauseResumeScanner toggle. The published
            // state comes from which wrapper was called, not from the scanner, so callers must
            // alternate the two to keep the UI and the scanner in step.
            PauseResumeScanner();
            RaiseScanStatusChange(ScanStatus.Paused);
        }

        public void ResumeScan()
        {
            PauseResumeScanner();
            RaiseScanStatusChange(ScanStatus.Running);
        }

        public void StopScan()
        {
            // Stopped is published right after StopScanner returns, without waiting for a
            // SCAN_SCANFINISHED message.
            StopScanner();
            RaiseScanStatusChange(ScanStatus.Stopped);
        }

        public void CheckScannerState()
        {
            // The running flag is not returned here; Scanningon returns the same native result.
            CheckScannerRunningState();
        }

        public List<ScanGraphInfoEntity> GetScannerGraph()
        {
            var scanGraphInfoList = new List<ScanGraphInfoEntity>();
            // Ten slots are allocated and no size is passed. Slots the native side leaves unfilled
            // keep a null date and are skipped below.
            ScanGraphInfo[] ObjScanGraphInfoArray = new ScanGraphInfo[10];
            GetScannerGraphData(ObjScanGraphInfoArray);
            // alertCounter is a running count of repeated dates that is never reset inside the
            // loop. For dates A, B, A, C the entries get Index null, null, 1, 1; a further repeat
            // would raise it to 2 for that entry and every one after.
            uint? alertCounter = null;
            foreach (var scanGraphInfo in ObjScanGraphInfoArray)
            {
                if (!string.IsNullOrWhiteSpace(scanGraphInfo.csDate))
                {
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException on text it can't read, which ends the whole method.
                    var scanDate = Convert.ToDateTime(scanGraphInfo.csDate);
                    // The comparison is against entries already added in this call, in native
                    // order, so the first occurrence of a date never counts as a repeat.
                    if (scanGraphInfoList.Any(s => s.ScanDate == scanDate))
                    {
                        alertCounter = alertCounter == null ? 1 : alertCounter + 1;
                    }
                    scanGraphInfoList.Add(new ScanGraphInfoEntity()
                    {
                        ScanDate = scanDate,
                        ThreatCount = scanGraphInfo.dwThreatCount,
                        Index = alertCounter
                    });
                }
            }
            return scanGraphInfoList;
        }

        public void CancelSchedule()
        {
            // Forwards the cancel with no return value.
            CancelScheduler();
        }

        public ScanSchedulerDataEntity GetScheduler()
        {
            var objScanSchedulerData = new ScanSchedulerData();
            // The native bool result is not checked; if nothing is written, the defaults of a new
            // struct are mapped below.
            GetSchedulerData(ref objScanSchedulerData);
            // Casting an int to an enum never fails, so a frequency value with no ScanTimeEnum
            // member still comes through as that number.
            var scanSchedulerData = (ScanTimeEnum)objScanSchedulerData.iScanFreq;
            // iHrMins is one field shared by both units: it lands in Hour only for Hourly and in
            // Minutes only for Minutes, so every other frequency yields 0 in both. ScanOption is
            // true when iScanOption is 0. A blank time falls back to DateTime.Now. iShutdownAction
            // 0 gives both shutdown flags false, 1 gives IsAfterScanIsComplete true only, 2 gives
            // both true.
            var stScanSchedulerData = new ScanSchedulerDataEntity
            {
                IsToBeCleaned = objScanSchedulerData.iAction == 1 ? true : false,
                Day = objScanSchedulerData.iDay,
                DeepScan = objScanSchedulerData.iDeepScan == 1 ? true : false,
                Hour =scanSchedulerData == ScanTimeEnum.Hourly? objScanSchedulerData.iHrMins:0,
                Minutes=scanSchedulerData == ScanTimeEnum.Minutes ? objScanSchedulerData.iHrMins:0,
                ScanSchStatus= objScanSchedulerData.iScanSchStatus,
                ScanFreq = scanSchedulerData,
                ScanOption = objScanSchedulerData.iScanOption==0?true:false,
                ScanPath =objScanSchedulerData.csPath,
                ScanTime= !string.IsNullOrWhiteSpace(objScanSchedulerData.csSchTime)? Convert.ToDateTime(objScanSchedulerData.csSchTime): DateTime.Now,
                IsAfterScanIsComplete= objScanSchedulerData.iShutdownAction==0?false:true,
                IsLogOffAfterScan= objScanSchedulerData.iShutdownAction==2?true:false
            };
            return stScanSchedulerData;
        }

        public bool SetScheduler(ScanSchedulerDataEntity scanSchedulerData)
        {
            // iHrMins takes Hour for Hourly and Minutes for every other frequency. ScanOption true
            // becomes 0. ScanTime goes as 24-hour HH:mm text, e.g. 2:05 PM becomes 14:05, dropping
            // seconds and date. Action and ShutdownAction go over as ints, unlike the bools
            // GetScheduler builds from them.
            var scanSchedulerSaveData = new ScanSchedulerData
            {
                iAction = scanSchedulerData.Action,
                iDay = scanSchedulerData.Day,
                iDeepScan = scanSchedulerData.DeepScan ? 1 : 0,
                iHrMins =scanSchedulerData.ScanFreq == ScanTimeEnum.Hourly?scanSchedulerData.Hour: scanSchedulerData.Minutes,
                iScanFreq = (int)scanSchedulerData.ScanFreq,
                iScanOption = scanSchedulerData.ScanOption ? 0 : 1,
                iShutdownAction = scanSchedulerData.ShutdownAction,
                csSchTime = scanSchedulerData.ScanTime.ToString("HH:mm"),
                csPath=scanSchedulerData.ScanPath
            };
            // Returns the native bool result directly.
            return SetSchedulerData(scanSchedulerSaveData);
        }

        /// <summary>
        /// Maps a native scan message id to display text; any id not listed, including progress ids
        /// added later, gives an empty string.
        /// </summary>
        private string GetScanStatusById(int messageId)
        {
            var strStatus = "";
            switch (messageId)
            {
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_CHECKING_PROCESS:
                    strStatus = "Scanning processes";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SCANNING_COOKIES:
                    strStatus = "Starting cookie scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SCANNING_FOLDER:
                    strStatus = "Starting folder scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SCANNING_FILE:
                    strStatus = "Starting file scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_APPINIT_DLL:
                    strStatus = "Starting app init dll scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_BHO:
                    strStatus = "Starting BHO scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_ACTIVEX:
                    strStatus = "Starting activeX scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_MENUEXT:
                    strStatus = "Starting menu extension key scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_MENUEXTVAL:
                    strStatus = "Starting menu extension value scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_RUNENTRY:
                    strStatus = "Starting run entry scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_TOOLBAR:
                    strStatus = "Starting toolbar scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SERVICES:
                    strStatus = "Starting services scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SSODL:
                    strStatus = "Starting SSODL scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SHAREDTASK:
                    strStatus = "Starting shared task scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SHAREDDLLS:
                    strStatus = "Starting shared dlls scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SHELLEXECHOOKS:
                    strStatus = "Starting shell execute hooks scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_NOTIFY:
                    strStatus = "Starting notify scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_REGKEY:
                    strStatus = "Starting registry key scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_REGVALUE:
                    strStatus = "Starting registry value scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_REGFIX:
                    strStatus = "Starting registry fix scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SIGNATURE:
                    strStatus = "Starting signature scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_ROOTKITP:
                    strStatus = "Starting root kit process scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_ROOTKITFS:
                    strStatus = "Starting root kit file system scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_ROOTKITREG:
                    strStatus = "Starting root kit registry scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SIGVIR:
                    strStatus = "Starting signature and virus scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_SPECIALFILE:
                    strStatus = "Starting special spy scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_KEYSTROKE:
                    strStatus = "Starting key logger scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_NETWORK:
                    strStatus = "Starting network scanner";
                    break;
                case (int)E_SCAN_UI_MSG_ID.SCAN_STATUS_STARTUP:
                    strStatus = "Starting startup scanner";
                    break;
                // This id is also the one GetScanStatusUpdate uses to set IsCompleted.
                case (int)E_SCAN_UI_MSG_ID.SCAN_SCANFINISHED:
                    strStatus = "Scan Finished";
                    break;
            }
            return strStatus;
        }

        public void ManualQuarantainData(List<ScanThreatReportEntity> scanThreatReportEntities, uint totalThreats)
        {
            // A null or empty list returns before any native call, so nothing is quarantined and
            // no buffer is allocated.
            if (scanThreatReportEntities == null || !scanThreatReportEntities.Any())
            {
                return;
            }
            // Only each entry's Index is sent, in list order; data.Length is the number of
            // indexes, while totalThreats is passed through separately without being checked
            // against it.
            var data = scanThreatReportEntities.Select(s => s.Index).ToArray();
            // result is a same-size buffer the native call may write into; its contents are not
            // returned to the caller.
            uint[] result = new uint[data.Length];
            DoManualQuarantine((uint)data.Length, data, totalThreats, result);
        }
        /// <summary>
        /// Start Live Updates.
        /// </summary>
        public int StartLiveUpdate()
        {
            try
            {
                // Each update starts from an empty LiveUpdateList.
                _liveUpdateList = new List<LiveUpdateStatusEntity>();
                // Internet = 1 is the only option set; every other field of the struct keeps its
                // default value.
                var LiveUpdate_Option = new LiveUpdate_Option { Internet = 1 };
                // Stored before the native call for the same reachability reason as the scan
                // delegates.
                oUpdateStatus = new LiveUpdateStatusDelegate(GetLiveUpdateStatus);
                // This parameterless method calls the two-argument extern overload and returns its
                // int result unchanged.
                return StartLiveUpdate(oUpdateStatus, LiveUpdate_Option);
            }
            catch (Exception)
            {
                // Any exception, such as DllNotFoundException or EntryPointNotFoundException when
                // the live-update library or export can't be loaded, becomes -1.
                return -1;
            }
        }

        /// <summary>
        /// Gets the Live update status.
        /// </summary>
        public void GetLiveUpdateStatus(LiveUpdateStatusData objData)
        {
            try
            {
                // Status 0 produces no event at all.
                if (objData.iUpdateStatus == 0)
                {
                    return;
                }
                var fileName = "";
                var iMessageId = objData.iUpdateStatus;
                // szFiles is only appended for the message ids whose text ends in a colon; the
                // same resulting text fills both FilesName and DownloadStatus below.
                fileName = GetUpdateStatusById(iMessageId, objData.szFiles);

                if (objData.iPercentage > 100)
                {
                    objData.iPercentage = 4;
                }

                // IsCompleted is true only for ENUM_DLD_FINISHED; ENUM_PROC_FINISHED,
                // ENUM_DLD_FAILED and the error ids are published with IsCompleted false, so
                // subscribers must inspect MessageId to tell them apart.
                var dataObject = new LiveUpdateStatusEntity
                {
                    FilesName = fileName,
                    Percentage = objData.iPercentage,
                    TotalFilePercentage = objData.iTotalPercentage,
                    FileStatus = objData.szStatus,
                    ElapsedTime = objData.szTimeRemaining,
                    DownloadStatus = fileName,
                    IsCompleted = iMessageId == (int)E_LVUPDATE_MSG_ID.ENUM_DLD_FINISHED,
                    MessageId = iMessageId
                };

                // Subscribers run inside the native callback; unlike the scan callbacks, an
                // exception here is rethrown out of this method.
                _eventAggregator.GetEvent<LiveUpdateFileReceivedMessage>().Publish(dataObject);

            }
            catch (Exception objExp)
            {
                throw (objExp);
            }
        }

        public bool StopLiveUpdateUI()
        {
            // Returns the native stop result unchanged.
            return StopLiveUpdate();
        }

        /// <summary>
        /// Maps a live-update message id to display text. Five ids append strFileCount after a
        /// colon, e.g. ENUM_DLD_THREATDEF with "3/10" gives "Threat Definition downloaded :3/10";
        /// the rest ignore it.
        /// </summary>
        public string GetUpdateStatusById(int iMessageID, string strFileCount)
        {
            var status = "";
            switch (iMessageID)
            {
                case (int)E_LVUPDATE_MSG_ID.ENUM_PROC_DWNLD_VDEF:
                    status = "Downloading Threat Definitions :" + strFileCount;
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_PROC_FINISHED:
                    status = "DaldaTro is up to date!";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_ERR_ANYERROR:
                    status = "Error occurred while downloading updates! Please try to update one more time by clicking on the Live Update button on the main interface.";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_ERR_DISKFREESPACE:
                    status = "There is not enough free disk space.";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DOWNLOADING_VDEF:
                    status = "Downloading Threat Definitions...";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DOWNLOADING_VSE:
                    status = "Downloading Virus Scan Engine...";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DOWNLOADING_AUU:
                    status = "Downloading product version updates...";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DOWNLOADING_CSE:
                    status = "Downloading Core Scan Engine...";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DLD_NEWUPDATE:
                    status = "Downloading Product version :" + strFileCount;
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DLD_THREATDEF:
                    status = "Threat Definition downloaded :" + strFileCount;
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DLD_AUU_UPDATE:
                    status = "Product version update downloaded :" + strFileCount;
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DLD_THREATDEF_FIN:
                    status = "Threat Definitions are downloaded!";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DLD_AUU_UPDATE_FIN:
                    status = "Product version update are downloaded!";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DLD_FAILED:
                    status = "Failed to update.";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_DLD_FINISHED:
                    status = "Updates downloaded.";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_ERR_THREATDEF:
                    status = "Error occurred while downloading Threat Definitions!";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_ERR_CSE:
                    status = "Error occurred while downloading Core Scan Engine!";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_ERR_VSE:
                    status = "Error occurred while downloading Virus Scan Engine!";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_CSE_FIN:
                    status = "Core Scan Engine is downloaded!";
                    break;

                case (int)E_LVUPDATE_MSG_ID.ENUM_VSE_FIN:
                    status = "Virus Scan Engine is downloaded!";
                    break;

                // Unknown ids give an empty string, which is then published as the file name and
                // download status.
                default:
                    status = "";
                    break;
            }
            return status;
        }

        /// <summary>
        /// Gets the Exclude Folder Data count.
        /// </summary>
        public int GetExcludedFolderDataCount()
        {
            try
            {
                return GetExcludeCount();
            }
            catch (Exception objExp)
            {
                throw (objExp);
            }
        }

        /// <summary>
        /// Reads the Exclude Folder Data.
        /// </summary>
        /// <returns></returns>
        public List<ExcludeDataEntity> ReadExcludeFolderData()
        {
            try
            {
                // The count is read immediately before the buffer is filled; a count of 0 yields
                // an empty list without errors.
                var size = GetExcludedFolderDataCount();
                List<ExcludeDataEntity> returnData = new List<ExcludeDataEntity>();
                ExcludeData[] objExcludeDataArray = new ExcludeData[size];
                ReadExcludeData(objExcludeDataArray, objExcludeDataArray.Length);
                // Each slot of the filled buffer is mapped, copying only SpyID, SpyName and Value.
                foreach (var item in objExcludeDataArray)
                {
                    ExcludeDataEntity excludeData = new ExcludeDataEntity();
                    excludeData.SpyId = item.SpyID;
                    excludeData.SpyName = item.SpyName;
                    excludeData.Value = item.Value;

                    returnData.Add(excludeData);
                }
                return returnData;
            }
            catch (Exception objExp)
            {
                throw (objExp);
            }
        }

        /// <summary>
        /// Excludes the folder path.
        /// </summary>
        /// <returns>true if the return is one.</returns>
        /// <param name="Folderpath">Folderpath.</param>
        public bool ExcludedFolderPath(string Folderpath)
        {
            // false covers both a native result other than exactly 1 and any exception thrown by
            // the call.
            bool resultValue = false;
            try
            {
                // Only a return of 1 counts as success; 0, 2 and negative values all give false.
                if (ExcludeFolder(Folderpath) == 1)
                {
                    resultValue = true;
                }
                return resultValue;
            }
            catch (Exception exception)
            {
                exception.ToString();
            }
            return resultValue;
        }

        /// <summary>
        /// Recovers the excluded folder data.
        /// </summary>
        /// <returns>true if restore success.</returns>
        /// <param name="excludeDataList">Selected excluded folders.</param>
        public bool RecoverExcludedFolderData(List<ExcludeDataEntity> excludeDataList)
        {
            // Entries go over in list order and the count equals the array length; an empty list
            // sends a zero-length array.
            int RecoverLength = excludeDataList.Count;
            int i = 0;
            ExcludeData[] SelectedValues = new ExcludeData[RecoverLength];
            foreach (var item in excludeDataList)
            {
                SelectedValues[i].Value = item.Value;
                SelectedValues[i].SpyName = item.SpyName;
                SelectedValues[i].SpyID = item.SpyId;
                i++;
            }
            // Returns the native bool result directly.
            return RecoverExcludedData(SelectedValues, RecoverLength);
        }

        /// <summary>
        /// Gets the full scan report data count.
        /// </summary>
        /// <returns>The full scan report data count.</returns>
        public uint GetFullScanReportDataCount()
        {
            try
            {
                return GetFullScanReportDataLength();
            }
            catch (Exception objExp)
            {
                throw (objExp);
            }
        }

        /// <summary>
        /// Reads full scan report data
        /// </summary>
        /// <returns></returns>
        public List<FullScanReportEntity> ShowFullScanHistoryList()
        {
            try
            {
                // The count is a uint and is passed as such to ShowFullScanHistory.
                var size = GetFullScanReportDataCount();
                List<FullScanReportEntity> returnData = new List<FullScanReportEntity>();
                // A zero count skips the native read entirely and an empty list is returned.
                if (size != 0)
                {
                    FullScanReport[] objFullScanReportArray = new FullScanReport[size];
                    ShowFullScanHistory(objFullScanReportArray, size);

                    // Each field is copied one to one; ScanDateTimeString keeps the native date
                    // text without parsing it.
                    foreach (var item in objFullScanReportArray)
                    {
                        FullScanReportEntity fullScanReportEntity = new FullScanReportEntity();
                        fullScanReportEntity.ActionStatus = item.iActionStatus;
                        fullScanReportEntity.Path = item.csPath;
                        fullScanReportEntity.ScanDateTimeString = item.csDateTime;
                        fullScanReportEntity.ScannerType = item.iScannerType;
                        fullScanReportEntity.SpyId = item.dwSpyID;
                        fullScanReportEntity.SpyName = item.csSpyName;
                        fullScanReportEntity.TypeOfEntry = item.iTypeOfEntry;

                        returnData.Add(fullScanReportEntity);
                    }

                }
                return returnData;
            }
            catch (Exception objExp)
            {
                throw (objExp);
            }
        }

        /// <summary>
        /// Updates the Full Scan Report Data for fixed Threats.
        /// </summary>
        /// <param name="fullScanReportList">List of FullScanReportEntity.</param>
        /// <returns>List of Threats</returns>
        public List<FullScanReportEntity> ShowUpdatedFullScanHistoryList(List<FullScanReportEntity> fullScanReportList)
        {
            try
            {
                // size counts entries as they are added, so it equals returnData.Count when passed
                // to the native call.
                uint size = 0;
                List<FullScanReport> returnData = new List<FullScanReport>();

                foreach (var item in fullScanReportList)
                {
                    FullScanReport fullScanReportEntity = new FullScanReport();
                    fullScanReportEntity.iActionStatus = item.ActionStatus;
                    fullScanReportEntity.csPath = item.Path;
                    fullScanReportEntity.csDateTime = item.ScanDateTimeString;
                    fullScanReportEntity.iScannerType = item.ScannerType;
                    fullScanReportEntity.dwSpyID = item.SpyId;
                    fullScanReportEntity.csSpyName = item.SpyName;
                    fullScanReportEntity.iTypeOfEntry = item.TypeOfEntry;

                    returnData.Add(fullScanReportEntity);
                    size++;
                }

                // ToArray sends a new array built from the list's contents to
                // UpdateFullScanReportData.
                UpdateFullScanReportData(returnData.ToArray(), size);

                foreach (var item in returnData.ToArray())
                {
                    FullScanReportEntity fullScanReportEntity = new FullScanReportEntity();
                    fullScanReportEntity.ActionStatus = item.iActionStatus;
                    fullScanReportEntity.Path = item.csPath;
                    fullScanReportEntity.ScanDateTimeString = item.csDateTime;
                    fullScanReportEntity.ScannerType = item.iScannerType;
                    fullScanReportEntity.SpyId = item.dwSpyID;
                    fullScanReportEntity.SpyName = item.csSpyName;
                    fullScanReportEntity.TypeOfEntry = item.iTypeOfEntry;
                    fullScanReportList.Add(fullScanReportEntity);
                }
                return fullScanReportList;
            }
            catch (Exception objExp)
            {
                throw (objExp);
            }
        }

        public int GetScanByDataCount()
        {
            // ArrayLen tells the native side the buffer holds two ints.
            int ArrayLen = 2;
            int[] scanByNamelen = new int[ArrayLen];
            GetScanByNameCount(ref ArrayLen, scanByNamelen);
            // Both counts are summed; for example 3 and 2 give 5, which GetScanByNameData uses as
            // one buffer size.
            return scanByNamelen[0] + scanByNamelen[1];
        }

        public ObservableCollection<ScanByNameEntity> GetScanByNameData()
        {
            // The combined count sizes a single buffer, so both categories come back in one array;
            // only FilePath is mapped from each entry.
            var Len = GetScanByDataCount();
            ScanByName[] ScanByNameArray = new ScanByName[Len];
            GetScanByNameData(ScanByNameArray, Len);
            var entityList = new ObservableCollection<ScanByNameEntity>();
            foreach (var item in ScanByNameArray)
            {
                entityList.Add(new ScanByNameEntity
                {
                    FilePath = item.FilePath
                });
            }
            return entityList;
        }

        public void SetScanByNameData(ObservableCollection<ScanByNameEntity> scanByNameEntity)
        {
            // Len is taken from the collection before conversion, so it equals the array length
            // passed with it.
            int Len = scanByNameEntity.Count();
            var scanByNameList = new List<ScanByName>();
            foreach (var item in scanByNameEntity)
            {
                ScanByName scanByName = new ScanByName();
                scanByName.FilePath = item.FilePath;
                scanByNameList.Add(scanByName);
            }
            SetScanByNameData(scanByNameList.ToArray(), Len);
        }

        public void RemoveScanByNameList(ObservableCollection<ScanByNameEntity> scanByNameEntities)
        {
            // Same conversion as SetScanByNameData, but the paths are handed to the remove export.
            int Len = scanByNameEntities.Count();
            var scanByNameList = new List<ScanByName>();
            foreach (var item in scanByNameEntities)
            {
                ScanByName scanByName = new ScanByName();
                scanByName.FilePath = item.FilePath;
                scanByNameList.Add(scanByName);
            }
            RemoveScanByNameData(scanByNameList.ToArray(), Len);
        }

        public void ApplyScanByNameList()
        {
            // Takes no data; it only triggers the native apply step.
            ApplyScanByName();
        }

        public void SetWhiteList(int iWhiteList)
        {
            SetApplicationWhiteListStatus(iWhiteList);
        }


        public bool GetApplicationWhiteListStatusFromUi()
        {
            // Only a native value of exactly 1 reads as enabled; any other value gives false.
            if (GetApplicationWhiteListStatus() == 1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Gets the Listed Application Count.
        /// </summary>
        public int[] GetListedApplicationCount()
        {
            // Index 0 holds the white-list count and index 1 the black-list count, the order
            // GetListedApplications relies on.
            int[] ListAppCnt = new int[2];
            GetListedAppCount(ListAppCnt);
            return ListAppCnt;
        }

        /// <summary>
        /// Returns a two-element list of objects: element 0 is a List&lt;WhiteListedAppsEntity&gt;
        /// and element 1 a List&lt;BlackListedAppsEntity&gt;, so callers must cast by position.
        /// </summary>
        public List<object> GetListedApplications()
        {
            var returnList = new List<object>();
            var ListApp = GetListedApplicationCount();
            int WhiteAppCnt = ListApp[0];
            int BlackAppCnt = ListApp[1];
            var whiteListedAppList = new List<WhiteListedAppsEntity>();
            var blackListedAppList = new List<BlackListedAppsEntity>();
            WhiteListedApps[] WhiteListDataArray = new WhiteListedApps[WhiteAppCnt];
            BlackListedApps[] BlackListDataArray = new BlackListedApps[BlackAppCnt];
            // Both buffers are sized from the counts read just before; zero counts pass
            // zero-length arrays and the loops below add nothing.
            GetListedApplications(WhiteListDataArray, WhiteAppCnt, BlackListDataArray, BlackAppCnt);
            if (WhiteAppCnt > 0)
            {
                foreach (var item in WhiteListDataArray)
                {
                    WhiteListedAppsEntity whiteListedAppsEntity = new WhiteListedAppsEntity();
                    whiteListedAppsEntity.WhiteApplicationPath = item.WhiteApplicationPath;
                    whiteListedAppList.Add(whiteListedAppsEntity);
                }
            }
            if (BlackAppCnt > 0)
            {
                foreach (var item in BlackListDataArray)
                {
                    BlackListedAppsEntity blackListedAppsEntity = new BlackListedAppsEntity();
                    blackListedAppsEntity.BlackApplicationPath = item.BlackApplicationPath;
                    blackListedAppList.Add(blackListedAppsEntity);
                }
            }
            returnList.Add(whiteListedAppList);
            returnList.Add(blackListedAppList);
            return returnList;
        }

        /// <summary>
        /// Sets the Listed Application.
        /// </summary>
        public void SetListedApplications(List<WhiteListedAppsEntity> whiteListedAppslist, List<BlackListedAppsEntity> blackListedAppslist)
        {
            // The counts come from the input lists and match the arrays built below; both lists
            // are sent together in one native call.
            int WhiteAppCnt = whiteListedAppslist.Count();
            int BlackAppCnt = blackListedAppslist.Count();
            var whiteListAppsList = new List<WhiteListedApps>();
            var blackListAppsList = new List<BlackListedApps>();
            foreach (var item in whiteListedAppslist)
            {
                WhiteListedApps whiteListedApps = new WhiteListedApps();
                whiteListedApps.WhiteApplicationPath = item.WhiteApplicationPath;
                whiteListAppsList.Add(whiteListedApps);
            }
            foreach (var item in blackListedAppslist)
            {
                BlackListedApps blackListedApps = new BlackListedApps();
                blackListedApps.BlackApplicationPath = item.BlackApplicationPath;
                blackListAppsList.Add(blackListedApps);
            }
            SetListedApplications(whiteListAppsList.ToArray(), WhiteAppCnt, blackListAppsList.ToArray(), BlackAppCnt);
        }

        public void GetProxySetting()
        {
            ProductInfo mydata = new ProductInfo();
            GetProductInformation(ref mydata);
        }

        public void GetProxySettingUI(ref ProxySetting proxySetting)
        {
            ProxySettingEntity proxySettingEntity = new ProxySettingEntity();
            proxySettingEntity.ProxyUserName = proxySetting.ProxyUserName;
            proxySettingEntity.ProxyPassword = proxySetting.ProxyPassword;
            proxySettingEntity.ProxyServer = proxySetting.ProxyServer;
            proxySettingEntity.ProxyPort = proxySetting.ProxyPort;
            // The native call writes the proxy settings into the caller's struct through ref, and
            // that struct is what the caller receives.
            GetProxySetting(ref proxySetting);
        }

        /// <summary>
        /// Sets the Proxy Setting.
        /// </summary>
        public void SetProxySetting(ProxySettingEntity proxySettingEntity)
        {
            // Only the four fields below are set; any other fields of the struct keep their
            // default values.
            ProxySetting proxySettingsEntity = new ProxySetting();
            proxySettingsEntity.ProxyUserName = proxySettingEntity.ProxyUserName;
            proxySettingsEntity.ProxyPassword = proxySettingEntity.ProxyPassword;
            proxySettingsEntity.ProxyServer = proxySettingEntity.ProxyServer;
            proxySettingsEntity.ProxyPort = proxySettingEntity.ProxyPort;
            SetProxySettings(ref proxySettingsEntity);
        }

        public int getcount()
        {
            // Returns the native extension count unchanged.
            return GetExtensionListCnt();
        }

        public void GetExtensions(ref ExcludeExtensions[] ExtensionList, int iExtCnt)
        {
            iExtCnt = GetExtensionListCnt();
            ExcludeExtensions[] TempExtensionArray = new ExcludeExtensions[iExtCnt];
            ExcludeExtensions[] ExtList = new ExcludeExtensions[iExtCnt];
            for (int i = 0; i < iExtCnt; i++)
            {
                ExtList[i].Extension = TempExtensionArray[i].Extension;

            }
            GetExtensionList(TempExtensionArray, TempExtensionArray.Length);

        }

        public ObservableCollection<ExtensionEntity> ExcludExtensionDataList()
        {
            // The count sizes the buffer immediately before the fill, as in the other list
            // readers.
            var CountExtension = GetExtensionListCnt();
            ExcludeExtensions[] TempExtensionArray = new ExcludeExtensions[CountExtension];

            GetExtensionList(TempExtensionArray, TempExtensionArray.Length);

            List<ExtensionEntity> List = new List<ExtensionEntity>();
            foreach (var item in TempExtensionArray)
            {
                List.Add(new ExtensionEntity
                {
                    Extension = item.Extension
                });
            }
            // The new collection is detached from the native list; edits reach it only through
            // SaveExtension.
            return new ObservableCollection<ExtensionEntity>(List);
        }

        public void SaveExtension(ObservableCollection<ExtensionEntity> extensionEntities)
        {
            var extList = new List<string>();
            foreach (var item in extensionEntities)
            {
                extList.Add(item.Extension);
            }
            // len comes from the list, so it matches the array; an empty collection sends 0 and an
            // empty array.
            var len = extList.Count;
            var extArray = extList.ToArray();
            ApplyExtensionList(len, extArray);
        }

        /// <summary>
        /// Sets the Crypt Monitoring.
        /// </summary>
        /// <param name="iWhiteList">iWhiteList.</param>
        public void SetCryptMonitoring(int iWhiteList)
        {
            SetCryptMonStatus(iWhiteList);
        }

        public bool GetCryptMonStatusFromUi()
        {
            // Only a native value of exactly 1 reads as enabled.
            if (GetCryptMonStatus() == 1)
                return true;
            else
                return false;
        }

        public List<CrptExtListEntity> GetCryptData()
        {
            var returnList = new List<CrptExtListEntity>();
            // The extension count sizes the buffer passed to GetExtForCryptMon in the next call.
            var Count = GetCryptExtCnt();
            CrptExtList[] objCrptExtList = new CrptExtList[Count];
            GetExtForCryptMon(objCrptExtList, Count);

            foreach (var item in objCrptExtList)
            {
                CrptExtListEntity crptExtListEntity = new CrptExtListEntity();
                crptExtListEntity.CryptMonExtension = item.CryptMonExt;
                returnList.Add(crptExtListEntity);
            }
            return returnList;
        }

        public void SetCryptData(List<CrptExtListEntity> cryptExtList, List<WhiteListedAppsEntity> whiteListedAppslist, List<BlackListedAppsEntity> blackListedAppslist)
        {
            // All three lists are sent in one native call, each with its own count taken from the
            // input list, so the counts always match the arrays.
            int WhiteAppCnt = whiteListedAppslist.Count();
            int BlackAppCnt = blackListedAppslist.Count();
            int CryptCount = cryptExtList.Count();
            var whiteListAppsList = new List<WhiteListedApps>();
            var blackListAppsList = new List<BlackListedApps>();
            var crptExtList = new List<CrptExtList>();
            foreach (var item in whiteListedAppslist)
            {
                WhiteListedApps whiteListedApps = new WhiteListedApps();
                whiteListedApps.WhiteApplicationPath = item.WhiteApplicationPath;
                whiteListAppsList.Add(whiteListedApps);
            }
            foreach (var item in blackListedAppslist)
            {
                BlackListedApps blackListedApps = new BlackListedApps();
                blackListedApps.BlackApplicationPath = item.BlackApplicationPath;
                blackListAppsList.Add(blackListedApps);
            }
            foreach (var item in cryptExtList)
            {
                CrptExtList crptExt = new CrptExtList();
                crptExt.CryptMonExt = item.CryptMonExtension;
                crptExtList.Add(crptExt);
            }
            SetDataForCrypMon(whiteListAppsList.ToArray(), WhiteAppCnt, blackListAppsList.ToArray(), BlackAppCnt, crptExtList.ToArray(), CryptCount);
        }



        /// <summary>
        /// Gets the USB Manager Settings.
        /// </summary>
        /// <param name="uSBManagerSetting">USBSettings.</param>
        public void GetUSBManagerSettings(ref USBManagerSetting uSBManagerSetting)
        {
            USBManagerSettingEntity uSBManagerSettingEntity = new USBManagerSettingEntity();
            uSBManagerSettingEntity.ScanRemovable = uSBManagerSetting.ScanRemovable;
            if (uSBManagerSetting.AutoManualScan == 0)
            {
                uSBManagerSettingEntity.ManualScan = uSBManagerSetting.AutoManualScan;
                uSBManagerSettingEntity.AutoScan = 0;
            }
            else
            {
                uSBManagerSettingEntity.AutoScan = uSBManagerSetting.AutoManualScan;
                uSBManagerSettingEntity.ManualScan = 0;
            }
            uSBManagerSettingEntity.TotalBlock = uSBManagerSetting.TotalBlock;
            uSBManagerSettingEntity.AutoRunINFBlock = uSBManagerSetting.AutoRunINFBlock;
            uSBManagerSettingEntity.ReadBlock = uSBManagerSetting.ReadBlock;
            uSBManagerSettingEntity.WriteBlock = uSBManagerSetting.WriteBlock;
            uSBManagerSettingEntity.ExecuteBlock = uSBManagerSetting.ExecuteBlock;
            uSBManagerSettingEntity.ActivityLog = uSBManagerSetting.ActivityLog;
            uSBManagerSettingEntity.BlockPhoneDevices = uSBManagerSetting.BlockPhoneDevices;
            uSBManagerSettingEntity.USBWhiteList = uSBManagerSetting.USBWhiteList;
            // The native call writes the settings into the caller's struct through ref, replacing
            // what the caller passed in.
            GetUSBSettings(ref uSBManagerSetting);
        }

        /// <summary>
        /// Gets the USB Manager Settings.
        /// </summary>
        public void GetUSBSetting()
        {
            USBManagerSetting uSBManagerSetting = new USBManagerSetting();
            GetUSBSettings(ref uSBManagerSetting);
        }

        /// <summary>
        /// Sets the USB Manager Settings.
        /// </summary>
        /// <param name="uSBManagerSetting">USBSettings.</param>
        public void SetUSBSetting(ref USBManagerSetting uSBManagerSetting)
        {
            // The struct goes by ref, so any values the native side writes back are visible to the
            // caller.
            SetUSBSettings(ref uSBManagerSetting);
        }

        /// <summary>
        /// Show the USB Attached.
        /// </summary>
        /// <returns>The<see cref="AttachedUSB"/>Attached USB List.</returns>
        public ObservableCollection<USBManagerEntity> GetUSBAttachedList()
        {
            // The attached-device count sizes the buffer filled in the next call.
            AttachedUSB[] pAttachedUSB = new AttachedUSB[GetAttachedUSBCount()];
            ObservableCollection<USBManagerEntity> AttachedUSBList = new ObservableCollection<USBManagerEntity>();
            GetUSBAttachedList(pAttachedUSB, pAttachedUSB.Length);
            foreach (var item in pAttachedUSB)
            {
                // For an empty serial both tests are false and the device is skipped; a null
                // serial makes the first test true, so it is included without reading Length.
                if (item.USBSerialNumber != "" || item.USBSerialNumber.Length>0)
                {
                    AttachedUSBList.Add(new USBManagerEntity
                    {
                        DriveName = item.USBDrive,
                        USBSerial = item.USBSerialNumber
                    });
                }

            }
            return AttachedUSBList;
        }
        /// <summary>
        /// Whitelists the selected attached USB drive.
        /// </summary>
        public void GetSelectedWhiteListUSB(ObservableCollection<USBManagerEntity> uSBManagerEntities, string strName)
        {
            AttachedUSB attachedUSB = new AttachedUSB();
            USBManagerEntity SelectedDriveEntity = new USBManagerEntity();
            // Each pass overwrites the same attachedUSB and SelectedDriveEntity, so only the last
            // item's drive and serial reach the native call; an empty collection sends a default
            // AttachedUSB and publishes an entity with a null serial.
            foreach (var i in uSBManagerEntities)
            {
                attachedUSB.USBDrive = i.DriveName;
                attachedUSB.USBSerialNumber = i.USBSerial;
                SelectedDriveEntity.USBName = strName;
                SelectedDriveEntity.USBSerial = i.USBSerial;
            }
          
            WhiteListUSB(ref attachedUSB, strName);
            // Published after the native call returns, whatever the int result of WhiteListUSB
            // was.
            _eventAggregator.GetEvent<USBManagerDriveWhitelistRecievedMessage>().Publish(SelectedDriveEntity);
        }


        /// <summary>
        /// Show the whitelisted USB.
        /// </summary>
        /// <returns>The<see cref="AttachedUSB"/>Whitelisted USB List.</returns>
        public ObservableCollection<USBManagerEntity> GetUSBWhitelistAttachedList()
        {
            // The white-list count sizes the buffer filled in the next call.
            AttachedUSB[] pAttachedUSB = new AttachedUSB[GetUSBWhiteListDataCnt()];
            ObservableCollection<USBManagerEntity> USBWhitelist = new ObservableCollection<USBManagerEntity>();
            GetUSBWhiteListData(pAttachedUSB, pAttachedUSB.Length);
            foreach (var item in pAttachedUSB)
            {
                // USBName takes the USBDrive field here, whereas GetUSBAttachedList puts that
                // field in DriveName.
                USBWhitelist.Add(new USBManagerEntity
                {
                    USBName =item.USBDrive,
                    USBSerial = item.USBSerialNumber
                });
            }
            return USBWhitelist;
        }


        public void DeleteWhiteListUSB(ObservableCollection<USBManagerEntity> uSBManagerEntities)
        {
            // i is the collection count and is passed as the count alongside the single struct
            // built below, which holds only the last item's drive and serial.
            int i = uSBManagerEntities.Count;
            AttachedUSB attachedUSB = new AttachedUSB();
            foreach (var item in uSBManagerEntities)
            {
                attachedUSB.USBDrive = item.DriveName;
                attachedUSB.USBSerialNumber = item.USBSerial;
            }
          
            DeleteUSBWhiteListData(ref attachedUSB, i);
        }

        public void BlockAllphoneDeviceRestrat(int status)
        {
            // Forwards the status int unchanged.
            ShutdownRebootSystem(status);
        }

        public bool OnOpenUSBActivityLog()
        {
            return OpenUSBActivityLog();
        }

        public void SetApplicationLanguage(LanguageEntity language)
        {
            // Sends the language's IndexCode as the native language value.
            SetCurrentLanguage(language.IndexCode);
        }

        public bool IsUserLoggedIn()
        {
            // Returns true only when the native login status is exactly 1.
            if (GetLoginStatus() != 1)
                return false;
            else
                return true;
        }

        public bool ISLogOutApp()
        {
            // Returns the native logout result unchanged.
            return LogOut();
        }

        public int StoreRegistrationToken(string strRefreshToken, string strRegInfo, string strExpInfo)
        {
            // Returns the native int result unchanged.
            return StoreRegTokens(strRefreshToken, strRegInfo, strExpInfo);
        }

        public bool IsTestModeOn()
        {
            // Returns true only when IsProductionMode gives exactly 1.
            if (IsProductionMode() != 1)
                return false;
            else
                return true;
        }

        public AuthRefreshToken GetRefreshToken()
        {
            RefreshToken pRefreshToken = new RefreshToken();
            // The struct is filled through ref and only its csToken field is copied into the
            // returned AuthRefreshToken.
            GetRefreshToken(ref pRefreshToken);
            return new AuthRefreshToken
            {
                RefreshToken = pRefreshToken.csToken
            };
        }

        public void UpdateRegistrationToken(string strRefreshToken, string strRegInfo, string strExpInfo)
        {
            // Forwards all three strings unchanged; no result is returned.
            UpdateToken(strRefreshToken, strRegInfo, strExpInfo);
        }

        public void LogOffUser()
        {
            LogOff();
        }

        public bool Scanningon()
        {
            // Returns the native running flag that CheckScannerState leaves unreported.
            return CheckScannerRunningState();
        }

        public ControlVisibilityEntity ReadUIVisibilitySettings()
        {

            // The ini file is read from the application base directory; a missing file gives null
            // and every flag below stays false.
            string PathUIini = AppDomain.CurrentDomain.BaseDirectory;
            var dicIni = ReadIniFile(PathUIini + "\\DaldaTro.ini");
            bool IsScanByNameSettingVisible = false;
            bool IsCustomScanSettingVisible = false;
            bool IsSkipCompressedVisible = false;
            bool IsEnableOnCopyVisible = false;
            bool IsBlockReplicationPatternVisible = false;
            bool IsEnableAutoCleanVisible = false;
            bool IsHeuristicScanVisible = false;
            bool IsScanCookiesVisible = false;
            bool IsActiveMonitorVisible = false;
            bool IsProxySettingVisible = false;
            bool IsDonotTakeQuarantineVisible = false;
            bool IsToolsCrypmonitorVisible = false;
            bool IsSchedulerOnDetectionVisible = false;

            // Each flag is true only when its key is present and its value converts to 1. Keys are
            // matched exactly as written, including case, since the dictionary uses the default
            // comparer; a non-numeric value makes Convert.ToInt32 throw FormatException out of
            // this method.
            if (dicIni != null && dicIni.ContainsKey("UCSettings_ScanBy_Name"))
            {
                IsScanByNameSettingVisible = Convert.ToInt32(dicIni["UCSettings_ScanBy_Name"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCQuickScan_CustomScan"))
            {
                IsCustomScanSettingVisible = Convert.ToInt32(dicIni["UCQuickScan_CustomScan"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_SkipCompressed"))
            {
                IsSkipCompressedVisible = Convert.ToInt32(dicIni["UCSettings_SkipCompressed"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_EnableOnCopy"))
            {
                IsEnableOnCopyVisible = Convert.ToInt32(dicIni["UCSettings_EnableOnCopy"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_BlockReplicationPattern"))
            {
                IsBlockReplicationPatternVisible = Convert.ToInt32(dicIni["UCSettings_BlockReplicationPattern"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_EnableAutoClean"))
            {
                IsEnableAutoCleanVisible = Convert.ToInt32(dicIni["UCSettings_EnableAutoClean"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_HeuristicScan"))
            {
                IsHeuristicScanVisible = Convert.ToInt32(dicIni["UCSettings_HeuristicScan"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_ScanCookies"))
            {
                IsScanCookiesVisible = Convert.ToInt32(dicIni["UCSettings_ScanCookies"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_ActiveMonitor"))
            {
                IsActiveMonitorVisible = Convert.ToInt32(dicIni["UCSettings_ActiveMonitor"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_ProxySetting"))
            {
                IsProxySettingVisible = Convert.ToInt32(dicIni["UCSettings_ProxySetting"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCSettings_DoNoTakeQuarantineBackup"))
            {
                IsDonotTakeQuarantineVisible = Convert.ToInt32(dicIni["UCSettings_DoNoTakeQuarantineBackup"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("UCTools_Crypmonitor"))
            {
                IsToolsCrypmonitorVisible = Convert.ToInt32(dicIni["UCTools_Crypmonitor"]) == 1 ? true : false;
            }

            if (dicIni != null && dicIni.ContainsKey("Schedular_Ondetecttion"))
            {
                IsSchedulerOnDetectionVisible = Convert.ToInt32(dicIni["Schedular_Ondetecttion"]) == 1 ? true : false;
            }

            // Every flag defaults to false, so an absent key hides its control.
            return new ControlVisibilityEntity
            {
                IsScanByNameSettingVisible = IsScanByNameSettingVisible,
                IsCustomScanSettingVisible = IsCustomScanSettingVisible,
                IsSkipCompressedVisible = IsSkipCompressedVisible,
                IsEnableOnCopyVisible = IsEnableOnCopyVisible,
                IsBlockReplicationPatternVisible = IsBlockReplicationPatternVisible,
                IsEnableAutoCleanVisible = IsEnableAutoCleanVisible,
                IsHeuristicScanVisible = IsHeuristicScanVisible,
                IsScanCookiesVisible = IsScanCookiesVisible,
                IsActiveMonitorVisible = IsActiveMonitorVisible,
                IsProxySettingVisible = IsProxySettingVisible,
                IsDonotTakeQuarantineVisible = IsDonotTakeQuarantineVisible,
                IsToolsCrypmonitorVisible = IsToolsCrypmonitorVisible,
                IsSchedulerOnDetectionVisible = IsSchedulerOnDetectionVisible,
            };
        }

        private Dictionary<string, string> ReadIniFile(string fileName)
        {
            // A missing file returns null rather than an empty dictionary;
            // ReadUIVisibilitySettings checks for that.
            if (!System.IO.File.Exists(fileName))
                return null;
            // Each line is split on '='; the key is the text before the first '=' and the rest is
            // rejoined with '=', so "a=b=c" gives key "a" and value "b=c". A line without '='
            // becomes a key with an empty value. Nothing is trimmed, so "Key = 1" gives key "Key
            // ". A repeated key, including a second blank line, makes ToDictionary throw
            // ArgumentException.
            return System.IO.File.ReadLines(fileName).Select(s => s.Split('='))
        .Select(s => new { key = s[0], value = string.Join("=", s.Select((o, n) => new { o, n }).Where(o => o.n > 0).Select(o => o.o)) })
           .ToDictionary(o => o.key, o => o.value);
        }
    }
}
