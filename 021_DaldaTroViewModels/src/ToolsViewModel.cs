using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.ComModels;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// Tools view model
    /// </summary>
    public class ToolsViewModel : ValidatableBindableBaseVM<ToolsViewModel>, IToolsViewModel, INavigationAware
    {
        #region 2.0 Region Variables

        /// <summary>
        /// Back end communicator interface object.
        /// </summary>
        private IBackendCommunicator _backendCommunicator;

        /// <summary>
        /// Event aggregator interface object
        /// </summary>
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// View factory interface object
        /// </summary>
        private ICommonPopupDialogFactory _commonPopupDialogFactory;

        /// <summary>
        /// Resource manager interface object.
        /// </summary>
        private IDaldaTroResourceManager _resourceManager;

        /// <summary>
        /// USB popup view object
        /// </summary>
        private IUSBManagerPopupViewModel _usbManagerPopupViewModel;

        #endregion

        #region 3.0 Public Properties       

        /// <summary>
        /// Gets or sets the blacklisted apps list
        /// </summary>
        public ObservableCollection<BlackListedAppsEntity> BlackListedAppsList
        {
            get { return __blackListedAppsList; }
            set { SetProperty(ref __blackListedAppsList, value); }
        }

        /// <summary>
        /// Gets or sets the crypt monitoring extension list
        /// </summary>
        public ObservableCollection<CrptExtListEntity> CryptExtList
        {
            get { return __cryptExtList; }
            set { SetProperty(ref __cryptExtList, value); }
        }

        /// <summary>
        /// Gets or sets the white listed apps list
        /// </summary>
        public ObservableCollection<WhiteListedAppsEntity> WhiteListedAppsList
        {
            get { return __whiteListedAppsList; }
            set { SetProperty(ref __whiteListedAppsList, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is Crypt Mon Status is ON/OFF
        /// </summary>
        public bool IsCryptMonStatus
        {
            get { return _isCryptMonStatus; }
            set { SetProperty(ref _isCryptMonStatus, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is White List Status is ON/OFF
        /// </summary>
        public bool IsWhiteListStatus
        {
            get { return _isWhiteListStatus; }
            set { SetProperty(ref _isWhiteListStatus, value); }
        }

        /// <summary>
        /// Gets or sets the selected combobox item value
        /// </summary>
        public ComboBoxItem ChkValue
        {
            get { return _chkValue; }
            set { SetProperty(ref _chkValue, value); }
        }

        /// <summary>
        /// Gets or sets the folder path needs to be scanned.
        /// </summary>
        public string CustomScanFileFolderPath
        {
            get { return _customScanFileFolderPath; }
            set { SetProperty(ref _customScanFileFolderPath, value.ToLower()); }
        }

        /// <summary>
        /// Gets or sets the crypt monitoring extension name
        /// </summary>
        public string ExtensionName
        {
            get { return _extensionName; }
            set { SetProperty(ref _extensionName, value); }
        }

        /// <summary>
        /// Gets or sets the selection or unselection of all white list apps
        /// </summary>
        public bool SelectUnSelectAllForWhiteListedApps
        {
            get { return _selectUnSelectAllForWhiteListedApps; }
            set
            {
                SetProperty(ref _selectUnSelectAllForWhiteListedApps, value);
                // Setting this flag pushes the same value to every item, so setting it to false
                // also unselects every item.
                PerformSelectUnSelectAllForWhiteListedApp();
            }
        }

        /// <summary>
        /// Gets or sets the selection or unselection of all black list apps
        /// </summary>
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
        /// Gets or sets the selection or unselection of all crypt extensions
        /// </summary>
        public bool SelectUnSelectAllForCryptExtList
        {
            get { return _selectUnSelectAllForCryptExtList; }
            set
            {
                SetProperty(ref _selectUnSelectAllForCryptExtList, value);
                PerformSelectUnSelectAllForCryptExtList();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is data load in progress].
        /// </summary>
        public bool IsDataLoadInProgress
        {
            get { return _isDataLoadInProgress; }
            set
            {
                SetProperty(ref _isDataLoadInProgress, value);
                // Every change publishes a DataLoaderISOn event, so other views see the loader
                // state even when the value is set repeatedly to false.
                RaiseScanningOnUpdateEvent();
            }
        }

        /// <summary>
        /// Gets the USBManager attached List.
        /// </summary>
        public ObservableCollection<USBManagerEntity> USBManagerEntities
        {
            get { return _uSBManagerEntities; }
            set { SetProperty(ref _uSBManagerEntities, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is add usb in white list].
        /// </summary>
        public bool IsAddWhitelistOn
        {
            get { return _isAddWhitelistOn; }
            set { SetProperty(ref _isAddWhitelistOn, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [scan removable].
        /// </summary>
        public bool ScanRemovable
        {
            get { return _scanRemovable; }
            set { SetProperty(ref _scanRemovable, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Auto Scan].
        /// </summary>
        public bool AutoScan
        {
            get { return _autoScan; }
            set { SetProperty(ref _autoScan, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Manual Scan].
        /// </summary>
        public bool ManualScan
        {
            get { return _manualScan; }
            set { SetProperty(ref _manualScan, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Total Block].
        /// </summary>
        public bool TotalBlock
        {
            get { return _totalBlock; }
            set { SetProperty(ref _totalBlock, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Autorunblock INF block].
        /// </summary>
        public bool AutoRunINFBlock
        {
            get { return _autoRunINFBlock; }
            set { SetProperty(ref _autoRunINFBlock, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [Read Access block].
        /// </summary>
        public bool ReadBlock
        {
            get { return _readBlock; }
            set { SetProperty(ref _readBlock, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [block write].
        /// </summary>
        public bool WriteBlock
        {
            get { return _writeBlock; }
            set { SetProperty(ref _writeBlock, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [block execution].
        /// </summary>
        public bool ExecuteBlock
        {
            get { return _executeBlock; }
            set { SetProperty(ref _executeBlock, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [activity log].
        /// </summary>
        public bool ActivityLog
        {
            get { return _activityLog; }
            set { SetProperty(ref _activityLog, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [block phone devices].
        /// </summary>
        public bool BlockPhoneDevices
        {
            get { return _blockPhoneDevices; }
            set { SetProperty(ref _blockPhoneDevices, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [usb whitelist].
        /// </summary>
        public bool USBWhiteList
        {
            get { return _usbWhiteList; }
            set { SetProperty(ref _usbWhiteList, value); }
        }

        /// <summary>
        /// Gets or sets the USBManagerSetting entity
        /// </summary>
        public USBManagerSettingEntity USBManagerSettingEntity
        {
            get { return _uSBManagerSettingEntity; }
            set { SetProperty(ref _uSBManagerSettingEntity, value); }
        }

        /// <summary>
        /// Gets or sets the USBManager entity.
        /// </summary>
        public ObservableCollection<USBManagerEntity> USBManagerEntity
        {
            get { return _uSBManagerEntity; }
            set { SetProperty(ref _uSBManagerEntity, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is enable].
        /// </summary>
        public bool ISEnable
        {
            get { return _iSEnable; }
            set { SetProperty(ref _iSEnable, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is usb whitelist enable].
        /// </summary>
        public bool IsUSBWhitelistEnable
        {
            get { return _isUSBWhitelistEnable; }
            set { SetProperty(ref _isUSBWhitelistEnable, value); }
        }

        /// <summary>
        /// Gets or sets the white list status command
        /// </summary>
        public DelegateCommand SetApplicationWhiteListStatus { get; private set; }

        /// <summary>
        /// Gets or sets the white list status command
        /// </summary>
        public DelegateCommand GetApplicationWhiteListStatus { get; private set; }

        /// <summary>
        /// Gets or sets the crypt monitoring UI status command
        /// </summary>
        public DelegateCommand SetCryptMonitoringUIStatus { get; private set; }

        /// <summary>
        /// Gets or sets the Get crypt monitoring UI status command
        /// </summary>
        public DelegateCommand GetCryptMonitoringUIStatus { get; private set; }

        /// <summary>
        /// Gets or sets the select custom folder command.
        /// </summary>
        public DelegateCommand SelectCustomFileFolderForScanCommand { get; private set; }

        /// <summary>
        /// Gets or sets the add Blacklist and White List app items command
        /// </summary>
        public DelegateCommand AddWhiteAndBlackListAppListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the Add Crpt extention Items 
        /// </summary>
        public DelegateCommand AddCrptExtListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the Set white app list command  
        /// </summary>
        public DelegateCommand SetWhiteAndBlackListAppListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when clear white apps list is called.
        /// </summary>
        public DelegateCommand ClearWhiteAppsListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when clear black apps list is called.
        /// </summary>
        public DelegateCommand ClearBlackAppsListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when clear crypt extension list is called.
        /// </summary>
        public DelegateCommand ClearCryptExtListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when Move white apps list to black apps list is called.
        /// </summary>
        public DelegateCommand MoveWhiteToBlackAppsListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when Move black apps list to white apps list is called.
        /// </summary>
        public DelegateCommand MoveBlackToWhiteAppsCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when set crypt monitoring data is called.
        /// </summary>
        public DelegateCommand SetCryptMonitoringDataCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that opens the USB list dialog.
        /// </summary>     
        public DelegateCommand OpenUSBListCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when delete white list usb called.
        /// </summary>
        public DelegateCommand DeleteWhitelistUSBCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when OnSetUSBSetting is called.
        /// </summary>
        public DelegateCommand SetUSBManagerSettingCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when OnSet Enable is called.
        /// </summary>
        public DelegateCommand SetEnablePorpertyCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when OnSetUSBWhitelistEnable is called.
        /// </summary>
        public DelegateCommand SetUSBWhitelistEnableCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when OnBlockAllPhoneDevice called.
        /// </summary>
        public DelegateCommand BlockAllPhoneDeviceCommand { get; private set; }

        /// <summary>
        /// Gets or sets the command that will be execute when OnOpenViewLog called
        /// </summary>
        public DelegateCommand OpenViewLogCommand { get; private set; }

        /// <summary>
        /// Show/Hide the Crypt monitor tools UI Visibility
        /// </summary>
        public bool IsCryptmonitorToolsVisible
        {
            get { return _isCryptmonitorToolsVisible; }
            set { SetProperty(ref _isCryptmonitorToolsVisible, value); }
        }

        #endregion

        #region 4.0 Private Variables
        /// <summary>
        /// To blacklisted app list
        /// </summary>
        ObservableCollection<BlackListedAppsEntity> __blackListedAppsList;

        /// <summary>
        /// To hold the crypt monitoring extension list
        /// </summary>
        ObservableCollection<CrptExtListEntity> __cryptExtList;

        /// <summary>
        /// To white listed app list
        /// </summary>
        ObservableCollection<WhiteListedAppsEntity> __whiteListedAppsList;

        /// <summary>
        /// To hold the crypt monitoring status
        /// </summary>
        private bool _isCryptMonStatus;

        /// <summary>
        /// To hold the white list toggle button status ON/OFF
        /// </summary>
        private bool _isWhiteListStatus;

        /// <summary>
        /// To hold the selected combobox item value
        /// </summary>
        private ComboBoxItem _chkValue;

        /// <summary>
        /// To Hold the custom folder path.
        /// </summary>
        private string _customScanFileFolderPath;

        /// <summary>
        /// To hold the crypt monitoring extension name
        /// </summary>
        private string _extensionName;

        /// <summary>
        /// To hold the select all state of the white list
        /// </summary>
        private bool _selectUnSelectAllForWhiteListedApps;

        /// <summary>
        /// To hold the select all state of the black list
        /// </summary>
        private bool _selectUnSelectAllForBlackListedApps;

        /// <summary>
        /// To hold the select all state of the crypt extension list
        /// </summary>
        private bool _selectUnSelectAllForCryptExtList;

        /// <summary>
        /// To hold the data loader status
        /// </summary>
        private bool _isDataLoadInProgress;

        /// <summary>
        /// USB manager attached entity.
        /// </summary>
        private ObservableCollection<USBManagerEntity> _uSBManagerEntities;

        /// <summary>
        /// Add USB In Whitelist
        /// </summary>
        private bool _isAddWhitelistOn;

        /// <summary>
        /// Phone device
        /// </summary>
        private bool _IsCheckAllMobiledeviceStatus;

        /// <summary>
        /// Ask for restart
        /// </summary>
        private bool _Askforrestart;

        /// <summary>
        /// Scan removable
        /// </summary>
        private bool _scanRemovable;

        /// <summary>
        /// Auto scan
        /// </summary>
        private bool _autoScan;

        /// <summary>
        /// Manual scan
        /// </summary>
        private bool _manualScan;

        /// <summary>
        /// Total block
        /// </summary>
        private bool _totalBlock;

        /// <summary>
        /// Autorun INF block
        /// </summary>
        private bool _autoRunINFBlock;

        /// <summary>
        /// Read block
        /// </summary>
        private bool _readBlock;

        /// <summary>
        /// Write block
        /// </summary>
        private bool _writeBlock;

        /// <summary>
        /// Execute block
        /// </summary>
        private bool _executeBlock;

        /// <summary>
        /// Activity log
        /// </summary>
        private bool _activityLog;

        /// <summary>
        /// Block phone device
        /// </summary>
        private bool _blockPhoneDevices;

        /// <summary>
        /// USB whitelist
        /// </summary>
        private bool _usbWhiteList;         

        /// <summary>
        /// USBManager setting entity
        /// </summary>
        private USBManagerSettingEntity _uSBManagerSettingEntity;

        /// <summary>
        /// USBManager entity
        /// </summary>
        private ObservableCollection<USBManagerEntity> _uSBManagerEntity;

        /// <summary>
        /// Set enable.
        /// </summary>
        private bool _iSEnable;

        /// <summary>
        /// Is USB whitelist Enable
        /// </summary>
        private bool _isUSBWhitelistEnable;

        #endregion

        /// <summary>
        /// To hold the white list validation.
        /// </summary> 
        private const string ToolsViewModel_Message_PleaseSelectFile = "ToolsViewModel_Message_PleaseSelectFile";

        /// <summary>
        /// To hold the files already validated.
        /// </summary> 
        private const string ToolsViewModel_Message_FileAlreadyAdded = "ToolsViewModel_Message_FileAlreadyAdded";   

        /// <summary>
        /// To hold the visibility of the crpt tool menu
        /// </summary>
        private bool _isCryptmonitorToolsVisible;

        #region 5.0 Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolsViewModel" /> class.
        /// </summary>
        /// <param name="backendCommunicator">The backend communicator reference.</param>
        /// <param name="eventAggregator">The event aggregator reference.</param>
        /// <param name="commonPopupDialogFactory">The popup dialog factory reference.</param>
        /// <param name="resourceManager">The resource manager reference.</param>
        /// <param name="uSBManagerPopupView">The USB manager popup view</param>
        public ToolsViewModel(IBackendCommunicator backendCommunicator,
            IEventAggregator eventAggregator,
            ICommonPopupDialogFactory commonPopupDialogFactory,
            IDaldaTroResourceManager resourceManager,
            IUSBManagerPopupViewModel uSBManagerPopupView)
        {
            // Store the injected dependency objects for later use.
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = resourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _usbManagerPopupViewModel = uSBManagerPopupView;

            // Initialize the dependency object with the current data.
            Initialize();
        }

        #endregion

        /// <summary>
        /// <see cref="Validate(string)"/>
        /// Override interface implementation with do nothing.
        /// </summary>
        public override void Validate(string propertyName = "")
        {
        }

        #region 8.0 Private methods    

        /// <summary>
        /// Creates the commands, loads the current settings and subscribes to events.
        /// </summary>
        private void Initialize()
        {
            SetApplicationWhiteListStatus = new DelegateCommand(SetWhiteListStatus);
            GetApplicationWhiteListStatus = new DelegateCommand(GetWhiteListStatus);
            SetCryptMonitoringUIStatus = new DelegateCommand(SetCryptMonitoringStatus);
            GetCryptMonitoringUIStatus = new DelegateCommand(GetCryptMonitoringStatus);
            SelectCustomFileFolderForScanCommand = new DelegateCommand(SelectCustomFileFolderForScan);
            AddWhiteAndBlackListAppListCommand = new DelegateCommand(AddWhiteAndBlackAppListData);
            SetWhiteAndBlackListAppListCommand = new DelegateCommand(AddSelectedWhiteAndBlackAppsList);
            ClearWhiteAppsListCommand = new DelegateCommand(ClearWhiteAppsList);
            ClearBlackAppsListCommand = new DelegateCommand(ClearBlackAppsList);
            MoveWhiteToBlackAppsListCommand = new DelegateCommand(MoveWhiteAppsListToBlackAppsList);
            MoveBlackToWhiteAppsCommand = new DelegateCommand(MoveBlackAppsListToWhiteAppsList);
            AddCrptExtListCommand = new DelegateCommand(AddCryptExtData);
            SetCryptMonitoringDataCommand = new DelegateCommand(AddCryptMonitoringdata);
            ClearCryptExtListCommand = new DelegateCommand(ClearCryptExtDataList);
            OpenUSBListCommand = new DelegateCommand(OnAddUSBList);
            DeleteWhitelistUSBCommand = new DelegateCommand(OnDeleteUSBList);
            SetUSBManagerSettingCommand = new DelegateCommand(SetUSBSetting);
            SetEnablePorpertyCommand = new DelegateCommand(SetEnableProperty);
            SetUSBWhitelistEnableCommand = new DelegateCommand(OnSetUSBWhitelistEnableCommand);
            BlockAllPhoneDeviceCommand = new DelegateCommand(OnBlockCheckAllPhoneDevice);
            OpenViewLogCommand = new DelegateCommand(OnOpenViewLogCommand);

            // The statuses, the USB whitelist, the USB settings and the visibility are loaded once
            // here, before any event subscription.
            GetWhiteListStatus();
            GetCryptMonitoringStatus();    
            OnAddUSBInWhitelistChanged();
            OnLoadGetsetting();
            ReadUIVisibilitySettings();

            // The subscription is made after the initial load, so only drives reported from now on
            // trigger a reload.
            _eventAggregator.GetEvent<USBManagerDriveWhitelistRecievedMessage>().Subscribe(OnUSBWhiteListDataRecieved);
        }

        /// <summary>
        /// On USB white list data recieved
        /// </summary>
        /// <param name="uSBManagerEntity">Entity object.</param>
        private void OnUSBWhiteListDataRecieved(USBManagerEntity uSBManagerEntity)
        {
            // The whitelist event can be raised on a background thread. The collection is bound to
            // the view, so the change is marshalled to the dispatcher; without an application
            // dispatcher it runs directly.
            if (Application.Current?.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(() => { SetUSBWhiteList(uSBManagerEntity); });
            }
            else
            {
                SetUSBWhiteList(uSBManagerEntity);
            }
        }

        /// <summary>
        /// To set UBS white list
        /// </summary>
        /// <param name="uSBManager">Entity object</param>
        private void SetUSBWhiteList(USBManagerEntity uSBManager)
        {
            // A new entity is added with only the name and serial copied, and then the whole list
            // is reloaded from the backend below.
            USBManagerEntities.Add(new USBManagerEntity { USBName = uSBManager.USBName, USBSerial = uSBManager.USBSerial });
            OnAddUSBInWhitelistChanged();
        }

        /// <summary>
        /// <see cref="INavigationAware.OnNavigatedTo(NavigationContext)"/>
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // These loads are async void and finish later; the collections are replaced when the
            // backend data arrives.
            GetWhiteAndblackAppList();
            GetCryptExtensionDataList();
            // Setting the select-all flags to false also clears IsSelected on every item of the
            // current lists through the property setters.
            SelectUnSelectAllForWhiteListedApps = false;
            SelectUnSelectAllForBlackListedApps = false;
            SelectUnSelectAllForCryptExtList = false;
            // The statuses are cleared and then reread, so the toggles show the backend state
            // whenever the view is shown.
            IsWhiteListStatus = false;
            IsCryptMonStatus = false;

            GetWhiteListStatus();
            GetCryptMonitoringStatus();
        }

        /// <summary>
        /// <see cref="INavigationAware.IsNavigationTarget(NavigationContext)"/>
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// <see cref="INavigationAware.OnNavigatedFrom(NavigationContext)"/>
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // This path setter lowercases its value, so it needs a non-null string; an empty
            // string is used to clear it.
            CustomScanFileFolderPath = string.Empty;           
            SelectUnSelectAllForWhiteListedApps = false;
            SelectUnSelectAllForBlackListedApps = false;
            SelectUnSelectAllForCryptExtList = false;
            IsWhiteListStatus = false;
            IsCryptMonStatus = false;

        }

        /// <summary>
        /// Perform select/ Unselect all for White List Apps
        /// </summary>
        private void PerformSelectUnSelectAllForWhiteListedApp()
        {
            if (WhiteListedAppsList != null && WhiteListedAppsList.Any())
            {
                foreach (WhiteListedAppsEntity item in WhiteListedAppsList)
                {
                    item.IsSelected = SelectUnSelectAllForWhiteListedApps;
                }
            }
        }

        /// <summary>
        /// Perform select/ Unselect all for Black List Apps
        /// </summary>
        private void PerformSelectUnSelectAllForBlackListedApp()
        {
            if (BlackListedAppsList != null && BlackListedAppsList.Any())
            {
                foreach (BlackListedAppsEntity item in BlackListedAppsList)
                {
                    item.IsSelected = SelectUnSelectAllForBlackListedApps;
                }
            }
        }

        /// <summary>
        /// Perform select/ Unselect all for Crypt List Apps
        /// </summary>
        private void PerformSelectUnSelectAllForCryptExtList()
        {
            if (CryptExtList != null && CryptExtList.Any())
            {
                foreach (CrptExtListEntity item in CryptExtList)
                {
                    item.IsSelected = SelectUnSelectAllForCryptExtList;
                }
            }
        }

        /// <summary>
        /// To set the white list status
        /// </summary>
        private async void SetWhiteListStatus()
        {
            if (IsWhiteListStatus)
            {
                string messageHeader = _resourceManager.GetResourceValue("Tools_Applications_Confimation_msgHeader");
                string message = _resourceManager.GetResourceValue("Tools_Applications_Confimation_Message");
                bool isSelected = _commonPopupDialogFactory.ShowConfirmationPopup(messageHeader, message, _resourceManager.GetResourceValue("Confirmation_Popup_No_Button"), _resourceManager.GetResourceValue("Confirmation_Popup_Yes_Button"), 440, 200);
                if (isSelected)
                {
                    // The scheduler from the current synchronization context runs the backend call
                    // on the UI thread; the await only sequences it after the dialog.
                    await Task.Factory.StartNew((t) =>
                    {
                        _backendCommunicator.SetWhiteList(1);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    // Declining reloads the real status from the backend, so the toggle goes back
                    // to its stored state.
                    IsWhiteListStatus = _backendCommunicator.GetApplicationWhiteListStatusFromUi();
                }
            }
            else
            {
                // Turning the feature off needs no confirmation.
                await Task.Factory.StartNew((t) =>
                {
                    _backendCommunicator.SetWhiteList(0);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// To get the white list status
        /// </summary>        
        private void GetWhiteListStatus()
        {
            IsWhiteListStatus = _backendCommunicator.GetApplicationWhiteListStatusFromUi();
        }

        /// <summary>
        /// To set the Crypt monitoring status
        /// </summary>
        private async void SetCryptMonitoringStatus()
        {
            if (IsCryptMonStatus)
            {
                string messageHeader = _resourceManager.GetResourceValue("Tools_Crypmonitor_Confimation_msgHeader");
                string message = _resourceManager.GetResourceValue("Tools_Applications_Confimation_Message");
                bool isSelected = _commonPopupDialogFactory.ShowConfirmationPopup(messageHeader, message, _resourceManager.GetResourceValue("Confirmation_Popup_No_Button"), _resourceManager.GetResourceValue("Confirmation_Popup_Yes_Button"), 440, 200);
                if (isSelected)
                {
                    await Task.Factory.StartNew((t) =>
                    {
                        _backendCommunicator.SetCryptMonitoring(1);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    // Declining reloads the real status from the backend, so the toggle goes back
                    // to its stored state.
                    IsCryptMonStatus = _backendCommunicator.GetCryptMonStatusFromUi();
                }
            }
            else
            {
                await Task.Factory.StartNew((t) =>
                {
                    _backendCommunicator.SetCryptMonitoring(0);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// To get the Crypt monitoring status
        /// </summary>       
        private void GetCryptMonitoringStatus()
        {
            IsCryptMonStatus = _backendCommunicator.GetCryptMonStatusFromUi();
        }

        /// <summary>
        /// Get the white and black app list data
        /// </summary>
        private async void GetWhiteAndblackAppList()
        {
            try
            {
                List<WhiteListedAppsEntity> list = new List<WhiteListedAppsEntity>();
                List<BlackListedAppsEntity> blackList = new List<BlackListedAppsEntity>();
                List<object> obj = null;
                await Task.Factory.StartNew(() =>
                {
                    return obj = _backendCommunicator.GetListedApplications();
                }).ContinueWith(t =>
                {
                    if (obj != null && obj.Any())
                    {
                        list = obj[0] as List<WhiteListedAppsEntity>;
                    }
                    blackList = obj[1] as List<BlackListedAppsEntity>;
                    WhiteListedAppsList = new ObservableCollection<WhiteListedAppsEntity>(list);
                    BlackListedAppsList = new ObservableCollection<BlackListedAppsEntity>(blackList);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Select custom file folder for scan.
        /// </summary>
        private void SelectCustomFileFolderForScan()
        {
            try
            {
                string customFileFolderPath = _commonPopupDialogFactory.SelectFileNameDialog();
                if (!string.IsNullOrWhiteSpace(customFileFolderPath))
                {
                    CustomScanFileFolderPath = customFileFolderPath;
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// To Add the white list app list data
        /// </summary>
        private void AddWhiteAndBlackAppListData()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(CustomScanFileFolderPath))
                {
                    // The path can be a folder or a single file; anything that exists as neither
                    // is rejected.
                    if (!Directory.Exists(CustomScanFileFolderPath) && !File.Exists(CustomScanFileFolderPath))
                    {
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), "Please Select valid path", NotificationIcon.Warning);
                        return;
                    }
                    // Duplicates are found by exact string match on the path. The path setter
                    // lowercases it, so two spellings that differ only in case match only if the
                    // stored entry is lowercase too.
                    var whiteListApp = WhiteListedAppsList.Where(t => t.WhiteApplicationPath == CustomScanFileFolderPath).FirstOrDefault();
                    var blackListApp = BlackListedAppsList.Where(t => t.BlackApplicationPath == CustomScanFileFolderPath).FirstOrDefault();
                    // A path may be in only one of the two lists; being in either one blocks
                    // adding it again.
                    if (whiteListApp == null && blackListApp == null)
                    {
                        // Only the combo item content "White" selects the white list; any other
                        // content adds to the black list. A null ChkValue throws here, and the
                        // catch below shows the error.
                        if (ChkValue.Content.Equals("White"))
                        {
                            var WhiteListApp = new WhiteListedAppsEntity();
                            WhiteListApp.WhiteApplicationPath = CustomScanFileFolderPath;
                            // New entries are inserted at the top so the latest addition is shown
                            // first.
                            WhiteListedAppsList.Insert(0, WhiteListApp);
                        }
                        else
                        {
                            var blackListApp2 = new BlackListedAppsEntity();
                            blackListApp2.BlackApplicationPath = CustomScanFileFolderPath;
                            BlackListedAppsList.Insert(0, blackListApp2);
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
            // The path is cleared after adding, after a duplicate, and after an error. The invalid
            // path return above skips this, so the user can correct the path.
            CustomScanFileFolderPath = string.Empty;
        }

        /// <summary>
        /// To Set the Selected WhiteList App list
        /// </summary>
        private async void AddSelectedWhiteAndBlackAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                await Task.Factory.StartNew((t) =>
                {
                    // Both lists are sent as copies in one call, so the backend always gets the
                    // white and black lists together.
                    _backendCommunicator.SetListedApplications(WhiteListedAppsList.ToList(), BlackListedAppsList.ToList());
                }, TaskScheduler.FromCurrentSynchronizationContext());
                IsDataLoadInProgress = false;

            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                // After saving, all select-all flags are reset, which also unselects every item in
                // the lists.
                SelectUnSelectAllForWhiteListedApps = false;
                SelectUnSelectAllForBlackListedApps = false;
                SelectUnSelectAllForCryptExtList = false;
            }
        }

        /// <summary>
        /// To ClearWhiteAppsList method to clear white apps list.
        /// </summary>
        private void ClearWhiteAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                // The selection is copied to a list first, so items can be removed from the
                // collection while looping over the copy.
                var selectedItems = WhiteListedAppsList?.Where(t => t.IsSelected).ToList();
                if (selectedItems == null || !selectedItems.Any())
                {
                    // The loader flag is cleared before the warning is shown, so the loader is not
                    // left on during the toast.
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (WhiteListedAppsEntity item in selectedItems)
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
        /// ClearBlackAppsList method to clear black apps list.
        /// </summary>
        private void ClearBlackAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedItems = BlackListedAppsList?.Where(t => t.IsSelected).ToList();
                if (selectedItems == null || !selectedItems.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (BlackListedAppsEntity item in selectedItems)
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
        /// MoveWhiteAppsListToBlackAppsList Move the data from white apps list to black apps list
        /// </summary>
        private void MoveWhiteAppsListToBlackAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedItems = WhiteListedAppsList?.Where(t => t.IsSelected).ToList();
                if (selectedItems == null || !selectedItems.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (WhiteListedAppsEntity item in selectedItems)
                {
                    var objBlackListedApps = new BlackListedAppsEntity();
                    objBlackListedApps.BlackApplicationPath = item.WhiteApplicationPath;
                    // Moved entries are new objects appended at the end, so their selection is not
                    // carried over, and the target list is not checked for the same path.
                    BlackListedAppsList.Add(objBlackListedApps);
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
        /// MoveBlackAppsListToWhiteAppsList Move the data from  black apps list to white apps list
        /// </summary>
        private void MoveBlackAppsListToWhiteAppsList()
        {
            try
            {
                IsDataLoadInProgress = true;
                var selectedItems = BlackListedAppsList?.Where(t => t.IsSelected).ToList();
                if (selectedItems == null || !selectedItems.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (BlackListedAppsEntity item in selectedItems)
                {
                    var objWhiteListApps = new WhiteListedAppsEntity();
                    // Moved entries are new objects appended at the end, so their selection is not
                    // carried over, and the target list is not checked for the same path.
                    objWhiteListApps.WhiteApplicationPath = item.BlackApplicationPath;
                    WhiteListedAppsList.Add(objWhiteListApps);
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
        /// To add the entered extension to the crypt extension list
        /// </summary>
        private void AddCryptExtData()
        {
            try
            {
                // The extension is added exactly as typed, with no duplicate or format check; the
                // input is cleared after both success and a warning.
                if (!string.IsNullOrWhiteSpace(ExtensionName))
                {
                    CrptExtListEntity crptExtList = new CrptExtListEntity();
                    crptExtList.CryptMonExtension = ExtensionName;
                    CryptExtList.Add(crptExtList);
                }
                else
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                }
                ExtensionName = string.Empty;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// To Set the Cryptmonitoring data
        /// </summary>
        private async void AddCryptMonitoringdata()
        {
            try
            {
                IsDataLoadInProgress = true;
                await Task.Factory.StartNew((t) =>
                {
                    // The extension list is sent together with both application lists in one call.
                    _backendCommunicator.SetCryptData(CryptExtList.ToList(), WhiteListedAppsList.ToList(),
                    BlackListedAppsList.ToList());
                }, TaskScheduler.FromCurrentSynchronizationContext());
                IsDataLoadInProgress = false;
                // The success toast is only reached when the backend call returns without
                // throwing.
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"),
                    _resourceManager.GetResourceValue("ApplicationWhiteList_ApplySuccessFully"), NotificationIcon.Success);

            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"),
                    ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
            }
        }

        /// <summary>
        /// Get the Cryptmon extensions data
        /// </summary>
        private async void GetCryptExtensionDataList()
        {
            List<CrptExtListEntity> extList = new List<CrptExtListEntity>();

            // The backend call runs on the UI context, and the collection is replaced only after
            // it returns.
            await Task.Factory.StartNew((t) =>
            {
                return extList = _backendCommunicator.GetCryptData();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            CryptExtList = new ObservableCollection<CrptExtListEntity>(extList);
        }

        /// <summary>
        /// ClearCryptExtDataList method to clear cyrptrextlist.
        /// </summary>
        private void ClearCryptExtDataList()
        {
            try
            {
                IsDataLoadInProgress = true;
                // The selection is copied to a list first, so items can be removed from the
                // collection while looping over the copy.
                var selectedItems = CryptExtList?.Where(t => t.IsSelected).ToList();
                if (selectedItems == null || !selectedItems.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ToolsViewModel_Message_PleaseSelectFile), NotificationIcon.Warning);
                    return;
                }
                foreach (CrptExtListEntity item in selectedItems)
                {
                    CryptExtList.Remove(item);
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
            }
        }

        /// <summary>
        /// To open the usb list in dialog
        /// </summary>
        private void OnAddUSBList()
        {
            try
            {
                // The popup data is prepared before the dialog and cleaned after ShowSearchDialog
                // returns, so the popup view model starts fresh each time it opens.
                _usbManagerPopupViewModel.InitializeData();
                CommonPopupDialogMessage popupDialogMessage = new CommonPopupDialogMessage
                {
                    DialogRegion = "USBManagerTools",
                    DataContext = _usbManagerPopupViewModel
                };

                _commonPopupDialogFactory.ShowSearchDialog(popupDialogMessage);
                _usbManagerPopupViewModel.CleanData();

            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// To load the get setting.
        /// </summary>
        private void OnLoadGetsetting()
        {
            // The struct is filled by the backend through the ref parameter; fields it leaves
            // alone stay at their default of 0, which reads as off.
            USBManagerSetting uSBManagerSetting = default(USBManagerSetting);
            _backendCommunicator.GetUSBManagerSettings(ref uSBManagerSetting);
            // Only the value 1 counts as on; any other number loads as off.
            if (Convert.ToInt32(uSBManagerSetting.ScanRemovable) == 1)
            {
                ScanRemovable = true;
            }
            else
            {
                ScanRemovable = false;
            }

            if (Convert.ToInt32(uSBManagerSetting.AutoManualScan) == 1)
            {
                // These flags are set on the backing fields, so no change notification is raised;
                // the view gets the values when it first binds, because this runs from the
                // constructor.
                _autoScan = true;
                _manualScan = false;
            }
            else
            {
                _autoScan = false;
                // Auto and manual scan are stored as one backend value, so exactly one of them is
                // true after loading.
                _manualScan = true;
            }

            // Total block takes precedence: when it is on, the USB whitelist value is not read,
            // and both enable flags are turned off.
            if (Convert.ToInt32(uSBManagerSetting.TotalBlock) == 1)
            {
                _totalBlock = true;
                ISEnable = false;
                IsUSBWhitelistEnable = false;
            }
            else if (Convert.ToInt32(uSBManagerSetting.USBWhiteList) == 1)
            {
                _usbWhiteList = true;
                ISEnable = true;
                IsUSBWhitelistEnable = true;
            }
            else
            {
                // With neither total block nor whitelist, the whitelist switch stays usable but
                // the whitelist controls are off.
                IsUSBWhitelistEnable = true;
                ISEnable = false;
            }

            // These flags are only ever set to true here, so they rely on the fields starting
            // false; that holds because this runs once from the constructor.
            if (Convert.ToInt32(uSBManagerSetting.WriteBlock) == 1)
            {
                _writeBlock = true;
            }

            if (Convert.ToInt32(uSBManagerSetting.ReadBlock) == 1)
            {
                _readBlock = true;
            }

            if (Convert.ToInt32(uSBManagerSetting.AutoRunINFBlock) == 1)
            {
                _autoRunINFBlock = true;
            }

            if (Convert.ToInt32(uSBManagerSetting.ExecuteBlock) == 1)
            {
                _executeBlock = true;
            }

            if (Convert.ToInt32(uSBManagerSetting.ActivityLog) == 1)
            {
                _activityLog = true;
            }

            if (Convert.ToInt32(uSBManagerSetting.BlockPhoneDevices) == 1)
            {
                _blockPhoneDevices = true;
            }
            // This records the loaded phone blocking value as the baseline that SetUSBSetting
            // compares against to decide whether a restart is needed.
            _IsCheckAllMobiledeviceStatus = _blockPhoneDevices;
            // No restart is pending right after the settings load.
            _Askforrestart = false;
        }

        /// <summary>
        /// To updated when add white list changed.
        /// </summary>
        private void OnAddUSBInWhitelistChanged()
        {
            USBManagerEntities = _backendCommunicator.GetUSBWhitelistAttachedList();
            ObservableCollection<USBManagerEntity> observidList = new ObservableCollection<USBManagerEntity>();
            // This renaming only changes the displayed list; serials are copied unchanged, so each
            // entry still maps to its backend drive.
            List<USBManagerEntity> matchlist = USBManagerEntities.Where(t => t.USBName == "Default").ToList();

            if (matchlist.Count > 0)
            {
                for (int i = 0; i < matchlist.Count(); i++)
                {
                    if (i == 0)
                    {
                        // The first whitelisted drive named "Default" keeps that name and later
                        // ones get their index appended, so three such drives show as "Default",
                        // "Default1", "Default2".
                        observidList.Add(new USBManagerEntity { USBName = "Default", USBSerial = matchlist[i].USBSerial });
                    }
                    else
                    {
                        observidList.Add(new USBManagerEntity { USBName = "Default" + i.ToString(), USBSerial = matchlist[i].USBSerial });
                    }
                }

                // Drives with other names are copied after the numbered "Default" entries and keep
                // their backend order, so the "Default" ones always come first.
                List<USBManagerEntity> Mismatchlist = USBManagerEntities.Where(t => t.USBName != "Default").ToList();
                if (Mismatchlist.Count > 0)
                {
                    foreach (USBManagerEntity item in Mismatchlist)
                    {
                        observidList.Add(new USBManagerEntity { USBName = item.USBName, USBSerial = item.USBSerial });
                    }
                }
                USBManagerEntities = observidList;
            }
            else
            {
                // With no "Default" entry, the list is fetched from the backend again instead of
                // reusing the first result.
                USBManagerEntities = _backendCommunicator.GetUSBWhitelistAttachedList();
            }
        }

        /// <summary>
        /// To updated when delete the white list USB.
        /// </summary>
        private void OnDeleteUSBList()
        {
            List<USBManagerEntity> selectedItems = USBManagerEntities?.Where(t => t.IsSelected).ToList();
            ObservableCollection<USBManagerEntity> observidList = new ObservableCollection<USBManagerEntity>();

            // Nothing is deleted unless at least one drive is selected; otherwise only a warning
            // is shown.
            if (selectedItems == null || !selectedItems.Any())
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Tools_USBManager_SelectUSB_Error"), NotificationIcon.Warning);
                return;
            }
            foreach (USBManagerEntity item in selectedItems)
            {
                // The entry sent to the backend carries the shown USB name as DriveName together
                // with the serial.
                observidList.Add(new USBManagerEntity { DriveName = item.USBName, USBSerial = item.USBSerial });
                USBManagerEntities.Remove(item);
                _backendCommunicator.DeleteWhiteListUSB(observidList);
            }
        }

        /// <summary>
        /// To save the USB manager settings
        /// </summary>
        private void SetUSBSetting()
        {
            USBManagerSetting uSBManagerSetting = default(USBManagerSetting);
            // Each flag is stored as 1 or 0. AutoManualScan 1 means auto scan, and manual scan is
            // not stored separately.
            uSBManagerSetting.ScanRemovable = _scanRemovable ? 1 : 0;
            uSBManagerSetting.AutoManualScan = _autoScan ? 1 : 0;
            uSBManagerSetting.TotalBlock = _totalBlock ? 1 : 0;
            uSBManagerSetting.WriteBlock = _writeBlock ? 1 : 0;
            uSBManagerSetting.USBWhiteList = _usbWhiteList ? 1 : 0;
            uSBManagerSetting.ReadBlock = _readBlock ? 1 : 0;
            uSBManagerSetting.AutoRunINFBlock = _autoRunINFBlock ? 1 : 0;
            uSBManagerSetting.ExecuteBlock = _executeBlock ? 1 : 0;
            uSBManagerSetting.ActivityLog = _activityLog ? 1 : 0;
            uSBManagerSetting.BlockPhoneDevices = _blockPhoneDevices ? 1 : 0;
            // The restart flag is latched: it turns on when phone blocking differs from the last
            // confirmed value, and stays on until the user accepts the restart prompt.
            if (BlockPhoneDevices != _IsCheckAllMobiledeviceStatus || _Askforrestart == true)
            {
                _Askforrestart = true;
            }
            // AskPhoneRestart is saved together with the other settings, so the backend gets the
            // pending restart state with every save.
            uSBManagerSetting.AskPhoneRestart = _Askforrestart ? 1 : 0;
            _backendCommunicator.SetUSBSetting(ref uSBManagerSetting);
            // This runs after the save, so the settings are stored whether the user accepts or
            // declines the restart prompt.
            OnBlockCheckAllPhoneDevice();
        }

        /// <summary>
        /// Set Property
        /// </summary>
        private void SetEnableProperty()
        {
            // Turning on total block needs confirmation. Declining turns it back off and restores
            // the enable flags from the USB whitelist switch.
            if (TotalBlock)
            {
                string messageHeader = _resourceManager.GetResourceValue("Tools_USBManager_TotalBlockConfirmation");
                string message = _resourceManager.GetResourceValue("Tools_Applications_Confimation_Message");
                bool isSelected = _commonPopupDialogFactory.ShowConfirmationPopup(messageHeader, message, _resourceManager.GetResourceValue("Confirmation_Popup_No_Button"), _resourceManager.GetResourceValue("Confirmation_Popup_Yes_Button"), 440, 200);
                if (isSelected)
                {
                    // While total block is on, both the whitelist switch and the whitelist
                    // controls are disabled.
                    ISEnable = false;
                    IsUSBWhitelistEnable = false;
                }
                else
                {
                    if (USBWhiteList)
                    {
                        ISEnable = true;
                        IsUSBWhitelistEnable = true;
                    }
                    else
                    {
                        ISEnable = false;
                        IsUSBWhitelistEnable = true;
                    }
                    TotalBlock = false;
                    // Return early so the whitelist branches below do not run a second time after
                    // total block is reverted.
                    return;
                }
            }

            else if (USBWhiteList)
            {
                ISEnable = true;
                IsUSBWhitelistEnable = true;
            }
            else
            {
                ISEnable = false;
                IsUSBWhitelistEnable = true;
            }
        }

        /// <summary>
        /// To update the OnBlockCheckAllPhoneDevice
        /// </summary>
        public void OnBlockCheckAllPhoneDevice()
        {
            if (_Askforrestart == true)
            {
                // The current phone blocking value becomes the new baseline, so the next save only
                // asks again if the value changes again.
                _IsCheckAllMobiledeviceStatus = BlockPhoneDevices;
                string messageHeader = _resourceManager.GetResourceValue("Tools_USBManager_BlockAllPhoneDeviceConfirmation_Header");
                string message = _resourceManager.GetResourceValue("Tools_USBManager_BlockAllPhoneDeviceConfirmation_Message");
                bool isSelected = _commonPopupDialogFactory.ShowConfirmationPopup(messageHeader, message, _resourceManager.GetResourceValue("Cancel_Button_Confirmationbox"), _resourceManager.GetResourceValue("Live_Update_ConfirmationPopup_OkButton"), 440, 200);
                if (isSelected)
                {
                    // Accepting clears the latch and asks the backend to restart with argument 0.
                    _Askforrestart = false;
                    _backendCommunicator.BlockAllphoneDeviceRestrat(0);
                }
                else
                {
                    // Declining keeps the latch set, so every later save prompts again even if
                    // phone blocking is unchanged.
                    _Askforrestart = true;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Tools_USBManager_SettingsSaveSuccess_message"), NotificationIcon.Success);
                    return;
                }
            }
            else
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Tools_USBManager_SettingsSaveSuccess_message"), NotificationIcon.Success);
            }
        }

        /// <summary>
        /// To OnSetUSBWhitelistEnable
        /// </summary>
        private void OnSetUSBWhitelistEnableCommand()
        {
            // The whitelist controls follow the whitelist switch, and the switch itself always
            // stays available here.
            if (USBWhiteList)
            {
                ISEnable = true;
                IsUSBWhitelistEnable = true;
            }
            else
            {
                ISEnable = false;
                IsUSBWhitelistEnable = true;
                USBWhiteList = false;
            }
        }

        /// <summary>
        /// Raise scanning on update event
        /// </summary>
        private void RaiseScanningOnUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(
                new BoolStatusEvent
                {
                    EventName = "DataLoaderISOn",
                    EventValue = IsDataLoadInProgress
                }
            );
        }

        /// <summary>
        /// To open view log dialog
        /// </summary>
        private void OnOpenViewLogCommand()
        {
            // The backend returns false when there is no log to open, and the user then gets an
            // error toast.
            if (!_backendCommunicator.OnOpenUSBActivityLog())
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Log_not_present"), NotificationIcon.Error);
            }
        }
        /// <summary>
        /// Read the UI Visibility settings from file.
        /// </summary>
        private void ReadUIVisibilitySettings()
        {
            ControlVisibilityEntity Setting = _backendCommunicator.ReadUIVisibilitySettings();
            // Only the crypt monitor tools visibility is taken from these settings.
            IsCryptmonitorToolsVisible = Setting.IsToolsCrypmonitorVisible;
        }
        #endregion
    }
}
