/*
 * Declares the calls the UI makes to the back end: settings, extensions, quarantine, scans and
 * schedules, exclusions, scan history, application and encryption-monitor lists, live update, USB
 * devices, language and login tokens. Most members exchange DaldaTro model entities, while several
 * fill caller-owned ref structures or arrays. ThreatReportList is the only property, state held on
 * the implementing object that any caller can read or replace.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.ComModels;
using DaldaTro.Models.Common;

namespace DaldaTro.Interfaces.Services
{
    public interface IBackendCommunicator
    {
        /// <summary>
        /// The caller owns the array that gets filled, and the count comes back through the ref
        /// length because the array's size is not passed separately.
        /// </summary>
        void GetCustomSettings(ref int CustomSettingLengthNew, int[] ArrCustomSettingNew);

        void SetCustomSettings(int iSettng, int iValue);

        void GetProdInformation(ref ProductInfo pProductInfoArray);

        void GetProxySettingUI(ref ProxySetting proxySetting);

        void SetProxySetting(ProxySettingEntity proxySettingEntity);

        int getcount();

        /// <summary>
        /// The array is passed by ref, so an implementation may replace it rather than only fill
        /// it, and the count is supplied alongside it.
        /// </summary>
        void GetExtensions(ref ExcludeExtensions[] ExtensionList, int iExtCnt);

        void SaveExtension(ObservableCollection<ExtensionEntity> extensionEntities);

        void GetAdvSettings(ref int AdvSettingLengthNew, int[] ArrAdvSettingNew);

        void SetAdvSetting(int iSettng, int iValue);

        ObservableCollection<ExtensionEntity> ExcludExtensionDataList();

        bool RegStatus();

        ObservableCollection<ScanByNameEntity> GetScanByNameData();

        void SetScanByNameData(ObservableCollection<ScanByNameEntity> scanByNameEntities);

        void ApplyScanByNameList();

        void RemoveScanByNameList(ObservableCollection<ScanByNameEntity> scanByNameEntities);

        /// <summary>
        /// One action applies to every entity in the list, and the result is a list of integers
        /// rather than a single flag.
        /// </summary>
        List<int> RecoverExcludeDeleteQuarantainData(List<ThreatFileEntity> threatFileEntities, E_RECOVER_SPYWARE_ACTION action);

        void ShutDownRecoveryScanner();

        ObservableCollection<ThreatFileEntity> GetQuarantainDataList();

        /// <summary>
        /// With only a scan type given, the defaults ask for ENUM_SC_DO_NOT_RUN_SCAN, no deep,
        /// critical or shutdown-finish behaviour, and an empty custom path.
        /// </summary>
        void StartScan(TYPE_OF_SCAN scanType, ENUM_SCAN_CONDITION scanCondition = ENUM_SCAN_CONDITION.ENUM_SC_DO_NOT_RUN_SCAN, bool isDeepScan = false, bool isCriticalScan = false, bool isShutdownFinish = false, string customFilePath = "");

        void LaunchUI();

        void CloseUI();

        void PauseScan();

        void ResumeScan();

        void StopScan();

        void CheckScannerState();

        List<ScanGraphInfoEntity> GetScannerGraph();

        void CancelSchedule();

        ScanSchedulerDataEntity GetScheduler();

        bool SetScheduler(ScanSchedulerDataEntity scanSchedulerDataEntity);

        int GetExcludedFolderDataCount();

        List<ExcludeDataEntity> ReadExcludeFolderData();

        bool ExcludedFolderPath(string Folderpath);

        bool RecoverExcludedFolderData(List<ExcludeDataEntity> excludeDataList);

        uint GetFullScanReportDataCount();

        List<FullScanReportEntity> ShowFullScanHistoryList();

        List<FullScanReportEntity> ShowUpdatedFullScanHistoryList(List<FullScanReportEntity> fullScanReportDataList);

        void SetWhiteList(int iWhiteList);

        int[] GetListedApplicationCount();

        /// <summary>
        /// Entries come back as object, so each caller must cast them to the entity type it
        /// expects.
        /// </summary>
        List<object> GetListedApplications();

        /// <summary>
        /// White and black lists are handed over together in one call.
        /// </summary>
        void SetListedApplications(List<WhiteListedAppsEntity> whiteListedAppslist, List<BlackListedAppsEntity> blackListedAppslist);

        List<ScanThreatReportEntity> ThreatReportList { get; set; }

        bool GetApplicationWhiteListStatusFromUi();

        void SetCryptMonitoring(int setCryptMonitoringstatus);

        bool GetCryptMonStatusFromUi();

        List<CrptExtListEntity> GetCryptData();

        /// <summary>
        /// Extends the call above with the extension list, so all three lists are written together.
        /// </summary>
        void SetCryptData(List<CrptExtListEntity> crptExtList, List<WhiteListedAppsEntity> whiteListedAppslist, List<BlackListedAppsEntity> blackListedAppslist);

        /// <summary>
        /// The total is passed separately from the list, so nothing in the signature ties it to the
        /// list's length.
        /// </summary>
        void ManualQuarantainData(List<ScanThreatReportEntity> scanThreatReportEntities, uint totalThreats);

        int StartLiveUpdate();

        bool StopLiveUpdateUI();

        ObservableCollection<USBManagerEntity> GetUSBAttachedList();

        void GetSelectedWhiteListUSB(ObservableCollection<USBManagerEntity> uSBManagerEntities, string Name);

        ObservableCollection<USBManagerEntity> GetUSBWhitelistAttachedList();

        void GetUSBManagerSettings(ref USBManagerSetting uSBManagerSetting);

        void DeleteWhiteListUSB(ObservableCollection<USBManagerEntity> uSBManagerEntities);

        /// <summary>
        /// The structure is taken by ref here as well as in the getter, so the implementation can
        /// write back into the caller's copy.
        /// </summary>
        void SetUSBSetting(ref USBManagerSetting uSBManagerSetting);

        void BlockAllphoneDeviceRestrat(int status);

        void SetApplicationLanguage(LanguageEntity languageEntity);

        bool OnOpenUSBActivityLog();

        bool IsUserLoggedIn();

        /// <summary>
        /// Takes the same three strings as UpdateRegistrationToken, but only this call returns an
        /// int result.
        /// </summary>
        int StoreRegistrationToken(string strRefreshToken, string strRegInfo, string strExpInfo);

        bool IsTestModeOn();

        AuthRefreshToken GetRefreshToken();

        void UpdateRegistrationToken(string strRefreshToken, string strRegInfo, string strExpInfo);

        void LogOffUser();

        bool ISLogOutApp();

        ControlVisibilityEntity ReadUIVisibilitySettings();
    }
}
