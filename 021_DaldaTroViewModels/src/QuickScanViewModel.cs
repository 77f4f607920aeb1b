/*
 * View model for a scan page: it starts quick, full and custom scans through the backend
 * communicator, shows their progress and results, and loads, sets and cancels one scheduled scan.
 * Every scan start sets LastScanMode first and then calls InitializeScanningEntities, which resets
 * the live status entity, the stopwatch and the three per-mode result entities before the backend
 * call. Progress arrives as event-aggregator messages and is copied into ScanStatusEntity; on
 * completion, LastScanMode decides which per-mode result entity receives the counts. The scheduler
 * side works on its own drive list and is loaded when LoadScheduler is set to 2. A one-second
 * dispatcher timer re-announces the stopwatch reading so the elapsed time shown stays current.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Windows.Controls;
using System.Windows.Threading;
using DaldaTro.Common;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// Implements Prism's INavigationAware, so OnNavigatedTo runs each time the view is navigated
    /// to. That is where command-line and pending quick-scan requests are handled.
    /// </summary>
    public class QuickScanViewModel : ValidatableBindableBaseVM<QuickScanViewModel>, IQuickScanViewModel, INavigationAware
    {
        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        private IDaldaTroResourceManager _resourceManager;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IDaldaTroConfiguration _daldaTroConfiguration;
        private IRegionManager _regionManager;
        public bool IsAutoQuarantine
        {
            get => _isAutoQuarantine;
            set => SetProperty(ref _isAutoQuarantine, value);
        }

        /// <summary>
        /// The value is always stored, but change notification is raised only when the new value is
        /// 2. Any other index updates silently.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                _selectedIndex = value;
                if (_selectedIndex == 2)
                {
                    RaisePropertyChanged(nameof(SelectedIndex));
                }
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }
        private readonly Timer _timerPrintstring = new Timer();

        public bool ApplyScheduleEnable
        {
            get => _applyScheduleEnable;
            set => SetProperty(ref _applyScheduleEnable, value);
        }
        public ScanStatus ScanStatus
        {
            get => _scanStatus;
            set => SetProperty(ref _scanStatus, value);
        }

        public bool IsSelectedCustomScanForShutDown
        {
            get => _isSelectedCustomScanForShutDown;
            set => SetProperty(ref _isSelectedCustomScanForShutDown, value);
        }
        public bool IsSelectedCustomScanForDeepScan
        {
            get => _isSelectedCustomScanForDeepScan;
            set => SetProperty(ref _isSelectedCustomScanForDeepScan, value);
        }
        public string CustomScanFileFolderPath
        {
            get => _customScanFileFolderPath;
            set => SetProperty(ref _customScanFileFolderPath, value);
        }
        public ScanStatusEntity CustomScanCompletedEntity
        {
            get => _customScanCompletedEntity;
            set => SetProperty(ref _customScanCompletedEntity, value);
        }
        public bool IsCustomScanMode => LastScanMode == Models.Common.TYPE_OF_SCAN.ENUM_SCAN_CUSTOM;
        public bool IsSelectedFullScanForShutDown
        {
            get => _isSelectedFullScanForShutDown;
            set => SetProperty(ref _isSelectedFullScanForShutDown, value);
        }
        public bool IsSelectedFullScanForDeepScan
        {
            get => _isSelectedFullScanForDeepScan;
            set => SetProperty(ref _isSelectedFullScanForDeepScan, value);
        }
        public bool IsSelectedFullScanForCriticalScan
        {
            get => _isSelectedFullScanForCriticalScan;
            set => SetProperty(ref _isSelectedFullScanForCriticalScan, value);
        }
        public ScanStatusEntity FullScanCompletedEntity
        {
            get => _fullScanCompletedEntity;
            set => SetProperty(ref _fullScanCompletedEntity, value);
        }
        public bool IsFullScanMode => LastScanMode == Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL;
        public ObservableCollection<DriveEntity> DriveEntityList
        {
            get => _driveEntityList;
            set => SetProperty(ref _driveEntityList, value);
        }
        /// <summary>
        /// Every assignment publishes the scanning-on event through RaiseScanningOnUpdateEvent,
        /// even when the value is unchanged. Assigning false also resets the stopwatch.
        /// </summary>
        public bool IsScanningOn
        {
            get => _isScanningOn;
            set
            {
                SetProperty(ref _isScanningOn, value);
                RaiseScanningOnUpdateEvent();
            }
        }
        public bool IsScanningPaused
        {
            get => _isScanningPaused;
            set => SetProperty(ref _isScanningPaused, value);
        }

        public Prism.Commands.DelegateCommand Driveselectecommand { get; private set; }
        public Prism.Commands.DelegateCommand QuickScanStartCommand { get; private set; }
        public Prism.Commands.DelegateCommand CustomScanStartCommand { get; private set; }
        public Prism.Commands.DelegateCommand FullScanStartCommand { get; private set; }
        public Prism.Commands.DelegateCommand SelectCustomFileFolderForScanCommand { get; private set; }

        public Prism.Commands.DelegateCommand PauseScanCommand { get; private set; }
        public Prism.Commands.DelegateCommand ResumeScanCommand { get; private set; }
        public Prism.Commands.DelegateCommand StopScanCommand { get; private set; }
        public Prism.Commands.DelegateCommand ViewDetailedReportCommand { get; private set; }
        public Prism.Commands.DelegateCommand ScanGraphCommand { get; private set; }
        public Prism.Commands.DelegateCommand SetScheduleCommand { get; private set; }
        public Prism.Commands.DelegateCommand CancelScheduleCommand { get; private set; }
        public Prism.Commands.DelegateCommand ScanOptionSelectedCommand { get; private set; }

        /// <summary>
        /// The display text and the three Is...Mode flags are computed from this value and have no
        /// setters of their own. The setter therefore raises their change notifications here, or
        /// bindings to them would keep showing the old mode.
        /// </summary>
        public Models.Common.TYPE_OF_SCAN LastScanMode
        {
            get => _lastScanMode;
            set
            {
                SetProperty(ref _lastScanMode, value);
                RaisePropertyChanged(nameof(LastScanModeDisplay));
                RaisePropertyChanged(nameof(IsCustomScanMode));
                RaisePropertyChanged(nameof(IsFullScanMode));
                RaisePropertyChanged(nameof(IsQuickScanMode));
            }
        }
        /// <summary>
        /// Maps the mode to a fixed English label. Any enum value other than quick, full or custom
        /// shows as an empty string.
        /// </summary>
        public string LastScanModeDisplay
        {
            get
            {
                switch (LastScanMode)
                {
                    case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK:
                        return "Quick Scan";
                    case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL:
                        return "Full Scan";
                    case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_CUSTOM:
                        return "Custom Scan";
                    default:
                        return "";
                }
            }
        }
        public ScanStatusEntity ScanStatusEntity
        {
            get => _scanStatusEntity;
            set => SetProperty(ref _scanStatusEntity, value);
        }

        private readonly DispatcherTimer _timer = new DispatcherTimer();
        /// <summary>
        /// Read-only view of the stopwatch. The value changes without notification, so
        /// DispatcherTimerTick_Tick raises PropertyChanged for it once a second.
        /// </summary>
        public TimeSpan ScanElapsedTime => _stopwatch.Elapsed;
        private readonly System.Diagnostics.Stopwatch _stopwatch = new Stopwatch();
        public bool IsQuickScanMode => LastScanMode == Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK;
        public ScanStatusEntity QuickScanCompletedEntity
        {
            get => _quickScanCompletedEntity;
            set => SetProperty(ref _quickScanCompletedEntity, value);
        }
        public ObservableCollection<ScanGraphInfoEntity> ScanGraphDataList
        {
            get => _scanGraphDataList;
            set => SetProperty(ref _scanGraphDataList, value);
        }
        public ScanSchedulerDataEntity ScanSchedulerData
        {
            get => _scanSchedulerData;
            set => SetProperty(ref _scanSchedulerData, value);
        }
        public ObservableCollection<DriveEntity> SchedulerDriveEntityList
        {
            get => _schedulerDriveEntityList;
            set => SetProperty(ref _schedulerDriveEntityList, value);
        }
        /// <summary>
        /// Setting this flag pushes the same value onto every drive in SchedulerDriveEntityList
        /// through PerformSchedulerSelectUnSelectAll. Assigning false therefore deselects all
        /// scheduler drives, not just the check box.
        /// </summary>
        public bool SchedulerSelectUnSelectAll
        {
            get => _schedulerSelectUnSelectAll;
            set
            {
                SetProperty(ref _schedulerSelectUnSelectAll, value);
                PerformSchedulerSelectUnSelectAll();
            }
        }

        /// <summary>
        /// Changing the flag re-queries both schedule commands: Set is enabled only while no
        /// schedule is set, and Cancel only while one is. The null-conditional calls allow the flag
        /// to be assigned before Initialize has created the commands.
        /// </summary>
        public bool IsScheduleSet
        {
            get => _isScheduleSet;
            set
            {
                SetProperty(ref _isScheduleSet, value);
                SetScheduleCommand?.RaiseCanExecuteChanged();
                CancelScheduleCommand?.RaiseCanExecuteChanged();
            }
        }
        public string LastSelectionDetails
        {
            get => _lastSelectionDetails;
            set => SetProperty(ref _lastSelectionDetails, value);
        }
        public int MaximumScanThreatValue
        {
            get => _maximumScanThreatValue;
            set => SetProperty(ref _maximumScanThreatValue, value);
        }
        public bool IsEnableVal
        {
            get => _isEnableVal;
            set => SetProperty(ref _isEnableVal, value);
        }
        /// <summary>
        /// Acts as a trigger: assigning 2 stores the value and reloads scheduler data from the
        /// backend through LoadData. Any other value is only stored.
        /// </summary>
        public int LoadScheduler
        {
            get => _loadScheduler;
            set
            {
                _loadScheduler = value;
                if (_loadScheduler == 2)
                {
                    RaisePropertyChanged(nameof(_loadScheduler));
                    LoadData();
                }
            }
        }
        /// <summary>
        /// The dependencies are stored before Initialize runs because Initialize subscribes through
        /// the event aggregator and reads visibility settings from the backend communicator.
        /// </summary>
        public QuickScanViewModel(IBackendCommunicator backendCommunicator, IEventAggregator eventAggregator,
            IDaldaTroResourceManager daldaTroResourceManager, ICommonPopupDialogFactory commonPopupDialogFactory,
            IRegionManager regionManager, IDaldaTroConfiguration daldaTroConfiguration)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = daldaTroResourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _regionManager = regionManager;
            _daldaTroConfiguration = daldaTroConfiguration;
            Initialize();
        }
        public bool IsCustomScanSettingVisible
        {
            get => _isCustomScanSettingVisible;
            set => SetProperty(ref _isCustomScanSettingVisible, value);
        }
        public bool IsSchedulerOnDetectionVisible
        {
            get => _isSchedulerOnDetectionVisible;
            set => SetProperty(ref _isSchedulerOnDetectionVisible, value);
        }
        public string BrowseFilesType
        {
            get => _browseFilesType;
            set
            {
                SetProperty(ref _browseFilesType, value);
                RaisePropertyChanged(nameof(BrowseFilesType));
            }
        }
        
        public override void Validate(string propertyName = "")
        {
        }

        /// <summary>
        /// Runs once from the constructor. It starts the elapsed-time timer, wires the commands and
        /// event subscriptions, creates the blank per-mode result entities, fills both drive lists,
        /// reads the visibility flags and records the base directory used by ValidateFolderSize.
        /// </summary>
        private void Initialize()
        {
            StartTimer();
            QuickScanStartCommand = new DelegateCommand(StartScanForQuickScan);
            CustomScanStartCommand = new DelegateCommand(StartScanForCustomScan);
            FullScanStartCommand = new DelegateCommand(StartScanForFullScan);
            SelectCustomFileFolderForScanCommand = new DelegateCommand(SelectCustomFileFolderForScan);
            StopScanCommand = new DelegateCommand(OnStopScan);
            PauseScanCommand = new DelegateCommand(OnPauseScan);
            ResumeScanCommand = new DelegateCommand(OnResumeScan);
            ViewDetailedReportCommand = new DelegateCommand(OnViewDetailedReport);
            ScanGraphCommand = new DelegateCommand(FetchScanGraphData);
            // These are the only commands with CanExecute predicates; IsScheduleSet's setter is
            // what prompts them to be re-evaluated.
            SetScheduleCommand = new DelegateCommand(OnSetSchedule, CanSetSchedule);
            CancelScheduleCommand = new DelegateCommand(OnCancelSchedule, CanCancelSchedule);
            ScanOptionSelectedCommand = new DelegateCommand(quickCommand);

            // Backend progress and status reach this view model only through these two
            // subscriptions.
            _eventAggregator.GetEvent<ScanningDataRecievedEventMessage>().Subscribe(OnScanningDataRecieved);
            _eventAggregator.GetEvent<ScanningStatusEventMessage>().Subscribe(OnScanningStatusChanged);
            ResetCompletedEntityStatus();
            DriveEntityList = new ObservableCollection<DriveEntity>();
            SchedulerDriveEntityList = new ObservableCollection<DriveEntity>();
            // Each logical drive gets two separate DriveEntity objects, one per list. Ticking a
            // drive for a full scan therefore never changes the scheduler's selection, and the
            // reverse is also true.
            string[] drives = System.IO.Directory.GetLogicalDrives();
            foreach (string drive in drives)
            {
                DriveEntityList.Add(new DriveEntity() { DriveName = drive });
                SchedulerDriveEntityList.Add(new DriveEntity() { DriveName = drive });
            }
            ReadUIVisibilitySettings();
            baseAssemblyPath = AppDomain.CurrentDomain.BaseDirectory;
            // The custom scan starts with the deep-scan option selected; the full-scan options
            // start cleared.
            IsSelectedCustomScanForDeepScan = true;
        }
        /// <summary>
        /// Handles a change of the scheduler's scan option. In both branches the select-all flag is
        /// set false, and its setter then deselects every scheduler drive. When the option is on,
        /// drive choice is disabled and DeepScan is cleared; when it is off, drive choice is
        /// enabled again.
        /// </summary>
        private void quickCommand()
        {

            if (ScanSchedulerData.ScanOption == true)
            {
                IsEnableVal = false;
                SchedulerSelectUnSelectAll = false;
                ScanSchedulerData.DeepScan = false;
            }
            else
            {
                IsEnableVal = true;
                SchedulerSelectUnSelectAll = false;
            }
        }

        /// <summary>
        /// Compares the number of scheduler drives with the number selected. For example, 3 of 3
        /// selected sets the select-all flag true, while 2 of 3 sets it false. Either assignment
        /// runs the setter, which applies the flag to every drive.
        /// </summary>
        private void Driveselected()
        {
            int totalscanpathinthecount = SchedulerDriveEntityList.Count();
            List<DriveEntity> scanpaths = SchedulerDriveEntityList.Where(t => t.IsSelected == true).ToList();
            int alreadyscan = scanpaths.Count();
            if (totalscanpathinthecount == alreadyscan)
            {
                SchedulerSelectUnSelectAll = true;
            }
            else
            {
                SchedulerSelectUnSelectAll = false;
            }
        }
        /// <summary>
        /// Called from the LoadScheduler setter when its value becomes 2.
        /// </summary>
        private void LoadData()
        {
            FetchSchedulerScanData();
        }

        /// <summary>
        /// Runs on every navigation to this view. Command-line scans are handled at most once,
        /// guarded by the shared Utility.IsCommandLineProcessed flag. A quick scan requested
        /// elsewhere through Utility.ISQuickScan is started here unless a scan is already running;
        /// the flag is cleared in both cases.
        /// </summary>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The arguments, including the first one (the program path), are joined with no
            // separator. The switch checks below are substring searches on that single string.
            string[] arguments = System.Environment.GetCommandLineArgs();
            int argumentCount = arguments.Length;
            String ClicommandArgs = "";
            for (int i = 0; i < argumentCount; i++)
            {
                ClicommandArgs += arguments[i];
            }
            // Branch order matters if several switches are present: -SCHEDULARQUICK wins over
            // -SCHEDULARFULL, which wins over -AUTOSCAN. Each branch sets the processed flag
            // before starting, so later navigations skip this block.
            if (arguments != null && ClicommandArgs.Length > 2 && Utility.IsCommandLineProcessed == false)
            {
                if (ClicommandArgs.Contains("-SCHEDULARQUICK"))
                {

                    Utility.IsCommandLineProcessed = true;
                    LastScanMode = Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK;
                    InitializeScanningEntities();
                    // Unlike the user-started quick scan, this path skips the login and
                    // quarantine-size checks. It passes the whole joined argument string as the
                    // last StartScan argument.
                    _backendCommunicator.StartScan(Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK, Models.Common.ENUM_SCAN_CONDITION.ENUM_SC_SCHEDULED, false, false, false, ClicommandArgs);
                }
                else if (ClicommandArgs.Contains("-SCHEDULARFULL"))
                {
                    Utility.IsCommandLineProcessed = true;
                    LastScanMode = Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL;
                    InitializeScanningEntities();
                    _backendCommunicator.StartScan(Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL, Models.Common.ENUM_SCAN_CONDITION.ENUM_SC_SCHEDULED, false, false, false, ClicommandArgs);
                }
                else if (ClicommandArgs.Contains("-AUTOSCAN"))
                {
                    Utility.IsCommandLineProcessed = true;
                    LastScanMode = Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK;
                    InitializeScanningEntities();
                    _backendCommunicator.StartScan(Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK, Models.Common.ENUM_SCAN_CONDITION.ENUM_SC_AUTOSCAN, false, false, false, ClicommandArgs);
                }
            }
            if (Utility.ISQuickScan == true)
            {
                if (IsScanningOn == true)
                {
                    Utility.ISQuickScan = false;
                }
                else
                {
                    StartScanForQuickScan();
                    Utility.ISQuickScan = false;
                }
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }
        /// <summary>
        /// Progress handler. It copies each field into the existing ScanStatusEntity rather than
        /// replacing the object, so it relies on InitializeScanningEntities having created that
        /// entity first. IsScanningOn follows the completed flag, so a completed message publishes
        /// the scanning-off event and resets the stopwatch.
        /// </summary>
        private void OnScanningDataRecieved(ScanStatusEntity scanStatusEntity)
        {
            ScanStatusEntity.ScanPath = String.Empty;
            ScanStatusEntity.ScanPath = scanStatusEntity.ScanPath;
            ScanStatusEntity.ScanStatus = scanStatusEntity.ScanStatus;
            ScanStatusEntity.FilesCount = scanStatusEntity.FilesCount;
            ScanStatusEntity.ThreatCount = scanStatusEntity.ThreatCount;
            ScanStatusEntity.MessageId = scanStatusEntity.MessageId;
            ScanStatusEntity.Percentage = scanStatusEntity.Percentage;
            ScanStatusEntity.IsCompleted = scanStatusEntity.IsCompleted;
            IsScanningOn = !ScanStatusEntity.IsCompleted;
            // On completion the totals are copied into the result entity for LastScanMode. For
            // example, a finished custom scan with 1200 files and 3 threats updates only
            // CustomScanCompletedEntity; the other two keep their current text.
            if (ScanStatusEntity.IsCompleted)
            {
                switch (LastScanMode)
                {
                    case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK:
                        QuickScanCompletedEntity.ScanStatus = "Scan Finished";
                        QuickScanCompletedEntity.FilesCount = scanStatusEntity.FilesCount;
                        QuickScanCompletedEntity.ThreatCount = scanStatusEntity.ThreatCount;
                        break;
                    case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_CUSTOM:
                        CustomScanCompletedEntity.ScanStatus = "Scan Finished";
                        CustomScanCompletedEntity.FilesCount = scanStatusEntity.FilesCount;
                        CustomScanCompletedEntity.ThreatCount = scanStatusEntity.ThreatCount;
                        break;
                    case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL:
                        FullScanCompletedEntity.ScanStatus = "Scan Finished";
                        FullScanCompletedEntity.FilesCount = scanStatusEntity.FilesCount;
                        FullScanCompletedEntity.ThreatCount = scanStatusEntity.ThreatCount;
                        break;
                    default:
                        break;
                }
            }
        }

        private void OnScanningStatusChanged(ScanStatusUIEntity entity)
        {
            ScanStatus = entity.Status;
        }

        /// <summary>
        /// Does nothing when the list is null or empty; otherwise every drive's IsSelected takes
        /// the select-all value.
        /// </summary>
        private void PerformSchedulerSelectUnSelectAll()
        {
            if (SchedulerDriveEntityList != null && SchedulerDriveEntityList.Any())
            {
                foreach (var scanPath in SchedulerDriveEntityList)
                {
                    scanPath.IsSelected = SchedulerSelectUnSelectAll;
                }
            }
        }
        /// <summary>
        /// Loads the stored schedule from the backend, using an empty entity when the backend
        /// returns null. It then marks the stored drives, sets IsScheduleSet from the status and
        /// enables drive choice. Any exception is shown as an error toast.
        /// </summary>
        private void FetchSchedulerScanData()
        {
            try
            {
                ScanSchedulerDataEntity schedulerEntity = _backendCommunicator.GetScheduler();
                if (schedulerEntity != null)
                {
                    ScanSchedulerData = schedulerEntity;
                }
                else
                {
                    ScanSchedulerData = new ScanSchedulerDataEntity();
                }

                if (!string.IsNullOrWhiteSpace(ScanSchedulerData.ScanPath))
                {
                    // The stored path is a '|'-separated drive list, the same form OnSetSchedule
                    // writes. For example, "C:\|D:\" ticks those two drives, matched
                    // case-insensitively; names that match no current drive are ignored. Drives
                    // already ticked are not cleared here.
                    string[] drivesScheculed = ScanSchedulerData.ScanPath.Split('|');

                    for (int driveCount = 0; driveCount < drivesScheculed.Length; driveCount++)
                    {
                        DriveEntity scheduledDrive = SchedulerDriveEntityList.FirstOrDefault(d => d.DriveName.Equals(drivesScheculed[driveCount], StringComparison.InvariantCultureIgnoreCase));

                        if (scheduledDrive != null)
                        {
                            scheduledDrive.IsSelected = true;
                        }
                    }
                }

                // A status of 1 is treated as an active schedule; any other value counts as no
                // schedule. Only an active schedule updates LastSelectionDetails.
                if (ScanSchedulerData.ScanSchStatus == 1)
                {
                    IsScheduleSet = true;
                    LastSelectionDetails = ScanSchedulerData.ScheduleScanDisplay;
                }
                else
                    IsScheduleSet = false;
                // With the scan option on, the select-all assignment clears every drive tick,
                // including any set just above.
                if (ScanSchedulerData.ScanOption == true)
                {
                    IsEnableVal = false;
                    SchedulerSelectUnSelectAll = false;
                }
                else
                {
                    IsEnableVal = true;
                }
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }
        private bool CanSetSchedule()
        {
            return !IsScheduleSet;
        }

        /// <summary>
        /// Saves the schedule after a login check. With the scan option off, at least one scheduler
        /// drive must be ticked, and the ticked drives are stored '|'-joined in ScanPath. With it
        /// on, ScanPath is stored empty. After a successful save, Set is disabled, Cancel is
        /// enabled and drive choice is locked.
        /// </summary>
        private void OnSetSchedule()
        {
            try
            {
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), Models.Common.NotificationIcon.Error);
                    return;
                }
                if (!ScanSchedulerData.ScanOption)
                {
                    List<string> driveSelected = SchedulerDriveEntityList?.Where(d => d.IsSelected).Select(d => d.DriveName).ToList();
                    if (driveSelected.Count() == 0)
                    {
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Schedular_Please_ select_least_one_drive"), Models.Common.NotificationIcon.Warning);
                    }
                    else
                    {
                        string driveToScan = string.Join("|", driveSelected);
                        ScanSchedulerData.ScanPath = driveToScan;
                        // When the on-detection option is hidden from the user, the schedule is
                        // always saved with IsToBeCleaned set to true.
                        if (!IsSchedulerOnDetectionVisible)
                        {
                            ScanSchedulerData.IsToBeCleaned = true;
                        }
                        _backendCommunicator.SetScheduler(ScanSchedulerData);
                        IsScheduleSet = true;
                        IsEnableVal = false;
                        ApplyScheduleEnable = false;
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Schedule_apply_successfully"), Models.Common.NotificationIcon.Success);
                    }
                }
                else
                {
                    ScanSchedulerData.ScanPath = "";
                    if (!IsSchedulerOnDetectionVisible)
                    {
                        ScanSchedulerData.IsToBeCleaned = true;
                    }
                    _backendCommunicator.SetScheduler(ScanSchedulerData);
                    IsScheduleSet = true;
                    IsEnableVal = false;
                    ApplyScheduleEnable = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Schedule_apply_successfully"), Models.Common.NotificationIcon.Success);
                }
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// This CanExecute predicate also sets ApplyScheduleEnable to the opposite of
        /// IsScheduleSet. The login check is made when the command runs.
        /// </summary>
        private bool CanCancelSchedule()
        {
            if (IsScheduleSet)
            {
                ApplyScheduleEnable = false;
            }
            else
            {
                ApplyScheduleEnable = true;
            }
            return IsScheduleSet;
        }

        /// <summary>
        /// Cancels through the backend after a login check. It then restores drive choice according
        /// to the scan option and re-enables applying a schedule. Setting IsScheduleSet false
        /// re-enables the Set command and disables Cancel.
        /// </summary>
        private void OnCancelSchedule()
        {
            try
            {
                if (Utility.IsUserLoggedIn == false)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), Models.Common.NotificationIcon.Error);
                    return;
                }
                _backendCommunicator.CancelSchedule();
                IsScheduleSet = false;

                if (ScanSchedulerData.ScanOption == true)
                {
                    IsEnableVal = false;
                }
                else
                {
                    IsEnableVal = true;
                }
                ApplyScheduleEnable = true;
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("Schedule_Cancel_successfully"), Models.Common.NotificationIcon.Success);
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Quick scan: login check, then the quarantine-size prompt, then mode and state reset
        /// before the backend call. The three option flags are passed as false and the path is
        /// empty.
        /// </summary>
        private void StartScanForQuickScan()
        {
            try
            {
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), Models.Common.NotificationIcon.Error);
                    return;
                }
                if (!ValidateFolderSize())
                {
                    return;
                }
                LastScanMode = Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK;
                InitializeScanningEntities();
                _backendCommunicator.StartScan(Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK, Models.Common.ENUM_SCAN_CONDITION.ENUM_SC_USERCLICKED, false, false, false, "");
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Custom scan: the path must be non-blank and name an existing folder or file. The
        /// deep-scan and shut-down choices are passed, with false in the slot a full scan uses for
        /// critical scan. The path box is cleared once the backend call returns without an
        /// exception.
        /// </summary>
        private void StartScanForCustomScan()
        {
            try
            {
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), Models.Common.NotificationIcon.Error);
                    return;
                }
                System.IO.Directory.Exists(CustomScanFileFolderPath);
                if (string.IsNullOrWhiteSpace(CustomScanFileFolderPath))
                {

                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Schedule_Please_Select_files_Folder"), Models.Common.NotificationIcon.Warning);

                    return;
                }
                if (!System.IO.Directory.Exists(CustomScanFileFolderPath) && !System.IO.File.Exists(CustomScanFileFolderPath))
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), "Please Select valid path", Models.Common.NotificationIcon.Warning);
                    return;
                }
                if (!ValidateFolderSize())
                {
                    return;
                }
                LastScanMode = Models.Common.TYPE_OF_SCAN.ENUM_SCAN_CUSTOM;
                InitializeScanningEntities();
                _backendCommunicator.StartScan(Models.Common.TYPE_OF_SCAN.ENUM_SCAN_CUSTOM, Models.Common.ENUM_SCAN_CONDITION.ENUM_SC_USERCLICKED, IsSelectedCustomScanForDeepScan, false, IsSelectedCustomScanForShutDown, CustomScanFileFolderPath);
                CustomScanFileFolderPath = string.Empty;
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }
        /// <summary>
        /// A BrowseFilesType of "0" opens the folder picker; any other value, including null, opens
        /// the file picker. A blank result, such as a cancelled dialog, leaves the current path
        /// unchanged.
        /// </summary>
        private void SelectCustomFileFolderForScan()
        {
            try
            {
                var _scanFolderPath ="";
                if (BrowseFilesType=="0")
                {
                     _scanFolderPath = _commonPopupDialogFactory.SelectFolderDialog();
                }
                else
                {
                     _scanFolderPath = _commonPopupDialogFactory.SelectFileDialog();
                }
               
                if (!string.IsNullOrWhiteSpace(_scanFolderPath))
                {
                    CustomScanFileFolderPath = _scanFolderPath;
                }
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Full scan: requires at least one ticked drive in DriveEntityList, not the scheduler
        /// list. The ticked drives are sent as one '|'-joined string, for example "C:\|E:\",
        /// together with the deep, critical and shut-down choices.
        /// </summary>
        private void StartScanForFullScan()
        {
            try
            {
                if (!Utility.IsUserLoggedIn)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Generic_Error_UserNotLoggedIn"), Models.Common.NotificationIcon.Error);
                    return;
                }
                if (DriveEntityList == null || !DriveEntityList.Any(d => d.IsSelected))
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("Scheduler_Please_Select_AtLeast_OneDrive"), Models.Common.NotificationIcon.Warning);
                    return;
                }
                if (!ValidateFolderSize())
                {
                    return;
                }
                LastScanMode = Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL;
                InitializeScanningEntities();
                var driveSelected = DriveEntityList?.Where(d => d.IsSelected).Select(d => d.DriveName);
                string driveToScan = string.Join("|", driveSelected);
                _backendCommunicator.StartScan(Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL, Models.Common.ENUM_SCAN_CONDITION.ENUM_SC_USERCLICKED, IsSelectedFullScanForDeepScan, IsSelectedFullScanForCriticalScan, IsSelectedFullScanForShutDown, driveToScan);
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Stops only after the user confirms. The cancelled message is written to the result
        /// entity of the current LastScanMode. IsScanningOn is not changed here; it changes only
        /// when a progress message arrives.
        /// </summary>
        private void OnStopScan()
        {
            try
            {
                string message = _resourceManager.GetResourceValue("Scheduler_Scan_Stop_Confirmation");
                string title = _resourceManager.GetResourceValue("Scan_Stop_Confirmation");
                if (_commonPopupDialogFactory.ShowConfirmationPopup(message, title, _resourceManager.GetResourceValue("Confirmation_Popup_No_Button"),
                    _resourceManager.GetResourceValue("Confirmation_Popup_Yes_Button"), 440, 200))
                {
                    _backendCommunicator.StopScan();
                    switch (LastScanMode)
                    {
                        case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_QUICK:
                            QuickScanCompletedEntity.ScanStatus = _resourceManager.GetResourceValue("Scanning_cancelled_Message");
                            break;
                        case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_CUSTOM:
                            CustomScanCompletedEntity.ScanStatus = _resourceManager.GetResourceValue("Scanning_cancelled_Message");
                            break;
                        case Models.Common.TYPE_OF_SCAN.ENUM_SCAN_FULL:
                            FullScanCompletedEntity.ScanStatus = _resourceManager.GetResourceValue("Scanning_cancelled_Message");
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Uses Prism region navigation to show the scan report view in the main content region.
        /// </summary>
        private void OnViewDetailedReport()
        {
            try
            {
                _regionManager.RequestNavigate("MainContentRegion", "UCScanReport");
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Restarting the stopwatch before the backend call lets the elapsed time continue from
        /// where the pause left it. If ResumeScan throws, the paused flag stays set and an error
        /// toast is shown.
        /// </summary>
        private void OnResumeScan()
        {
            try
            {
                _stopwatch.Start();
                _backendCommunicator.ResumeScan();
                IsScanningPaused = false;
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Stopping the stopwatch freezes the elapsed time shown while the scan is paused; Reset is
        /// left to the scanning-off path.
        /// </summary>
        private void OnPauseScan()
        {
            try
            {
                _stopwatch.Stop();
                _backendCommunicator.PauseScan();
                IsScanningPaused = true;
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Shared start-up step for every scan. It restarts the elapsed time from zero, replaces
        /// the live status entity with an initial status and the current start time, marks scanning
        /// on and not paused, and resets all three result entities to "No scan done yet.".
        /// </summary>
        private void InitializeScanningEntities()
        {
            _stopwatch.Restart();
            ScanStatusEntity = new ScanStatusEntity()
            {
                ScanStatus = "Initializing database",
                ScanStartTime = DateTime.Now
            };
            IsScanningOn = true;
            IsScanningPaused = false;
            ResetCompletedEntityStatus();
        }
        /// <summary>
        /// The timer is a WPF DispatcherTimer, so ticks run on the UI thread and can raise
        /// PropertyChanged directly. It runs for the life of the view model, not only during scans.
        /// </summary>
        public void StartTimer()
        {
            _timer.Tick += new EventHandler(DispatcherTimerTick_Tick);
            // Setting the interval to 1 second
            _timer.Interval = new TimeSpan(0, 0, 0, 1);
            _timer.Start();
        }
        private void DispatcherTimerTick_Tick(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(ScanElapsedTime));
        }
        /// <summary>
        /// Broadcasts the scanning state under the event name "ScanningOnStatusUpdate" for other
        /// listeners. When scanning ends, the stopwatch is reset so the elapsed time reads zero.
        /// </summary>
        private void RaiseScanningOnUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent() { EventName = "ScanningOnStatusUpdate", EventValue = IsScanningOn });
            if (!IsScanningOn)
            {
                _stopwatch.Reset();
            }
        }
        /// <summary>
        /// Creates new result entities instead of editing the old ones, so bindings receive change
        /// notifications for the replaced objects.
        /// </summary>
        private void ResetCompletedEntityStatus()
        {
            QuickScanCompletedEntity = new ScanStatusEntity()
            {
                ScanStatus = "No scan done yet."
            };
            FullScanCompletedEntity = new ScanStatusEntity()
            {
                ScanStatus = "No scan done yet."
            };
            CustomScanCompletedEntity = new ScanStatusEntity()
            {
                ScanStatus = "No scan done yet."
            };
        }

        /// <summary>
        /// Checks the Quarantine folder under the application base directory against the configured
        /// limit. Every path returns true; when the folder is over the limit, the popup's answer
        /// only decides whether the folder is emptied first.
        /// </summary>
        private bool ValidateFolderSize()
        {
            string quarantinePath = baseAssemblyPath + @"\Quarantine";
            long maxQuarantineSize = Convert.ToInt64(_daldaTroConfiguration.GetValue("maxLimitForQuarantineData"));
            if (Utility.GetDirSize(quarantinePath) > maxQuarantineSize)
            {
                string title = _resourceManager.GetResourceValue("Quick_scan_confirmation_box");
                // The limit is divided by 1073741824 (2^30) and rounded to two decimal places for
                // the message. For example, 5368709120 shows as "5GB".
                string message = _resourceManager.GetResourceValue("Quick_Scan_Confirmation_msg") + " " + Math.Round((maxQuarantineSize / 1073741824.0), 2).ToString() + "GB ." + _resourceManager.GetResourceValue("Quick_Scan_ConfirmationMessage");
                if (_commonPopupDialogFactory.ShowConfirmationPopup(title, message, _resourceManager.GetResourceValue("Cancel_Button_Confirmationbox"),
              _resourceManager.GetResourceValue("Live_Update_ConfirmationPopup_OkButton"), 440, 270))
                {
                    Utility.ClearFolder(quarantinePath);
                    return true;
                }
                return true;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Replaces the graph list, then fills it from the backend. A null or empty result leaves
        /// the list empty and the axis maximum unchanged.
        /// </summary>
        private void FetchScanGraphData()
        {
            try
            {
                ScanGraphDataList = new ObservableCollection<ScanGraphInfoEntity>();
                List<ScanGraphInfoEntity> scanGraphDataEntities = _backendCommunicator.GetScannerGraph();
                if (scanGraphDataEntities != null && scanGraphDataEntities.Any())
                {
                    ScanGraphDataList.AddRange(scanGraphDataEntities);
                    uint maxThreatValue = ScanGraphDataList.Select(s => s.ThreatCount).Max();
                    // The axis maximum changes only when the top threat count exceeds 10, and it
                    // is set to 10% above that count, truncated. For example, a top count of 25
                    // gives (int)27.5 = 27. At 10 or below, the previous maximum, initially 10, is
                    // kept.
                    if (maxThreatValue > 10)
                    {
                        MaximumScanThreatValue = (int)(maxThreatValue * 1.1);
                    }
                }
            }
            catch (System.Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, Models.Common.NotificationIcon.Error);
            }
        }
        /// <summary>
        /// Reads the two visibility flags from the backend once during Initialize.
        /// IsSchedulerOnDetectionVisible also decides whether OnSetSchedule forces IsToBeCleaned.
        /// </summary>
        private void ReadUIVisibilitySettings()
        {
            var ControlVisibilityEntity = _backendCommunicator.ReadUIVisibilitySettings();
            IsCustomScanSettingVisible = ControlVisibilityEntity.IsCustomScanSettingVisible;
            IsSchedulerOnDetectionVisible = ControlVisibilityEntity.IsSchedulerOnDetectionVisible;
        }

        private bool _isAutoQuarantine;
        private int _selectedIndex;
        private bool _isBusy;
        private int _precentagecopunt;
        private bool IsPrecentageten;
        private bool _applyScheduleEnable;
        private ScanStatus _scanStatus;
        private bool _isSelectedCustomScanForShutDown;
        private bool _isSelectedCustomScanForDeepScan;
        private string _customScanFileFolderPath;
        private ScanStatusEntity _customScanCompletedEntity;
        private bool _isSelectedFullScanForShutDown;
        private bool _isSelectedFullScanForDeepScan;
        private bool _isSelectedFullScanForCriticalScan;
        private ScanStatusEntity _fullScanCompletedEntity;
        private ObservableCollection<DriveEntity> _driveEntityList;
        private bool _isScanningOn;
        private bool _isScanningPaused;
        private Models.Common.TYPE_OF_SCAN _lastScanMode;
        private ScanStatusEntity _scanStatusEntity;
        private ScanStatusEntity _quickScanCompletedEntity;
        private ObservableCollection<ScanGraphInfoEntity> _scanGraphDataList;
        /// <summary>
        /// Application base directory captured in Initialize; ValidateFolderSize builds the
        /// quarantine path from it.
        /// </summary>
        private string baseAssemblyPath;
        private ScanSchedulerDataEntity _scanSchedulerData;
        private ObservableCollection<DriveEntity> _schedulerDriveEntityList;
        private bool _schedulerSelectUnSelectAll;
        private bool _isScheduleSet;
        private string _lastSelectionDetails;
        /// <summary>
        /// Starting axis maximum for the scan graph, kept until fetched data has a threat count
        /// above 10.
        /// </summary>
        private int _maximumScanThreatValue = 10;
        private bool _isEnableVal;
        private int _loadScheduler;
        private bool _isCustomScanSettingVisible;
        private bool _isSchedulerOnDetectionVisible;
        private string _browseFilesType;
        }
}
