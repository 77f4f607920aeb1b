/*
 * Backs the settings screen: during construction it reads scan, update and protection toggles,
 * product versions, proxy values and control visibility from an IBackendCommunicator, and it
 * writes changes back either straight from property setters or through commands. Lists for
 * scan-by-name files, excluded paths and white and black applications are edited in local
 * observable collections and sent to the backend by explicit add, remove, restore or apply
 * actions. Slow backend calls run in Task.Factory.StartNew tasks bracketed by
 * IsDataLoadInProgress, and every assignment of that flag is also published on the event
 * aggregator. Prism navigation reloads the lists and proxy values when the screen is shown, and
 * clears paths and selections when it is left; failures are reported as toast messages.
 */
using Microsoft.Win32;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.ComModels;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// Implements INavigationAware, so a Prism region calls OnNavigatedTo and OnNavigatedFrom as
    /// the screen is shown and left. Because IsNavigationTarget returns true, the region reuses
    /// this instance, so state such as _IsApplyApplicationwhitelist and the loaded lists carries
    /// over between visits.
    /// </summary>
    public class SettingsViewModel : ValidatableBindableBaseVM<SettingsViewModel>, ISettingsViewModel, INavigationAware
    {
        /// <summary>
        /// Services passed to the constructor and kept for the object's lifetime: the backend for
        /// every read and write, the event aggregator for the busy signal, the dialog factory for
        /// pickers, popups and toasts, the resource manager for localized text, and the extensions
        /// view model shown by the Add Extension dialog.
        /// </summary>
        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IDaldaTroResourceManager _resourceManager;
        private IExtensionsViewModel _extensionsViewModel;

        #region Properties
        /// <summary>
        /// Custom-setting toggles such as this one persist from the setter: SetProperty notifies
        /// the view, then SaveCustomSetting sends the value to the backend as 1 or 0. The write
        /// runs on every assignment, even when the value did not change, and on the calling thread.
        /// GetCustomSettings fills the backing fields directly, so loading does not echo values
        /// back to the backend.
        /// </summary>
        private bool _isActMonNotification = false;
        public bool IsActMonNotification
        {
            get
            {
                return _isActMonNotification;
            }
            set
            {
                SetProperty(ref _isActMonNotification, value);
                SaveCustomSetting(CustomSettings.ShowActMonNotification, _isActMonNotification);

            }
        }

        private bool _isCleanTempRecycleFiles = false;
        public bool IsCleanTempRecycleFiles
        {
            get
            {
                return _isCleanTempRecycleFiles;
            }
            set
            {
                SetProperty(ref _isCleanTempRecycleFiles, value);
                SaveCustomSetting(CustomSettings.CleanTempRecycleFiles, _isCleanTempRecycleFiles);
            }
        }

        private bool _isCleanTempInternetFiles = false;
        public bool IsCleanTempInternetFiles
        {
            get
            {
                return _isCleanTempInternetFiles;
            }
            set
            {
                SetProperty(ref _isCleanTempInternetFiles, value);
                SaveCustomSetting(CustomSettings.CleanTempInternetFiles, _isCleanTempInternetFiles);
            }
        }

        private bool _isAutomaticLiveUpdate = false;
        public bool IsAutomaticLiveUpdate
        {
            get
            {
                return _isAutomaticLiveUpdate;
            }
            set
            {
                SetProperty(ref _isAutomaticLiveUpdate, value);
                SaveCustomSetting(CustomSettings.AutoLiveUpdate, _isAutomaticLiveUpdate);
            }
        }

        private bool _isLiveUpdateReminder = false;
        public bool IsLiveUpdateReminder
        {
            get
            {
                return _isLiveUpdateReminder;
            }
            set
            {
                SetProperty(ref _isLiveUpdateReminder, value);
                SaveCustomSetting(CustomSettings.LiveUpdateReminder, _isLiveUpdateReminder);
            }
        }

        /// <summary>
        /// Unlike the other custom toggles, this setter only updates the view. The value reaches
        /// the backend when DonotTakeQuarantineCommand runs OnDonottakeQuarantineBackup, which
        /// reads the property at that moment.
        /// </summary>
        private bool _isDontQuarantineBackup = false;
        public bool IsDontQuarantineBackup
        {
            get
            {
                return _isDontQuarantineBackup;
            }
            set
            {
                SetProperty(ref _isDontQuarantineBackup, value);
            }
        }

        /// <summary>
        /// Advanced-setting toggles persist through SaveAdvanceSetting, which sends the
        /// AdvanceSettings index and 1 or 0 to SetAdvSetting. GetAdvSettings loads them by writing
        /// the backing fields, which bypasses this save.
        /// </summary>
        private bool _isWindowStartScan = false;
        public bool IsWindowStartScan
        {
            get
            {
                return _isWindowStartScan;
            }
            set
            {
                SetProperty(ref _isWindowStartScan, value);
                SaveAdvanceSetting(AdvanceSettings.WindowStartScan, _isWindowStartScan);
            }
        }

        /// <summary>
        /// Persisted only through SkipCompressCommand, which runs OnSkipCompressed; this setter
        /// just notifies the view.
        /// </summary>
        private bool _isSkipCompressFile = false;
        public bool IsSkipCompressFile
        {
            get
            {
                return _isSkipCompressFile;
            }
            set
            {
                SetProperty(ref _isSkipCompressFile, value);
            }
        }

        private bool _isProtectSysRegistry = false;
        public bool IsProtectSysRegistry
        {
            get
            {
                return _isProtectSysRegistry;
            }
            set
            {
                SetProperty(ref _isProtectSysRegistry, value);
                SaveAdvanceSetting(AdvanceSettings.ProtectSysRegistry, _isProtectSysRegistry);
            }
        }

        private bool _isCopyProtection = false;
        public bool IsCopyProtection
        {
            get
            {
                return _isCopyProtection;
            }
            set
            {
                SetProperty(ref _isCopyProtection, value);
                SaveAdvanceSetting(AdvanceSettings.CopyProtection, _isCopyProtection);
            }
        }

        private bool _isBlockReplicatingPattern = false;
        public bool IsBlockReplicatingPattern
        {
            get
            {
                return _isBlockReplicatingPattern;
            }
            set
            {
                SetProperty(ref _isBlockReplicatingPattern, value);
                SaveAdvanceSetting(AdvanceSettings.BlockReplicatingPattern, _isBlockReplicatingPattern);
            }
        }

        /// <summary>
        /// Persisted only by EnableAutoCleanCommand, which writes this flag under the
        /// AutoQuarantine index.
        /// </summary>
        private bool _isAutoQuarantine = false;
        public bool IsAutoQuarantine
        {
            get
            {
                return _isAutoQuarantine;
            }
            set
            {
                SetProperty(ref _isAutoQuarantine, value);
            }
        }

        private bool _isCleanBroswer = false;
        public bool IsCleanBroswer
        {
            get
            {
                return _isCleanBroswer;
            }
            set
            {
                SetProperty(ref _isCleanBroswer, value);
                SaveAdvanceSetting(AdvanceSettings.CleanBroswer, _isCleanBroswer);
            }
        }

        private bool _isHeuristicScanML = false;
        public bool IsHeuristicScanML
        {
            get
            {
                return _isHeuristicScanML;
            }
            set
            {
                SetProperty(ref _isHeuristicScanML, value);
                SaveAdvanceSetting(AdvanceSettings.HeuristicScanML, _isHeuristicScanML);
            }
        }

        private bool _isCookiesScan = false;
        public bool IsCookiesScan
        {
            get
            {
                return _isCookiesScan;
            }
            set
            {
                SetProperty(ref _isCookiesScan, value);
                SaveAdvanceSetting(AdvanceSettings.CookiesScan, _isCookiesScan);
            }
        }

        /// <summary>
        /// Uses the EnableGamingMode advanced index, both when GetAdvSettings reads it and when
        /// this setter saves it.
        /// </summary>
        private bool _isGamingMode = false;
        public bool IsGamingMode
        {
            get
            {
                return _isGamingMode;
            }
            set
            {
                SetProperty(ref _isGamingMode, value);
                SaveAdvanceSetting(AdvanceSettings.EnableGamingMode, _isGamingMode);
            }
        }

        /// <summary>
        /// Persisted only by ActiveMonitorCommand; the setter itself sends nothing to the backend.
        /// </summary>
        private bool _isActiveMonitor = false;
        public bool IsActiveMonitor
        {
            get
            {
                return _isActiveMonitor;
            }
            set
            {
                SetProperty(ref _isActiveMonitor, value);
            }
        }

        /// <summary>
        /// Holds the semicolon-joined text built by SelectScanByNameFileFolderForScan. The setter
        /// lower-cases every value, so "C:\Tools\A.EXE;" is stored as "c:\tools\a.exe;".
        /// OnAddFilesInListCommand only checks this text for emptiness and takes the actual paths
        /// from SelectedFileArray.
        /// </summary>
        private string _scanByNameFileFolderPath;
        public string ScanByNameFileFolderPath
        {
            get { return _scanByNameFileFolderPath; }
            set { SetProperty(ref _scanByNameFileFolderPath, value.ToLower()); }
        }

        /// <summary>
        /// Paths picked in the multi-file dialog, kept in their original case.
        /// OnAddFilesInListCommand iterates this list, not the text box, to decide what to add.
        /// </summary>
        private List<string> _selectedFileArray;
        public List<string> SelectedFileArray
        {
            get { return _selectedFileArray; }
            set { SetProperty(ref _selectedFileArray, value); }
        }

        /// <summary>
        /// Scan-by-name rows as last read from the backend. LoadList and each add replace the whole
        /// collection; OnRemoveCommand trims it in place.
        /// </summary>
        private ObservableCollection<ScanByNameEntity> _scanByNameEntity;
        public ObservableCollection<ScanByNameEntity> ScanByNameEntites
        {
            get { return _scanByNameEntity; }
            set { SetProperty(ref _scanByNameEntity, value); }
        }
        /// <summary>
        /// Setting this copies the same value onto IsSelected of every scan-by-name row, so true
        /// selects all rows and false clears them all. OnRemoveCommand resets it to false after a
        /// removal.
        /// </summary>
        private bool _selectUnSelectAll;
        public bool SelectUnSelectAll
        {
            get { return _selectUnSelectAll; }
            set
            {
                SetProperty(ref _selectUnSelectAll, value);
                PerformSelectUnSelectAll();
            }
        }

        /// <summary>
        /// Version strings filled by GetProductInfo. Because it assigns the backing fields
        /// directly, these raise no change notification; the only call shown is from Initialize
        /// during construction.
        /// </summary>
        private string _coreScanEngineVersion;
        public string CoreScanEngineVersion
        {
            get { return _coreScanEngineVersion; }
            set { SetProperty(ref _coreScanEngineVersion, value); }
        }

        private string _virusScanEngineVersion;
        public string VirusScanEngineVersion
        {
            get { return _virusScanEngineVersion; }
            set { SetProperty(ref _virusScanEngineVersion, value); }
        }

        private string _threatDefinitionVersion;
        public string ThreatDefinitionVersion
        {
            get { return _threatDefinitionVersion; }
            set { SetProperty(ref _threatDefinitionVersion, value); }
        }
        private string _updateVersion;
        public string UpdateVersion
        {
            get { return _updateVersion; }
            set { SetProperty(ref _updateVersion, value); }
        }

        private string _lastLiveUpdateVersion;
        public string LastLiveUpdateVersion
        {
            get { return _lastLiveUpdateVersion; }
            set { SetProperty(ref _lastLiveUpdateVersion, value); }
        }

        private string _firstPriorityVersion;
        public string FirstPriorityVersion
        {
            get { return _firstPriorityVersion; }
            set { SetProperty(ref _firstPriorityVersion, value); }
        }

        /// <summary>
        /// GetProxySetting fills the proxy values through the properties, so the view is notified.
        /// SaveProxySetting reads them back from the backing fields.
        /// </summary>
        private string _proxyUserName;
        public string ProxyUserName
        {
            get { return _proxyUserName; }
            set { SetProperty(ref _proxyUserName, value); }
        }
        private string _proxyPassword;
        public string ProxyPassword
        {
            get { return _proxyPassword; }
            set { SetProperty(ref _proxyPassword, value); }
        }
        /// <summary>
        /// Setting the password also raises NoPasswordEntered, which is computed from Password on
        /// each read rather than stored.
        /// </summary>
        private string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                SetProperty(ref _password, value);
                RaisePropertyChanged(nameof(NoPasswordEntered));
            }
        }

        /// <summary>
        /// True for null, empty or whitespace-only text; for example "   " gives true and "a" gives
        /// false.
        /// </summary>
        public bool NoPasswordEntered { get { return string.IsNullOrWhiteSpace(Password); } }

        private string _proxyServer;
        public string ProxyServer
        {
            get { return _proxyServer; }
            set { SetProperty(ref _proxyServer, value); }
        }
        private string _proxyPort;
        public string ProxyPort
        {
            get { return _proxyPort; }
            set { SetProperty(ref _proxyPort, value); }
        }

        /// <summary>
        /// Tab index of the settings view. The setter stores every value but raises change
        /// notification only for 2 and 3: index 2 reloads the proxy fields from the backend and
        /// index 3 reloads the scan-by-name list. Any other index is stored without notification or
        /// reload.
        /// </summary>
        private int _selectedIndex;
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                _selectedIndex = value;
                if (_selectedIndex == 2)
                {
                    RaisePropertyChanged(nameof(SelectedIndex));
                    GetProxySetting();
                }
                else if (_selectedIndex == 3)
                {
                    RaisePropertyChanged(nameof(SelectedIndex));
                    LoadList();
                }
            }
        }

        /// <summary>
        /// Visibility flags are set once, by ReadUIVisibilitySettings during Initialize, and decide
        /// which setting controls the view shows.
        /// </summary>
        private bool _isScanByNameSettingVisible;
        public bool IsScanByNameSettingVisible
        {
            get { return _isScanByNameSettingVisible; }
            set { SetProperty(ref _isScanByNameSettingVisible, value); }
        }

        private bool _isProxySettingVisible;
        public bool IsProxySettingVisible
        {
            get { return _isProxySettingVisible; }
            set { SetProperty(ref _isProxySettingVisible, value); }
        }

        private bool _isEnableOnCopyVisible;
        public bool IsEnableOnCopyVisible
        {
            get { return _isEnableOnCopyVisible; }
            set { SetProperty(ref _isEnableOnCopyVisible, value); }
        }

        private bool _isBlockReplicationPatternVisible;
        public bool IsBlockReplicationPatternVisible
        {
            get { return _isBlockReplicationPatternVisible; }
            set { SetProperty(ref _isBlockReplicationPatternVisible, value); }
        }

        private bool _isEnableAutoCleanVisible;
        public bool IsEnableAutoCleanVisible
        {
            get { return _isEnableAutoCleanVisible; }
            set { SetProperty(ref _isEnableAutoCleanVisible, value); }
        }

        private bool _isHeuristicScanVisible;
        public bool IsHeuristicScanVisible
        {
            get { return _isHeuristicScanVisible; }
            set { SetProperty(ref _isHeuristicScanVisible, value); }
        }

        private bool _isScanCookiesVisible;
        public bool IsScanCookiesVisible
        {
            get { return _isScanCookiesVisible; }
            set { SetProperty(ref _isScanCookiesVisible, value); }
        }

        private bool _isActiveMonitorVisible;
        public bool IsActiveMonitorVisible
        {
            get { return _isActiveMonitorVisible; }
            set { SetProperty(ref _isActiveMonitorVisible, value); }
        }

        private bool _isSkipCompressFileVisible;
        public bool IsSkipCompressFileVisible
        {
            get { return _isSkipCompressFileVisible; }
            set { SetProperty(ref _isSkipCompressFileVisible, value); }
        }

        private bool _isDonotTakeQuarantineVisible;
        public bool IsDonotTakeQuarantineVisible
        {
            get { return _isDonotTakeQuarantineVisible; }
            set { SetProperty(ref _isDonotTakeQuarantineVisible, value); }
        }

        /// <summary>
        /// Set true when AddSelectedWhiteAndBlackAppsList finishes without an exception and false
        /// when it throws. While it is true, OnNavigatedFrom reloads both application lists from
        /// the backend, which discards local edits that were never applied. Nothing shown resets it
        /// after that reload.
        /// </summary>
        private bool _IsApplyApplicationwhitelist;

        /// <summary>
        /// Commands for the application white and black lists. Add, clear and move change only the
        /// local collections; only SetWhiteAndBlackListAppListCommand sends them to the backend.
        /// </summary>
        public DelegateCommand SetApplicationWhiteListStatus { get; private set; }
        public DelegateCommand GetApplicationWhiteListStatus { get; private set; }
        public DelegateCommand AddWhiteAndBlackListAppListCommand { get; private set; }
        public DelegateCommand SetWhiteAndBlackListAppListCommand { get; private set; }
        public DelegateCommand ClearWhiteAppsListCommand { get; private set; }
        public DelegateCommand ClearBlackAppsListCommand { get; private set; }
        public DelegateCommand MoveWhiteToBlackAppsListCommand { get; private set; }
        public DelegateCommand MoveBlackToWhiteAppsCommand { get; private set; }
        public ICommand SelectCustomFileFolderForScanCommandApplication { get; private set; }


        /// <summary>
        /// Local, editable copy of the black-listed applications; GetWhiteAndblackAppList replaces
        /// it with the backend's list.
        /// </summary>
        private ObservableCollection<BlackListedAppsEntity> __blackListedAppsList;
        public ObservableCollection<BlackListedAppsEntity> BlackListedAppsList
        {
            get { return __blackListedAppsList; }
            set { SetProperty(ref __blackListedAppsList, value); }
        }


        private ObservableCollection<CrptExtListEntity> __cryptExtList;
        public ObservableCollection<CrptExtListEntity> CryptExtList
        {
            get { return __cryptExtList; }
            set { SetProperty(ref __cryptExtList, value); }
        }
        private ObservableCollection<WhiteListedAppsEntity> __whiteListedAppsList;
        public ObservableCollection<WhiteListedAppsEntity> WhiteListedAppsList
        {
            get { return __whiteListedAppsList; }
            set { SetProperty(ref __whiteListedAppsList, value); }
        }


        private bool _isCryptMonStatus;
        public bool IsCryptMonStatus
        {
            get { return _isCryptMonStatus; }
            set { SetProperty(ref _isCryptMonStatus, value); }
        }


        /// <summary>
        /// Bound to the whitelist switch. SetWhiteListStatus reads it after the toggle to choose
        /// the value to send, and restores it from the backend when the user declines the
        /// confirmation.
        /// </summary>
        private bool _isWhiteListStatus;
        public bool IsWhiteListStatus
        {
            get
            {
                return _isWhiteListStatus;
            }
            set
            {
                SetProperty(ref _isWhiteListStatus, value);
            }
        }
        /// <summary>
        /// Path chosen for exclusion, lower-cased on set. OnExcludeFolder compares it with existing
        /// rows ignoring case, and clears it after every outcome except an invalid path.
        /// </summary>
        private string _customScanFileFolderPath;
        public string CustomScanFileFolderPath
        {
            get { return _customScanFileFolderPath; }
            set { SetProperty(ref _customScanFileFolderPath, value.ToLower()); }
        }

        /// <summary>
        /// Application path for the white or black list, lower-cased on set.
        /// AddWhiteAndBlackAppListData compares it with stored paths using exact, case-sensitive
        /// string equality.
        /// </summary>
        private string _customScanFileFolderPathApplication;
        public string customScanFileFolderPathApplication
        {
            get { return _customScanFileFolderPathApplication; }
            set { SetProperty(ref _customScanFileFolderPathApplication, value.ToLower()); }
        }

        /// <summary>
        /// Works like SelectUnSelectAll, copying the value to IsSelected on every white-listed row.
        /// The clear, move and apply handlers reset it to false, which deselects all rows.
        /// </summary>
        private bool _selectUnSelectAllForWhiteListedApps;
        public bool SelectUnSelectAllForWhiteListedApps
        {
            get { return _selectUnSelectAllForWhiteListedApps; }
            set
            {
                SetProperty(ref _selectUnSelectAllForWhiteListedApps, value);
                PerformSelectUnSelectAllForWhiteListedApp();
            }
        }

        private bool _selectUnSelectAllForBlackListedApps;
        public bool SelectUnSelectAllForBlackListedApps
        {
            get { return _selectUnSelectAllForBlackListedApps; }
            set
            {
                SetProperty(ref _selectUnSelectAllForBlackListedApps, value);
                PerformSelectUnSelectAllForBlackListedApp();
            }
        }

        /// <summary>
        /// Does nothing when the list is null or empty, which covers the time before
        /// GetWhiteAndblackAppList has filled it.
        /// </summary>
        private void PerformSelectUnSelectAllForWhiteListedApp()
        {
            if (WhiteListedAppsList != null && WhiteListedAppsList.Any())
            {
                foreach (var item in WhiteListedAppsList)
                {
                    item.IsSelected = SelectUnSelectAllForWhiteListedApps;
                }
            }
        }

        private void PerformSelectUnSelectAllForBlackListedApp()
        {
            if (BlackListedAppsList != null && BlackListedAppsList.Any())
            {
                foreach (var item in BlackListedAppsList)
                {
                    item.IsSelected = SelectUnSelectAllForBlackListedApps;
                }
            }
        }
        /// <summary>
        /// Busy flag for the whole settings screen. Each assignment, even of an unchanged value,
        /// publishes a BoolStatusEvent through RaiseScanningOnUpdateEvent, so a handler that sets
        /// it to false twice publishes twice.
        /// </summary>
        private bool _isDataLoadInProgress;
        public bool IsDataLoadInProgress
        {
            get { return _isDataLoadInProgress; }
            set
            {
                SetProperty(ref _isDataLoadInProgress, value);
                RaiseScanningOnUpdateEvent();
            }
        }


        private bool _isAddWhitelistOn;
        public bool IsAddWhitelistOn
        {
            get
            {
                return _isAddWhitelistOn;
            }
            set
            {
                SetProperty(ref _isAddWhitelistOn, value);
            }
        }

        private bool _iSEnable;
        public bool ISEnable
        {
            get
            {
                return _iSEnable;
            }
            set
            {
                SetProperty(ref _iSEnable, value);
            }
        }

        /// <summary>
        /// Selected item of the list-type combo box. AddWhiteAndBlackAppListData treats Content
        /// equal to "White" as the white list and anything else as the black list.
        /// </summary>
        private ComboBoxItem _chkValue;
        public ComboBoxItem ChkValue
        {
            get
            {
                return _chkValue;
            }
            set
            {
                SetProperty(ref _chkValue, value);
            }
        }
        /// <summary>
        /// Resource keys, not display text; the app-list handlers pass them through
        /// _resourceManager before showing a warning.
        /// </summary>
        private const string ToolsViewModel_Message_PleaseSelectFile = "ToolsViewModel_Message_PleaseSelectFile";
        private const string ToolsViewModel_Message_FileAlreadyAdded = "ToolsViewModel_Message_FileAlreadyAdded";

        private bool _isDataLoadInProgress_Leftpanel;
        public bool IsDataLoadInProgress_Leftpanel
        {
            get { return _isDataLoadInProgress_Leftpanel; }
            set
            {
                SetProperty(ref _isDataLoadInProgress_Leftpanel, value);
            }
        }
        #endregion
        #region commands
        /// <summary>
        /// Initialize creates each command as a DelegateCommand with no can-execute check, so each
        /// handler does its own validation.
        /// </summary>
        public ICommand AddExtensionCommand { get; private set; }
        public ICommand SelectScanByNameFileFolderForScanCommand { get; private set; }
        public ICommand AddScanByNameFilesCommand { get; private set; }
        public ICommand SaveProxyServerCommand { get; private set; }
        public ICommand RemoveScanByNameFileCommand { get; private set; }
        public ICommand ApplyScanByNameCommand { get; private set; }
        public ICommand DonotTakeQuarantineCommand { get; private set; }
        public ICommand SkipCompressCommand { get; private set; }
        public ICommand EnableAutoCleanCommand { get; private set; }
        public ICommand ActiveMonitorCommand { get; private set; }
        public ICommand SelectCustomFileFolderForScanCommand { get; private set; }
        public ICommand ExcludeDataCommand { get; private set; }
        public ICommand RecoverExcludeData { get; private set; }
        public ICommand OpenDiagnosticcommand { get; set; }

        /// <summary>
        /// Copies its value onto IsSelected of every exclusion row. OnExcludeFolder and
        /// OnRecoverForExcludeData reset it to false, which deselects all rows.
        /// </summary>
        private bool _selectUnSelectAllForExclude;
        public bool SelectUnSelectAllForExclude
        {
            get { return _selectUnSelectAllForExclude; }
            set
            {
                SetProperty(ref _selectUnSelectAllForExclude, value);
                PerformSelectUnSelectAllForExclude();
            }
        }

        /// <summary>
        /// Rows of excluded paths. OnNavigatedTo replaces it with an empty collection and
        /// FetchExcludeData refills it from the backend. OnExcludeFolder inserts new rows at the
        /// top, and OnRecoverForExcludeData removes restored rows.
        /// </summary>
        private ObservableCollection<ExcludeDataEntity> _excludeDataList;
        public ObservableCollection<ExcludeDataEntity> ExcludeDataList
        {
            get { return _excludeDataList; }
            set { SetProperty(ref _excludeDataList, value); }
        }
        #endregion
        /// <summary>
        /// Resource key for the select-folder warning, looked up through _resourceManager.
        /// </summary>
        private const string ThreatViewModel_Message_PleaseSelectFolder = "ThreatViewModel_Message_PleaseSelectFolder";
        #region Constructor
        /// <summary>
        /// Stores the services and runs Initialize, so every backend read in Initialize happens
        /// during construction, before navigation calls OnNavigatedTo.
        /// </summary>
        public SettingsViewModel(IBackendCommunicator backendCommunicator, IEventAggregator eventAggregator, ICommonPopupDialogFactory commonPopupDialogFactory, IDaldaTroResourceManager resourceManager, IExtensionsViewModel extensionsViewModel)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _resourceManager = resourceManager;
            _extensionsViewModel = extensionsViewModel;
            Initialize();
        }
        #endregion
        /// <summary>
        /// Chooses the picker in SelectCustomFileFolderForScan: the string "0" opens a folder
        /// dialog, and any other value, including null, opens a file dialog.
        /// </summary>
        private string _browseFilesType;
        public string BrowseFilesType
        {
            get
            {
                return _browseFilesType;
            }
            set
            {
                SetProperty(ref _browseFilesType, value);
                RaisePropertyChanged(nameof(BrowseFilesType));
            }
        }

        /// <summary>
        /// Empty override; nothing in this class reports validation errors through it.
        /// </summary>
        public override void Validate(string propertyName = "")
        {
        }


        #region init
        /// <summary>
        /// Wires every command to its handler, then loads state from the backend in this order:
        /// custom and advanced toggles, the scan-by-name list, product versions, proxy fields,
        /// control visibility and the whitelist switch. The toggle loaders write backing fields, so
        /// none of these reads triggers a save. The application lists and exclusions are not loaded
        /// here; OnNavigatedTo fetches them.
        /// </summary>
        private void Initialize()
        {

            AddExtensionCommand = new DelegateCommand(OnAddExtension);
            SelectScanByNameFileFolderForScanCommand = new DelegateCommand(SelectScanByNameFileFolderForScan);
            AddScanByNameFilesCommand = new DelegateCommand(OnAddFilesInListCommand);
            SaveProxyServerCommand = new DelegateCommand(SaveProxySetting);
            RemoveScanByNameFileCommand = new DelegateCommand(OnRemoveCommand);
            ApplyScanByNameCommand = new DelegateCommand(ApplyList);
            DonotTakeQuarantineCommand = new DelegateCommand(OnDonottakeQuarantineBackup);
            SkipCompressCommand = new DelegateCommand(OnSkipCompressed);
            EnableAutoCleanCommand = new DelegateCommand(OnEnableAutoClean);
            ActiveMonitorCommand = new DelegateCommand(OnActiveMonitor);
            SelectCustomFileFolderForScanCommand = new DelegateCommand(SelectCustomFileFolderForScan);
            ExcludeDataCommand = new DelegateCommand(OnExcludeFolder);
            RecoverExcludeData = new DelegateCommand(OnRecoverForExcludeData);
            SetApplicationWhiteListStatus = new DelegateCommand(SetWhiteListStatus);
            GetApplicationWhiteListStatus = new DelegateCommand(GetWhiteListStatus);
            SelectCustomFileFolderForScanCommandApplication = new DelegateCommand(SelectCustomFileFolderForScanApplication);
            AddWhiteAndBlackListAppListCommand = new DelegateCommand(AddWhiteAndBlackAppListData);
            SetWhiteAndBlackListAppListCommand = new DelegateCommand(AddSelectedWhiteAndBlackAppsList);
            ClearWhiteAppsListCommand = new DelegateCommand(ClearWhiteAppsList);
            ClearBlackAppsListCommand = new DelegateCommand(ClearBlackAppsList);
            MoveWhiteToBlackAppsListCommand = new DelegateCommand(MoveWhiteAppsListToBlackAppsList);
            MoveBlackToWhiteAppsCommand = new DelegateCommand(MoveBlackAppsListToWhiteAppsList);
            OpenDiagnosticcommand = new DelegateCommand(onopendiagnostic);
            GetCustomSettings();
            GetAdvSettings();
            LoadList();
            GetProductInfo();
            GetProxySetting();
            ReadUIVisibilitySettings();
            GetWhiteListStatus();
        }
        /// <summary>
        /// Starts AuDiagnostics.exe from the folder of the running executable; for example,
        /// C:\App\Main.exe leads to C:\App\AuDiagnostics.exe. If the file is missing or the start
        /// fails, the exception message is shown as an error toast.
        /// </summary>
        private void onopendiagnostic()
        {
            try
            {
                var path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                var directoryName = System.IO.Path.GetDirectoryName(path);
                System.Diagnostics.Process.Start(directoryName + "\\AuDiagnostics.exe");
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }
        /// <summary>
        /// Skips a null or empty list; otherwise every row gets the current SelectUnSelectAll
        /// value.
        /// </summary>
        private void PerformSelectUnSelectAll()
        {
            if (ScanByNameEntites != null && ScanByNameEntites.Any())
            {
                foreach (var item in ScanByNameEntites)
                {
                    item.IsSelected = SelectUnSelectAll;
                }
            }
        }
        /// <summary>
        /// Opens a folder or file picker based on BrowseFilesType and stores a non-blank result in
        /// CustomScanFileFolderPath. A picker that returns blank text leaves the previous path in
        /// place.
        /// </summary>
        private void SelectCustomFileFolderForScan()
        {
            try
            {
                var filePath = "";
                if (BrowseFilesType == "0")
                {
                    filePath = _commonPopupDialogFactory.SelectFolderDialog();
                }
                else
                {
                    filePath = _commonPopupDialogFactory.SelectFileDialog();
                }
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    CustomScanFileFolderPath = filePath;
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }
        /// <summary>
        /// Reads the exclusion rows on a worker task, then adds them in a continuation scheduled on
        /// the current synchronization context, so the bound collection changes on the thread that
        /// called this method. A null or empty result leaves the new list empty.
        /// </summary>
        private async Task FetchExcludeData()
        {
            try
            {
                ExcludeDataList = null;
                ExcludeDataList = new ObservableCollection<ExcludeDataEntity>();
                List<ExcludeDataEntity> excludeData = null;
                await Task.Factory.StartNew(() => excludeData = _backendCommunicator.ReadExcludeFolderData()).ContinueWith(t =>
                {
                    if (excludeData != null && excludeData.Any())
                    {
                        ExcludeDataList.AddRange(excludeData);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Validates and adds one exclusion. The checks run in order: a blank path, then a path
        /// that is neither an existing folder nor an existing file, then a path already in the
        /// list, compared ignoring case. Only a new, existing path reaches ExcludedFolderPath. When
        /// that returns true, the row is inserted at index 0 labelled "Userdefined"; otherwise the
        /// select-folder warning is shown.
        /// </summary>
        private void OnExcludeFolder()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(CustomScanFileFolderPath))
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectFolder), NotificationIcon.Warning);
                }
                else if (!(System.IO.Directory.Exists(CustomScanFileFolderPath) || System.IO.File.Exists(CustomScanFileFolderPath)))
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), "Please Select valid path", NotificationIcon.Warning);
                    // This return skips the resets at the end, so an invalid path stays in the box
                    // for correction, while every other branch clears it.
                    return;
                }
                else if (ExcludeDataList.Where(t => string.Equals(t.Value, CustomScanFileFolderPath, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault() == null)
                {
                    if (_backendCommunicator.ExcludedFolderPath(CustomScanFileFolderPath))
                    {
                        ExcludeDataList.Insert(0, new ExcludeDataEntity() { SpyName = "Userdefined", Value = CustomScanFileFolderPath });
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Exclude_folder_add_success"), NotificationIcon.Success);
                    }
                    else
                    {
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectFolder), NotificationIcon.Warning);
                    }
                }
                else
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("ThreatViewModel_Message_FolderAlreadyAdded"), NotificationIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            // Setting the select-all flag to false also clears IsSelected on every exclusion row
            // through PerformSelectUnSelectAllForExclude.
            SelectUnSelectAllForExclude = false;
            CustomScanFileFolderPath = string.Empty;
        }

        private void PerformSelectUnSelectAllForExclude()
        {
            if (ExcludeDataList != null && ExcludeDataList.Any())
            {
                foreach (var item in ExcludeDataList)
                {
                    item.IsSelected = SelectUnSelectAllForExclude;
                }
            }
        }


        /// <summary>
        /// Restores the selected exclusion rows through the backend. With nothing selected, it
        /// clears the busy flag and shows a warning. The backend call runs on a worker task, and
        /// the continuation, scheduled on the calling context, removes rows from the list only when
        /// the backend returned true.
        /// </summary>
        private async void OnRecoverForExcludeData()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedExcludeDataList = ExcludeDataList?.Where(t => t.IsSelected)?.ToList();
                if (selectedExcludeDataList == null || !selectedExcludeDataList.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectFolder), NotificationIcon.Warning);
                    return;
                }
                // A faulted restore rethrows into the catch below; a failed one keeps the rows and
                // shows no success toast.
                var recovered = await Task.Factory.StartNew(() => _backendCommunicator.RecoverExcludedFolderData(selectedExcludeDataList)).ContinueWith(t =>
                {
                    if (!t.GetAwaiter().GetResult())
                    {
                        return false;
                    }
                    // Reads the selection again at continuation time instead of reusing
                    // selectedExcludeDataList, so a row deselected while the backend call ran
                    // stays in the list.
                    var items = ExcludeDataList.Where(tf => tf.IsSelected).ToList();
                    if (items != null && items.Any())
                    {
                        foreach (var item in items)
                        {
                            ExcludeDataList.Remove(item);
                        }
                    }
                    return true;
                }, TaskScheduler.FromCurrentSynchronizationContext());
                IsDataLoadInProgress = false;
                if (recovered)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Exclude_folder_Restore_Success"), NotificationIcon.Success);
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
            }
            // Runs after the finally block, so selections are cleared on every path except the
            // early return for an empty selection.
            SelectUnSelectAllForExclude = false;
        }

        /// <summary>
        /// Prism calls this each time the view is shown. It reloads both application lists and the
        /// proxy fields and refetches exclusions. FetchExcludeData is started without await, so
        /// this method returns before the rows arrive; they appear when its continuation runs.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            GetWhiteAndblackAppList();
            GetProxySetting();
            ExcludeDataList = new ObservableCollection<ExcludeDataEntity>();
            FetchExcludeData();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clears the two path boxes, reloads the application lists only if an apply succeeded,
        /// clears all white and black row selections through the select-all setters, reloads the
        /// proxy fields so unsaved edits are dropped, and deselects the scan-by-name rows.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Both setters call ToLower on the value, so these resets must assign string.Empty
            // rather than null.
            ScanByNameFileFolderPath = string.Empty;
            CustomScanFileFolderPath = string.Empty;
            if (_IsApplyApplicationwhitelist)
            {
                GetWhiteAndblackAppList();
            }
            SelectUnSelectAllForWhiteListedApps = false;
            SelectUnSelectAllForBlackListedApps = false;
            GetProxySetting();
            OnMenunavigate();
        }

        /// <summary>
        /// Prepares the shared extensions view model, shows it in the "Extension" dialog region,
        /// and calls CleanData after ShowSearchDialog returns. If any step throws, the message is
        /// shown as a toast and CleanData is skipped.
        /// </summary>
        private void OnAddExtension()
        {
            try
            {
                _extensionsViewModel.InitializeData();
                var commonPopupDialogMessage = new CommonPopupDialogMessage() { DialogRegion = "Extension", DataContext = _extensionsViewModel };
                _commonPopupDialogFactory.ShowSearchDialog(commonPopupDialogMessage);
                _extensionsViewModel.CleanData();
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Fills a six-element buffer from the backend and reads each flag at its CustomSettings
        /// index. Convert.ToBoolean turns 0 into false and any other number into true, so 1 and 2
        /// both enable a toggle. Only true values are written, and only to backing fields, so a
        /// zero leaves the field unchanged and no setter saves anything back.
        /// </summary>
        public void GetCustomSettings()
        {
            var customSetting = new int[6];
            int varCount = 6;
            _backendCommunicator.GetCustomSettings(ref varCount, customSetting);
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(CustomSettings.ShowActMonNotification)]))
            {
                _isActMonNotification = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(CustomSettings.CleanTempRecycleFiles)]))
            {
                _isCleanTempRecycleFiles = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(CustomSettings.CleanTempInternetFiles)]))
            {
                _isCleanTempInternetFiles = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(CustomSettings.AutoLiveUpdate)]))
            {
                _isAutomaticLiveUpdate = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(CustomSettings.LiveUpdateReminder)]))
            {
                _isLiveUpdateReminder = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(CustomSettings.DontQuarantineBackup)]))
            {
                _isDontQuarantineBackup = true;
            }
        }

        /// <summary>
        /// Converts the flag to the backend's integer form, so true becomes 1 and false becomes 0,
        /// and writes it under the enum's numeric index.
        /// </summary>
        private void SaveCustomSetting(CustomSettings customSettings, bool value)
        {
            _backendCommunicator.SetCustomSettings(Convert.ToInt32(customSettings), value ? 1 : 0);
        }
        /// <summary>
        /// Runs the backend write on a worker task, with the busy flag set before it and cleared
        /// after it. IsDontQuarantineBackup is read inside the task when the task runs.
        /// </summary>
        private async void OnDonottakeQuarantineBackup()
        {
            IsDataLoadInProgress = true;
            await Task.Factory.StartNew(() =>
            {
                _backendCommunicator.SetCustomSettings(Convert.ToInt32(CustomSettings.DontQuarantineBackup), IsDontQuarantineBackup ? 1 : 0);
            });
            IsDataLoadInProgress = false;
        }
        private void SaveAdvanceSetting(AdvanceSettings advanceSettings, bool value)
        {
            _backendCommunicator.SetAdvSetting(Convert.ToInt32(advanceSettings), value ? 1 : 0);
        }

        /// <summary>
        /// Follows the same pattern as GetCustomSettings, with an eleven-element buffer and
        /// AdvanceSettings indices. This loader also covers SkipCompressFile, AutoQuarantine and
        /// ActiveMonitor, whose setters do not save.
        /// </summary>
        public void GetAdvSettings()
        {
            var customSetting = new int[11];
            int varCount = 11;
            _backendCommunicator.GetAdvSettings(ref varCount, customSetting);
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.WindowStartScan)]))
            {
                _isWindowStartScan = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.SkipCompressFile)]))
            {
                _isSkipCompressFile = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.ProtectSysRegistry)]))
            {
                _isProtectSysRegistry = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.CopyProtection)]))
            {
                _isCopyProtection = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.BlockReplicatingPattern)]))
            {
                _isBlockReplicatingPattern = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.AutoQuarantine)]))
            {
                _isAutoQuarantine = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.CleanBroswer)]))
            {
                _isCleanBroswer = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.HeuristicScanML)]))
            {
                _isHeuristicScanML = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.CookiesScan)]))
            {
                _isCookiesScan = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.EnableGamingMode)]))
            {
                _isGamingMode = true;
            }
            if (Convert.ToBoolean(customSetting[Convert.ToInt32(AdvanceSettings.ActiveMonitor)]))
            {
                _isActiveMonitor = true;
            }
        }
        /// <summary>
        /// Saves IsSkipCompressFile under the SkipCompressFile index on a worker task, with the
        /// busy flag set while it runs.
        /// </summary>
        private async void OnSkipCompressed()
        {
            IsDataLoadInProgress = true;
            await Task.Factory.StartNew(() =>
            {
                _backendCommunicator.SetAdvSetting(Convert.ToInt32(AdvanceSettings.SkipCompressFile), IsSkipCompressFile ? 1 : 0);
            });
            IsDataLoadInProgress = false;
        }

        /// <summary>
        /// Writes IsAutoQuarantine under the AutoQuarantine index on a worker task; this is the
        /// handler behind EnableAutoCleanCommand.
        /// </summary>
        private async void OnEnableAutoClean()
        {
            IsDataLoadInProgress = true;
            await Task.Factory.StartNew(() =>
            {
                _backendCommunicator.SetAdvSetting(Convert.ToInt32(AdvanceSettings.AutoQuarantine), IsAutoQuarantine ? 1 : 0);
            });
            IsDataLoadInProgress = false;
        }

        /// <summary>
        /// Writes IsActiveMonitor under the ActiveMonitor index on a worker task, with the busy
        /// flag set while it runs.
        /// </summary>
        private async void OnActiveMonitor()
        {
            IsDataLoadInProgress = true;
            await Task.Factory.StartNew(() =>
            {
                _backendCommunicator.SetAdvSetting(Convert.ToInt32(AdvanceSettings.ActiveMonitor), IsActiveMonitor ? 1 : 0);
            });
            IsDataLoadInProgress = false;
        }

        /// <summary>
        /// Appends each picked file to the path text followed by ';'. The setter lower-cases the
        /// text, so the box shows, for example, "c:\a.exe;c:\b.exe;". Paths already in the box are
        /// kept, and SelectedFileArray keeps the earlier picks along with the latest one.
        /// </summary>
        private void SelectScanByNameFileFolderForScan()
        {
            try
            {
                var picked = _commonPopupDialogFactory.OpenMultipleFileDialog();
                // Earlier picks are merged only while the box still has text. Once the box is
                // cleared, as OnAddFilesInListCommand does, the next pick replaces the array.
                if (!string.IsNullOrEmpty(ScanByNameFileFolderPath) && SelectedFileArray != null)
                {
                    SelectedFileArray = SelectedFileArray.Concat(picked).ToList();
                }
                else
                {
                    SelectedFileArray = picked;
                }
                if (picked.Count > 0)
                {
                    for (int i = 0; i < picked.Count; i++)
                    {
                        ScanByNameFileFolderPath = ScanByNameFileFolderPath + picked[i] + ";";
                    }
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Replaces the scan-by-name rows with the backend's current list and always clears the
        /// busy flag, even when the read fails.
        /// </summary>
        private void LoadList()
        {
            try
            {
                ScanByNameEntites = _backendCommunicator.GetScanByNameData();
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
            }
        }

        /// <summary>
        /// Adds each picked file that is not already listed; a row matches when its FilePath equals
        /// the pick lower-cased. Each new file goes to the backend on its own, in a one-element
        /// collection. For example, picking three files of which one is listed makes two backend
        /// calls, counts one duplicate, and shows the already-present error instead of the success
        /// toast. The list is then reloaded from the backend.
        /// </summary>
        private void OnAddFilesInListCommand()
        {
            try
            {
                int count = 0;
                IsDataLoadInProgress = true;
                // Only the text box gates the add. An empty box shows the choose-file error, and
                // the finally block clears the busy flag.
                if (ScanByNameFileFolderPath == null || ScanByNameFileFolderPath == string.Empty)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Scan_ByName_ChooseFile_Error"), NotificationIcon.Error);
                    return;
                }

                for (int i = 0; i < SelectedFileArray.Count; i++)
                {
                    var scanByNameEntites = new ObservableCollection<ScanByNameEntity>();
                    var filepathstr = SelectedFileArray[i];
                    if (ScanByNameEntites.Where(entity => entity.FilePath == filepathstr.ToLower()).ToList().Count == 0)
                    {
                        // The new entity keeps the path in its picked case, while the duplicate
                        // test above compares the lower-cased form.
                        scanByNameEntites.Add(new ScanByNameEntity() { FilePath = SelectedFileArray[i] });
                        _backendCommunicator.SetScanByNameData(scanByNameEntites);
                    }
                    else
                    {
                        count++;
                    }
                }
                // Clearing the box also makes the next selection start a fresh SelectedFileArray.
                ScanByNameFileFolderPath = string.Empty;
                if (count == 0)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Scan_ByName_Files_Added_Success_MSG"), NotificationIcon.Success);
                }
                else
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Scan_ByName_FilesAlready_Present"), NotificationIcon.Error);
                }
                ScanByNameEntites = _backendCommunicator.GetScanByNameData();
                IsDataLoadInProgress = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
            }
        }

        /// <summary>
        /// Asks the backend to apply the stored scan-by-name list on a worker task. The success
        /// toast follows only when that call returns without throwing; an exception goes to the
        /// catch block instead.
        /// </summary>
        private async void ApplyList()
        {
            try
            {
                IsDataLoadInProgress = true;
                await Task.Factory.StartNew(() =>
                {
                    _backendCommunicator.ApplyScanByNameList();
                });
                IsDataLoadInProgress = false;
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Scan_ByName_File_Apply_Success"), NotificationIcon.Success);

            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
            }
        }

        /// <summary>
        /// Removes the selected rows from the view first, then sends the backend a new collection
        /// that holds only their FilePath values. With nothing selected, it warns and stops.
        /// Resetting SelectUnSelectAll to false also deselects the rows that remain.
        /// </summary>
        private void OnRemoveCommand()
        {
            try
            {
                var selectedlist = ScanByNameEntites?.Where(t => t.IsSelected)?.ToList();
                var scanByNameList = new ObservableCollection<ScanByNameEntity>();
                if (selectedlist == null || !selectedlist.Any())
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Scan_Byname_Remove_filesErorr"), NotificationIcon.Warning);
                    return;
                }
                foreach (var item in selectedlist)
                {
                    ScanByNameEntites.Remove(item);
                    scanByNameList.Add(new ScanByNameEntity() { FilePath = item.FilePath });
                }

                _backendCommunicator.RemoveScanByNameList(scanByNameList);
                SelectUnSelectAll = false;
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Scan_ByName_Remove_Success"), NotificationIcon.Success);
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Works on a copy of the list, and does nothing if the scan-by-name list failed to load
        /// and is still null.
        /// </summary>
        private void OnMenunavigate()
        {
            if (ScanByNameEntites == null)
            {
                return;
            }
            foreach (var item in ScanByNameEntites.ToList())
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Fills a ProductInfo through a ref call and copies six version strings into the backing
        /// fields, so no change notification is raised.
        /// </summary>
        public void GetProductInfo()
        {
            ProductInfo prod = new ProductInfo();
            _backendCommunicator.GetProdInformation(ref prod);
            _coreScanEngineVersion = prod.CoreScanEngineVer;
            _virusScanEngineVersion = prod.VirusScanEngineVer;
            _threatDefinitionVersion = prod.ThreatDefinationVer;
            _updateVersion = prod.UpdateVer;
            _lastLiveUpdateVersion = prod.LastLiveUpdate;
            _firstPriorityVersion = prod.FirstPriorityVer;
        }
        /// <summary>
        /// Reads the proxy settings through the properties, so each field notifies the view and any
        /// unsaved edits are overwritten.
        /// </summary>
        public void GetProxySetting()
        {
            ProxySetting proxySetting = new ProxySetting();
            _backendCommunicator.GetProxySettingUI(ref proxySetting);
            ProxyServer = proxySetting.ProxyServer;
            ProxyPort = proxySetting.ProxyPort;
            ProxyUserName = proxySetting.ProxyUserName;
            ProxyPassword = proxySetting.ProxyPassword;
        }
        /// <summary>
        /// Builds the entity from the backing fields, passes it to SetProxySetting, and shows the
        /// success toast once that call returns.
        /// </summary>
        public void SaveProxySetting()
        {
            ProxySettingEntity proxySetting = new ProxySettingEntity();
            proxySetting.ProxyServer = _proxyServer;
            proxySetting.ProxyPort = _proxyPort;
            proxySetting.ProxyUserName = _proxyUserName;
            proxySetting.ProxyPassword = _proxyPassword;
            _backendCommunicator.SetProxySetting(proxySetting);
            _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Proxy_Setting_Save_Success"), NotificationIcon.Success);
        }

        /// <summary>
        /// Copies ten visibility flags from one backend entity; the skip-compress flag is read from
        /// IsSkipCompressedVisible.
        /// </summary>
        private void ReadUIVisibilitySettings()
        {
            ControlVisibilityEntity controlVisibility = _backendCommunicator.ReadUIVisibilitySettings();
            IsScanByNameSettingVisible = controlVisibility.IsScanByNameSettingVisible;
            IsProxySettingVisible = controlVisibility.IsProxySettingVisible;
            IsEnableOnCopyVisible = controlVisibility.IsEnableOnCopyVisible;
            IsBlockReplicationPatternVisible = controlVisibility.IsBlockReplicationPatternVisible;
            IsEnableAutoCleanVisible = controlVisibility.IsEnableAutoCleanVisible;
            IsHeuristicScanVisible = controlVisibility.IsHeuristicScanVisible;
            IsScanCookiesVisible = controlVisibility.IsScanCookiesVisible;
            IsActiveMonitorVisible = controlVisibility.IsActiveMonitorVisible;
            IsSkipCompressFileVisible = controlVisibility.IsSkipCompressedVisible;
            IsDonotTakeQuarantineVisible = controlVisibility.IsDonotTakeQuarantineVisible;
        }
        /// <summary>
        /// Fetches both application lists in one backend call on a worker task. The result is a
        /// list of objects: element 0 is read as the white list and element 1 as the black list.
        /// The continuation runs on the calling context and replaces both collections, which also
        /// drops any row selections and local edits.
        /// </summary>
        private async void GetWhiteAndblackAppList()
        {
            try
            {
                List<WhiteListedAppsEntity> w = new List<WhiteListedAppsEntity>();
                List<BlackListedAppsEntity> b = new List<BlackListedAppsEntity>();

                List<object> obj = null;
                await Task.Factory.StartNew(() => obj = _backendCommunicator.GetListedApplications()).ContinueWith(t =>
                {
                    if (obj != null && obj.Any())
                    {
                        w = obj[0] as List<WhiteListedAppsEntity>;
                    }
                    b = obj[1] as List<BlackListedAppsEntity>;
                    WhiteListedAppsList = new ObservableCollection<WhiteListedAppsEntity>(w);
                    BlackListedAppsList = new ObservableCollection<BlackListedAppsEntity>(b);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Uses the file-name picker and stores a non-blank choice in
        /// customScanFileFolderPathApplication, whose setter lower-cases it.
        /// </summary>
        private void SelectCustomFileFolderForScanApplication()
        {
            try
            {
                var filePath = _commonPopupDialogFactory.SelectFileNameDialog();
                if (!string.IsNullOrWhiteSpace(filePath))
                {
                    customScanFileFolderPathApplication = filePath;
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Adds the chosen path to one local list. The path must be non-blank, must exist as a
        /// folder or file, and must appear in neither list. ChkValue then picks the target list,
        /// and the row is inserted at index 0. Nothing is sent to the backend until
        /// SetWhiteAndBlackListAppListCommand runs.
        /// </summary>
        private void AddWhiteAndBlackAppListData()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(customScanFileFolderPathApplication))
                {
                    var whiteRecord = WhiteListedAppsList.Where(t => t.WhiteApplicationPath == customScanFileFolderPathApplication).FirstOrDefault();
                    var blackRecord = BlackListedAppsList.Where(t => t.BlackApplicationPath == customScanFileFolderPathApplication).FirstOrDefault();

                    if (!(System.IO.Directory.Exists(customScanFileFolderPathApplication) || System.IO.File.Exists(customScanFileFolderPathApplication)))
                    {
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), "Please Select valid path", NotificationIcon.Warning);
                        // Returning here skips the clear at the end, so an invalid path stays in
                        // the box. The other outcomes, including exceptions, clear it.
                        return;
                    }
                    if (whiteRecord == null && blackRecord == null)
                    {
                        if (ChkValue.Content.Equals("White"))
                        {
                            WhiteListedAppsEntity whiteList = new WhiteListedAppsEntity();
                            whiteList.WhiteApplicationPath = customScanFileFolderPathApplication;
                            WhiteListedAppsList.Insert(0, whiteList);
                        }
                        else
                        {
                            BlackListedAppsEntity blackList = new BlackListedAppsEntity();
                            blackList.BlackApplicationPath = customScanFileFolderPathApplication;
                            BlackListedAppsList.Insert(0, blackList);
                        }
                    }
                    else
                    {
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_FileAlreadyAdded), NotificationIcon.Warning);
                    }
                }
                else
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            customScanFileFolderPathApplication = string.Empty;
        }

        /// <summary>
        /// Sends snapshots of both local lists to the backend in one started task and awaits it.
        /// Only after the task completes is the apply flag set and the success toast shown. The
        /// finally block clears the busy flag and every row selection on both lists.
        /// </summary>
        private async void AddSelectedWhiteAndBlackAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                await Task.Factory.StartNew((t) =>
                    {
                        _backendCommunicator.SetListedApplications(WhiteListedAppsList.ToList(), BlackListedAppsList.ToList());
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                _IsApplyApplicationwhitelist = true;

                IsDataLoadInProgress = false;
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("ApplicationWhiteList_ApplySuccessFully"), NotificationIcon.Success);
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
                _IsApplyApplicationwhitelist = false;
            }
            finally
            {
                IsDataLoadInProgress = false;
                SelectUnSelectAllForWhiteListedApps = false;
                SelectUnSelectAllForBlackListedApps = false;
            }
        }

        /// <summary>
        /// Removes the selected rows from the local white list only; the change reaches the backend
        /// on the next apply. With no selection, it shows a warning instead.
        /// </summary>
        private void ClearWhiteAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedlist = WhiteListedAppsList?.Where(t => t.IsSelected)?.ToList();
                if (selectedlist == null || !selectedlist.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (var item in selectedlist)
                {
                    WhiteListedAppsList.Remove(item);
                }
                IsDataLoadInProgress = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                SelectUnSelectAllForWhiteListedApps = false;
            }
        }

        /// <summary>
        /// Mirror of ClearWhiteAppsList for the black list: it edits only the local collection and
        /// warns when nothing is selected.
        /// </summary>
        private void ClearBlackAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedlist = BlackListedAppsList?.Where(t => t.IsSelected)?.ToList();
                if (selectedlist == null || !selectedlist.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (var item in selectedlist)
                {
                    BlackListedAppsList.Remove(item);
                }
                IsDataLoadInProgress = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                SelectUnSelectAllForBlackListedApps = false;
            }
        }

        /// <summary>
        /// Moves each selected white row to the end of the black list as a new entity with the same
        /// path, then removes the original. Like the clear handlers, this edits only the local
        /// lists.
        /// </summary>
        private void MoveWhiteAppsListToBlackAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedlist = WhiteListedAppsList?.Where(t => t.IsSelected)?.ToList();
                if (selectedlist == null || !selectedlist.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (var item in selectedlist)
                {
                    BlackListedAppsEntity blackList = new BlackListedAppsEntity();
                    blackList.BlackApplicationPath = item.WhiteApplicationPath;
                    BlackListedAppsList.Add(blackList);
                    WhiteListedAppsList.Remove(item);
                }
                IsDataLoadInProgress = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                SelectUnSelectAllForWhiteListedApps = false;
            }
        }

        /// <summary>
        /// Mirror of MoveWhiteAppsListToBlackAppsList in the other direction; the new white entries
        /// are appended at the end.
        /// </summary>
        private void MoveBlackAppsListToWhiteAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedlist = BlackListedAppsList?.Where(t => t.IsSelected)?.ToList();
                if (selectedlist == null || !selectedlist.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (var item in selectedlist)
                {
                    WhiteListedAppsEntity whileList = new WhiteListedAppsEntity();
                    whileList.WhiteApplicationPath = item.BlackApplicationPath;
                    WhiteListedAppsList.Add(whileList);
                    BlackListedAppsList.Remove(item);
                }
                IsDataLoadInProgress = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                SelectUnSelectAllForBlackListedApps = false;
            }
        }

        /// <summary>
        /// Runs after the whitelist switch changes and reads its new value. Turning the switch on
        /// asks for confirmation: a true answer sends 1 to SetWhiteList, and any other answer
        /// reloads the status from the backend, which returns the switch to its stored state.
        /// Turning it off sends 0 without asking.
        /// </summary>
        private async void SetWhiteListStatus()
        {
            if (IsWhiteListStatus)
            {
                string emptyHeader = _resourceManager.GetResourceValue("Tools_Applications_Confimation_msgHeader");
                string emptyMsg = _resourceManager.GetResourceValue("Tools_Applications_Confimation_Message");

                // Passes the No label before the Yes label; a true return is treated as consent.
                bool userChoice = _commonPopupDialogFactory.ShowConfirmationPopup(emptyHeader, emptyMsg, _resourceManager.GetResourceValue("Confirmation_Popup_No_Button"), _resourceManager.GetResourceValue("Confirmation_Popup_Yes_Button"), 440, 200);
                if (userChoice)
                {
                    await Task.Factory.StartNew((t) =>
                    {
                        _backendCommunicator.SetWhiteList(1);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    IsWhiteListStatus = _backendCommunicator.GetApplicationWhiteListStatusFromUi();
                }
            }
            else
            {
                await Task.Factory.StartNew((t) =>
                {
                    _backendCommunicator.SetWhiteList(0);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// Reads the stored whitelist status into the switch; Initialize calls this during
        /// construction.
        /// </summary>
        private void GetWhiteListStatus()
        {
            IsWhiteListStatus = _backendCommunicator.GetApplicationWhiteListStatusFromUi();
        }
        /// <summary>
        /// Publishes the current busy flag as a BoolStatusEvent named "DataLoaderISOn", which
        /// shares the loading state outside this view model through the event aggregator.
        /// </summary>
        private void RaiseScanningOnUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent()
            {
                EventName = "DataLoaderISOn",
                EventValue = IsDataLoadInProgress
            });
        }

        #endregion
    }
}
