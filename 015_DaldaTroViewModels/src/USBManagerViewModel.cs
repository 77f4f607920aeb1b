/*
 * Drives the USB scanning screen. It starts a USB scan as soon as it is constructed, passing the
 * process command line, and reads the advanced settings to decide whether cleaning is enabled.
 * Scan progress and threat reports arrive as event-aggregator messages, are marshalled onto the
 * WPF dispatcher, and are either copied into ScanStatusEntity or appended to ThreatReportList.
 * When a progress message reports completion, the progress display is hidden, and in quick mode
 * the file and threat counts go into QuickScanCompletedEntity. Selected threats are quarantined
 * through the backend, and the remaining list is written back to the backend's cache. Every
 * assignment to IsScanningOn publishes a BoolStatusEvent.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DaldaTro.Common;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using System.Threading.Tasks;
using System.Reflection;
using System.Windows.Threading;
using System.ComponentModel;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// ViewModel for USB Manager View
    /// </summary>
    public class USBManagerViewModel : BindableBase, IUSBManagerViewModel
    {
        /// <summary>
        /// These services are injected once by the constructor; the backend communicator is also
        /// exposed through the BackendCommunicator property.
        /// </summary>
        IEventAggregator _eventAggregator;
        IDaldaTroResourceManager _resourceManager;
        ICommonPopupDialogFactory _commonPopupDialogFactory;
        IRegionManager _regionManager;
        IDaldaTroConfiguration _daldaTroConfiguration;
        IBackendCommunicator _backendCommunicator;

       /// <summary>
       /// This is the backing field for CurrentProgress, which is written only by ProgressChanged.
       /// </summary>
       int currentProgress = 0;
        public ICommand instigateWorkCommand { get; private set; }

        /// <summary>
        /// Initialize seeds this from the backend cache, and OnScanningReportDataRecieved appends
        /// each reported threat to it.
        /// </summary>
        private ObservableCollection<ScanThreatReportEntity> _threatReportList;
        public ObservableCollection<ScanThreatReportEntity> ThreatReportList
        {
            get { return _threatReportList; }
            set { SetProperty(ref _threatReportList, value); }
        }

        private bool _selectUnSelectAll;
        /// <summary>
        /// The setter re-applies the value to every entry even when SetProperty finds it unchanged.
        /// </summary>
        public bool SelectUnSelectAll
        {
            get { return _selectUnSelectAll; }
            set { SetProperty(ref _selectUnSelectAll, value); PerformSelectUnSelectAll(); }
        }
        private bool _isDataLoadInProgress;
        public bool IsDataLoadInProgress
        {
            get { return _isDataLoadInProgress; }
            set { SetProperty(ref _isDataLoadInProgress, value); }
        }
        /// <summary>
        /// OnNavigated clears this flag when a navigation completes.
        /// </summary>
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
        public IBackendCommunicator BackendCommunicator
        {
            get { return _backendCommunicator; }
            set { SetProperty(ref _backendCommunicator, value); }
        }

        private ObservableCollection<DriveEntity> _driveEntityList;
        public ObservableCollection<DriveEntity> DriveEntityList
        {
            get { return _driveEntityList; }
            set { SetProperty(ref _driveEntityList, value); }
        }

        /// <summary>
        /// SetScanningEntityStatus shows this during progress updates and hides it on completion;
        /// ISEnable follows the same pattern.
        /// </summary>
        private bool _progressbarvisible;
        public bool ProgressVisibility
        {
            get { return _progressbarvisible; }
            set { SetProperty(ref _progressbarvisible, value); }
        }
        private bool _iSEnable;
        public bool ISEnable
        {
            get { return _iSEnable; }
            set { SetProperty(ref _iSEnable, value); }
        }
        /// <summary>
        /// OnShutdown reads this flag and resets it to false when the user declines the
        /// confirmation.
        /// </summary>
        private bool _iSShutdown;
        public bool ISShutdown
        {
            get { return _iSShutdown; }
            set { SetProperty(ref _iSShutdown, value); }
        }
        private bool _isScanningOn;
        /// <summary>
        /// RaiseScanningOnUpdateEvent runs after SetProperty regardless of its result, so every
        /// assignment publishes an event, including one that repeats the current value.
        /// </summary>
        public bool IsScanningOn
        {
            get { return _isScanningOn; }
            set { SetProperty(ref _isScanningOn, value); RaiseScanningOnUpdateEvent(); }
        }

        /// <summary>
        /// The event name published here is the same one ProcessBoolEvent matches on.
        /// </summary>
        private void RaiseScanningOnUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent()
            {
                EventName = "ScanningOnStatusUpdate",
                EventValue = IsScanningOn
            });
        }

        private bool _isScanningPaused;
        public bool IsScanningPaused
        {
            get { return _isScanningPaused; }
            set { SetProperty(ref _isScanningPaused, value); }
        }

        private TYPE_OF_SCAN _lastScanMode;
        public TYPE_OF_SCAN LastScanMode
        {
            get { return _lastScanMode; }
            // The two derived properties have no backing fields, so the setter raises their change
            // notifications explicitly.
            set { SetProperty(ref _lastScanMode, value); RaisePropertyChanged("LastScanModeDisplay"); RaisePropertyChanged("IsQuickScanMode"); }
        }

        /// <summary>
        /// Any scan type other than custom, full or quick is shown as an empty string.
        /// </summary>
        public string LastScanModeDisplay
        {
            get
            {
                switch (LastScanMode)
                {
                    case TYPE_OF_SCAN.TYPE_OF_SCAN_CUSTOM:
                        return "Custom Scan";
                    case TYPE_OF_SCAN.TYPE_OF_SCAN_FULL:
                        return "Full Scan";
                    case TYPE_OF_SCAN.TYPE_OF_SCAN_QUICK:
                        return "Quick Scan";
                    default:
                        return "";
                }
            }
        }

        private ScanStatusEntity _scanStatusEntity;
        public ScanStatusEntity ScanStatusEntity
        {
            get { return _scanStatusEntity; }
            set { SetProperty(ref _scanStatusEntity, value); }
        }

        public bool IsQuickScanMode
        {
            get { return LastScanMode == TYPE_OF_SCAN.TYPE_OF_SCAN_QUICK; ; }
        }

        /// <summary>
        /// Holds the summary shown after a scan. ResetCompletedEntityStatus replaces it with the
        /// "No scan done yet." text, and SetScanningEntityStatus fills it when a quick-mode scan
        /// completes.
        /// </summary>
        private ScanStatusEntity _quickScanCompletedEntity;
        public ScanStatusEntity QuickScanCompletedEntity
        {
            get { return _quickScanCompletedEntity; }
            set { SetProperty(ref _quickScanCompletedEntity, value); }
        }
        /// <summary>
        /// Scan start, stop, pause and resume toggle this flag; after construction GetAdvSettings
        /// decides its value.
        /// </summary>
        private bool _isEnableClean = false;
        public bool IsEnableClean
        {
            get { return _isEnableClean; }
            set { SetProperty(ref _isEnableClean, value); }
        }

        #region Commands
        public ICommand QuickScanStartCommand { get; private set; }
        public ICommand SelectCustomFileFolderForScanCommand { get; private set; }
        public ICommand StopScanCommand { get; private set; }
        public ICommand ViewDetailedReportCommand { get; private set; }
        public ICommand CleanThreatListCommand { get; private set; }
        public ICommand ShutDownPCCommand { get; private set; }

        #endregion Commands
        #region Resource Strings
        private const string ThreatViewModel_Message_PleaseSelectThreat = "ThreatViewModel_Message_PleaseSelectThreat";
        #endregion Resource Strings
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="eventAggregator">Event Aggregator</param>
        /// <param name="regionManager">Region Manager</param>
        /// <param name="backendCommunicator">Backend Communicator</param>
        /// <param name="daldaTroResourceManager">Resource Manager</param>
        /// <param name="commonPopupDialogFactory">Common Popup Factory</param>
        /// <param name="daldaTroConfiguration">DaldaTro Configuration</param>

        public USBManagerViewModel(IEventAggregator eventAggregator,
            IRegionManager regionManager,
            IBackendCommunicator backendCommunicator,
            IDaldaTroResourceManager daldaTroResourceManager,
            ICommonPopupDialogFactory commonPopupDialogFactory,
            IDaldaTroConfiguration daldaTroConfiguration)
        {
            this._backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = daldaTroResourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _regionManager = regionManager;
            _daldaTroConfiguration = daldaTroConfiguration;
            // Initialize starts a scan, so creating this view model immediately starts USB
            // scanning.
            Initialize();

        }
        #region Private Methods

        /// <summary>
        /// Initialize properties, event aggregator and commands
        /// </summary>
        void Initialize()
        {
            StopScanCommand = new DelegateCommand(OnStopScan);
            ViewDetailedReportCommand = new DelegateCommand(OnViewDetailedReport);
            // These are subscribed with Prism's defaults, so the handlers run on the publisher's
            // thread and marshal their work to the dispatcher.
            _eventAggregator.GetEvent<ScanningDataRecievedEventMessage>().Subscribe(OnScanningDataRecieved);
            _eventAggregator.GetEvent<ScanningReportDataRecievedEventMessage>().Subscribe(OnScanningReportDataRecieved);
            ResetCompletedEntityStatus();
            // The base directory is where ValidateFolderSize looks for the Quarantine folder.
            baseAssemblyPath = AppDomain.CurrentDomain.BaseDirectory;
            commandline = Environment.CommandLine;
            CleanThreatListCommand = new DelegateCommand(OnCleanThreatList);
            if (_backendCommunicator?.ThreatReportList != null && _backendCommunicator.ThreatReportList.Any())
            {
                ThreatReportList = new ObservableCollection<ScanThreatReportEntity>(_backendCommunicator.ThreatReportList);
            }
            else
            {
                ThreatReportList = new ObservableCollection<ScanThreatReportEntity>();
            }
            StartScanForQuickScan();
            GetAdvSettings();
            ShutDownPCCommand = new DelegateCommand(OnShutdown);
        }

        /// <summary>
        /// Called when clean threat data
        /// </summary>
        private async void OnCleanThreatList()
        {
            // Sends the selected threats to the backend on a background task, then removes them on
            // the captured synchronization context. Selecting nothing shows an error message and
            // leaves the list unchanged.
            try
            {
                IsDataLoadInProgress = true;
                var selectedQuarantainDataList = ThreatReportList?.Where(t => t.IsSelected == true).ToList();
                if (selectedQuarantainDataList == null || !selectedQuarantainDataList.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowErrorMessage(_resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectThreat));
                    return;
                }
                await Task.Factory.StartNew(() =>
                {
                    // The total entry count is passed as an unsigned value alongside the selected
                    // entries; for example, 2 selected out of 5 passes the 2 entries and 5.
                    _backendCommunicator.ManualUSBQuarantainData(selectedQuarantainDataList, (uint)ThreatReportList.Count);
                }).ContinueWith((t) =>
                {
                    // Rethrows the innermost exception of a failed backend call, so the removal is
                    // skipped and the await below delivers it to the catch.
                    if (t.IsFaulted)
                    {
                        throw t.Exception.GetBaseException();
                    }
                    foreach (var itemToDelete in selectedQuarantainDataList)
                    {
                        if (ThreatReportList.Contains(itemToDelete))
                        {
                            ThreatReportList.Remove(itemToDelete);
                        }
                    }
                    // Writing the remaining entries back to the backend cache means a later copy
                    // in Initialize no longer includes the quarantined ones.
                    _backendCommunicator.ThreatReportList = ThreatReportList.ToList();
                }, TaskScheduler.FromCurrentSynchronizationContext());
                IsDataLoadInProgress = false;

            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
            }
        }

        /// <summary>
        /// Runs ProcessBoolEvent on the dispatcher when one exists; any exception during processing
        /// is discarded without a message.
        /// </summary>
        void OnBoolStatusEventRecieved(BoolStatusEvent boolStatusEvent)
        {
            try
            {
                if (Application.Current?.Dispatcher != null)
                {
                    // For WPF applications
                    Application.Current.Dispatcher.Invoke(() => { ProcessBoolEvent(boolStatusEvent); });
                }
                else
                {
                    // Direct update for non-UI threads or when Dispatcher is not available
                    ProcessBoolEvent(boolStatusEvent);
                }
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// Only the "ScanningOnStatusUpdate" name is handled; events with any other name are
        /// ignored.
        /// </summary>
        void ProcessBoolEvent(BoolStatusEvent boolStatusEvent)
        {
            if (boolStatusEvent.EventName == "ScanningOnStatusUpdate")
            {
                IsScanningOn = boolStatusEvent.EventValue;
            }
        }
        /// <summary>
        /// Starts the USB scan on initialization
        /// </summary>
        void StartScanForQuickScan()
        {
            try
            {
                // The mode is set to quick so that completion fills QuickScanCompletedEntity. The
                // backend call itself receives the custom scan type, the OS-file-type condition,
                // three false flags and the process command line.
                LastScanMode = TYPE_OF_SCAN.TYPE_OF_SCAN_QUICK;
                // This must run before the backend starts, so that SetScanningEntityStatus has a
                // ScanStatusEntity to copy progress into.
                InitializeScanningEntities();
                _backendCommunicator.StartUSBScan(TYPE_OF_SCAN.TYPE_OF_SCAN_CUSTOM, ENUM_SCAN_CONDITION.ENUM_SCAN_CONDITION_OS_FILETYPE, false, false, false, commandline);
                IsEnableClean = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowErrorMessage(ex.Message);
            }
        }
        /// <summary>
        /// Called when Stop click
        /// </summary>
        void OnStopScan()
        {
            try
            {
                // After stopping, cleaning is enabled; the cancelled text is written to
                // QuickScanCompletedEntity only when the mode is custom.
                _backendCommunicator.StopUSBScan();
                IsScanningOn = false;
                IsEnableClean = true;
                if (LastScanMode == TYPE_OF_SCAN.TYPE_OF_SCAN_CUSTOM)
                {
                    QuickScanCompletedEntity.ScanStatus = "Scanning cancelled.";
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Called when View Detailed Report clicked
        /// </summary>
        void OnViewDetailedReport()
        {
            try
            {
                // Navigates the main content region to the view registered under "UCScanReport"; a
                // navigation failure is shown as an error message.
                _regionManager.RequestNavigate("MainContentRegion", "UCScanReport");
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Called when Resume scan clicked from dll
        /// </summary>
        void OnResumeScan()
        {
            try
            {
                // Resume disables cleaning and pause enables it, so cleaning is only available
                // while the scan is not running.
                _backendCommunicator.ResumeScan();
                IsScanningPaused = false;
                IsEnableClean = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowErrorMessage(ex.Message);
            }
        }
        /// <summary>
        /// Called when Pause scan clicked from dll
        /// </summary>
        void OnPauseScan()
        {
            try
            {
                _backendCommunicator.PauseScan();
                IsScanningPaused = true;
                IsEnableClean = true;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowErrorMessage(ex.Message);
            }
        }

        /// <summary>
        /// Initialize scan entities
        /// </summary>


        void InitializeScanningEntities()
        {
            // A new status entity records the start time. Setting IsScanningOn publishes the
            // scanning-on event, and the completed summary is reset.
            ScanStatusEntity = new ScanStatusEntity()
            {
                ScanStatus = "Started",
                ScanStartTime = DateTime.Now,
            };
            IsScanningOn = true;
            IsEnableClean = false;
            ResetCompletedEntityStatus();
        }

        void ResetCompletedEntityStatus()
        {
            QuickScanCompletedEntity = new ScanStatusEntity()
            {
                ScanStatus = "No scan done yet."
            };
        }
        /// <summary>
        /// Compares the quarantine folder size directly with the configured value, and a null
        /// setting converts to 0. The message divides the value by 1024 three times and rounds to
        /// two decimals, so 5368709120 is shown as 5GB.
        /// </summary>
        bool ValidateFolderSize()
        {
            var quarantinepath = baseAssemblyPath + @"\Quarantine";

            var folderDataSize = _daldaTroConfiguration.GetValue("maxLimitForQuarantineData");
            long dataSizeInGB = Convert.ToInt64(folderDataSize);
            var dirSize = Utility.GetDirSize(quarantinepath);
            if (dirSize > dataSizeInGB)
            {
                _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), $"Quarantine folder is greater than {Math.Round((((dataSizeInGB / 1024.0) / 1024.0) / 1024.0), 2)}GB. Please clean up quarantine data before starting scan.", NotificationIcon.Information);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called to load ressource strings
        /// </summary>
        void LoadResourceStrings()
        {

        }

        /// <summary>
        /// Called when navigated completely
        /// </summary>
        /// <param name="obj"></param>
        void OnNavigated(NavigationResult obj)
        {
            // Clears IsBusy once a navigation has completed.
            IsBusy = false;
        }

        /// <summary>
        /// Called when receive scanning results
        /// </summary>
        /// <param name="scanStatusEntity">Scan result Entity</param>
        void OnScanningDataRecieved(ScanStatusEntity scanStatusEntity)
        {
            // Progress messages are applied on the WPF dispatcher when one exists, and directly on
            // the calling thread otherwise.
            if (Application.Current?.Dispatcher != null)
            {
                // For WPF applications  
                Application.Current.Dispatcher.Invoke(() => { SetScanningEntityStatus(scanStatusEntity); });
            }
            else
            {
                // Direct update for non-UI threads or when Dispatcher is not available  
                SetScanningEntityStatus(scanStatusEntity);
            }
        }
        /// <summary>
        /// Called when we once results received 
        /// </summary>
        /// <param name="scanStatusEntity">Scan Result Entity</param>
        void SetScanningEntityStatus(ScanStatusEntity scanStatusEntity)
        {
            // Copies field by field into the existing ScanStatusEntity instead of replacing it, so
            // the start time set by InitializeScanningEntities is kept. This requires
            // ScanStatusEntity to be non-null.
            ScanStatusEntity.ScanPath = scanStatusEntity.ScanPath;
            ScanStatusEntity.ScanStatus = scanStatusEntity.ScanStatus;
            ScanStatusEntity.FilesCount = scanStatusEntity.FilesCount;
            ScanStatusEntity.ThreatCount = scanStatusEntity.ThreatCount;
            ScanStatusEntity.MessageId = scanStatusEntity.MessageId;
            ScanStatusEntity.Percentage = scanStatusEntity.Percentage;
            ScanStatusEntity.IsCompleted = scanStatusEntity.IsCompleted;
            // Writes the message id, percentage and file count to the configured trace listeners.
            Trace.WriteLine(ScanStatusEntity.MessageId);
            Trace.WriteLine(ScanStatusEntity.Percentage);
            Trace.WriteLine(ScanStatusEntity.FilesCount);
            if (ScanStatusEntity.IsCompleted)
            {
                if (LastScanMode == TYPE_OF_SCAN.TYPE_OF_SCAN_QUICK)
                {
                    QuickScanCompletedEntity.ScanStatus = "Scan Finished";
                    QuickScanCompletedEntity.FilesCount = scanStatusEntity.FilesCount;
                    QuickScanCompletedEntity.ThreatCount = scanStatusEntity.ThreatCount;
                }
                // On completion, the path field is overwritten with the status text and the
                // percentage is reset to 0 after being copied. Clearing IsScanningOn also
                // publishes the scanning-on event.
                ScanStatusEntity.ScanPath = scanStatusEntity.ScanStatus;
                ProgressVisibility = false;
                ISEnable = false;
                IsScanningOn = false;
                ScanStatusEntity.Percentage = 0;

            }
            else
            {
                ProgressVisibility = true;
                ISEnable = true;
            }
        }
        /// <summary>
        /// Appends each reported threat, creating the list if it is null; the add is marshalled to
        /// the dispatcher when one exists.
        /// </summary>
        void OnScanningReportDataRecieved(ScanThreatReportEntity scanThreatReportEntity)
        {
            try
            {
                if (ThreatReportList == null)
                {
                    ThreatReportList = new ObservableCollection<ScanThreatReportEntity>();
                }
                if (Application.Current?.Dispatcher != null)
                {
                    // For WPF applications
                    Application.Current.Dispatcher.Invoke(() => { ThreatReportList.Add(scanThreatReportEntity); });
                }
                else
                {
                    // Direct update for non-UI threads or when Dispatcher is not available
                    ThreatReportList.Add(scanThreatReportEntity);
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }
        #endregion Private Methods

        #region Local Variables
        /// <summary>
        /// baseAssemblyPath and commandline are both captured once in Initialize.
        /// </summary>
        String baseAssemblyPath;
        String commandline;






        public ICommand InstigateWorkCommand
        {
            get { return instigateWorkCommand; }
        }

        /// <summary>
        /// The setter raises a change notification only when the value actually changes.
        /// </summary>
        public int CurrentProgress
        {
            get { return currentProgress; }
            private set
            {
                if (currentProgress != value)
                {
                    currentProgress = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("CurrentProgress"));
                }
            }
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Copies the reported percentage into CurrentProgress.
            CurrentProgress = e.ProgressPercentage;
        }
        /// <summary>
        /// Sets IsSelected on each entry to match SelectUnSelectAll, and does nothing on a null or
        /// empty list.
        /// </summary>
        private void PerformSelectUnSelectAll()
        {
            if (ThreatReportList != null && ThreatReportList.Any())
            {
                foreach (var item in ThreatReportList)
                {
                    item.IsSelected = SelectUnSelectAll;
                }
            }
        }
        /// <summary>
        /// When ISShutdown is set, the user must confirm before the backend is told to shut down.
        /// Declining clears ISShutdown, and when the flag is not set the backend is told false.
        /// </summary>
        public void OnShutdown()
        {
            if (ISShutdown == true)
            {
                string popupTitle = "Custom Scan shutdown confirmation";
                string popupMessage = "Are you Sure you want to Shutdown machine after scan complete";
                if (_commonPopupDialogFactory.ShowConfirmationPopup(popupTitle, popupMessage, "Cancel", "OK", 440, 200))
                {
                    _backendCommunicator.ShutdownPC(true);
                }
                else
                {
                    ISShutdown = false;
                }
            }
            else
            {
                _backendCommunicator.ShutdownPC(false);
            }
        }
        public void GetAdvSettings()
        {
            // The backend fills an 11-slot array, with arraySize passed by reference. The slot for
            // EnableTechnician, indexed by its enum value, decides cleaning: 1 disables it, and
            // any other value enables it.
            int[] advSettingsStatusArray = new int[11];
            int arraySize = 11;

            _backendCommunicator.GetAdvSettings(ref arraySize, advSettingsStatusArray);
            if (advSettingsStatusArray[Convert.ToInt32(Models.Common.AdvanceSettings.EnableTechnician)] == 1)
            {
                IsEnableClean = false;
            }
            else
                IsEnableClean = true;
        }
        #endregion Local Variables
    }
}
