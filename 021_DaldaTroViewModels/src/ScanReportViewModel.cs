/*
 * Shows the threats found by scanning as a selectable list and quarantines the entries the user
 * selects. Initialize runs on load and on navigation to the view. It reads the advanced settings
 * to set IsEnable, copies the backend's ThreatReportList into a fresh bound collection and
 * subscribes to two aggregator events. New threats then arrive one at a time through
 * ScanningReportDataRecievedEventMessage. BoolStatusEventMessage carries the scanning flag, which
 * disables the clean command while a scan runs. Cleaning sends the selection to the backend,
 * removes it from the view and writes the remainder back to the backend, and every assignment of
 * IsDataLoadInProgress is published to other listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Commands;
using System.Windows.Input;
using DaldaTro.ViewModels.Base;
using DaldaTro.Interfaces.ViewModels;
using Prism.Events;
using DaldaTro.Interfaces.Services;
using DaldaTro.Models;
using DaldaTro.Models.AVModels;
using Prism.Regions;
using DaldaTro.Interfaces.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.Models.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DaldaTro.ViewModels
{
    public class ScanReportViewModel : ValidatableBindableBaseVM<ScanReportViewModel>, IScanReportViewModel, INavigationAware
    {
        #region Properties

        public ObservableCollection<ScanThreatReportEntity> ThreatReportList
        {
            get
            {
                return _threatReportList;
            }
            set
            {
                SetProperty(ref _threatReportList, value);
            }
        }

        public bool SelectUnSelectAll
        {
            get
            {
                return _selectUnSelectAll;
            }
            set
            {
                // The rows are updated on every assignment, even an unchanged one, so setting
                // false always unchecks the whole list.
                SetProperty(ref _selectUnSelectAll, value);
                PerformSelectUnSelectAll();
            }
        }

        public bool IsDataLoadInProgress
        {
            get
            {
                return _isDataLoadInProgress;
            }
            set
            {
                // Every assignment publishes a DataLoaderISOn event, even when the value did not
                // change. A successful clean assigns true, then false, then false again in
                // finally, so listeners see false twice.
                SetProperty(ref _isDataLoadInProgress, value);
                RaiseScanningOnUpdateEvent();
            }
        }

        public bool IsScanningOn
        {
            get
            {
                return _isScanningOn;
            }
            set
            {
                // Changing the flag re-queries CleanThreatListCommand, so bound controls
                // re-evaluate CanCleanThreatList and disable cleaning while a scan is on.
                SetProperty(ref _isScanningOn, value);
                (CleanThreatListCommand as DelegateCommand)?.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// False when the AutoQuarantine advanced flag equals 1 and true for any other value; only
        /// Initialize assigns it.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                return _isEnable;
            }
            set
            {
                SetProperty(ref _isEnable, value);
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the services and creates the commands; no list or subscriptions exist until
        /// Initialize runs.
        /// </summary>
        public ScanReportViewModel(IBackendCommunicator backendCommunicator, IEventAggregator eventAggregator, IDaldaTroResourceManager daldaTroResourceManager, ICommonPopupDialogFactory commonPopupDialogFactory)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = daldaTroResourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            OnLoadedCommand = new DelegateCommand(OnLoaded);
            OnUnLoadedCommand = new DelegateCommand(OnUnLoaded);
            // Giving CanCleanThreatList makes the command unavailable while IsScanningOn is true.
            CleanThreatListCommand = new DelegateCommand(OnCleanThreatList, CanCleanThreatList);
        }
        #endregion

        #region DelegateCommands

        public ICommand CleanThreatListCommand { get; private set; }

        public ICommand OnLoadedCommand { get; private set; }

        public ICommand OnUnLoadedCommand { get; private set; }

        #endregion
        #region Methods

        public override void Validate(string propertyName = "")
        {

        }

        #region Event Handlers

        private void OnLoaded()
        {
            Initialize();
        }

        private void OnUnLoaded()
        {
            SelectUnSelectAll = false;
            UnSubscribeEvents();
        }
        #endregion
        /// <summary>
        /// Runs on both Loaded and OnNavigatedTo. It reads the advanced settings, copies the
        /// backend's threat list, and subscribes to events.
        /// </summary>
        private void Initialize()
        {
            try
            {
                // The array is sized to the number of advanced flags and the count is passed by
                // ref; afterwards only the AutoQuarantine slot is read.
                int[] enableFlagSetting = new int[(int)AdvanceSettings.MAX_NO_OF_ADV_FLAG];
                int itotalFlagS = (int)AdvanceSettings.MAX_NO_OF_ADV_FLAG;
                _backendCommunicator.GetAdvSettings(ref itotalFlagS, enableFlagSetting);

                // Convert.ToInt32 of the enum member gives its underlying value, which serves as
                // the slot index.
                if (enableFlagSetting[Convert.ToInt32(AdvanceSettings.AutoQuarantine)] == 1)
                {
                    IsEnable = false;
                }
                else
                {
                    IsEnable = true;
                }
                if (_backendCommunicator?.ThreatReportList != null && _backendCommunicator.ThreatReportList.Any())
                {
                    // The items are copied into a new collection, so additions and removals in the
                    // view do not change the backend's list until OnCleanThreatList writes it
                    // back.
                    ThreatReportList = new ObservableCollection<ScanThreatReportEntity>(_backendCommunicator.ThreatReportList);
                }
                else
                {
                    // A null or an empty backend list both give an empty bound collection, so a
                    // successful Initialize never leaves the view bound to null.
                    ThreatReportList = new ObservableCollection<ScanThreatReportEntity>();
                }

                // Subscriptions are added on every Initialize. Only the report-data subscription
                // is removed in UnSubscribeEvents, which runs first so it is never held twice.
                UnSubscribeEvents();
                _eventAggregator.GetEvent<ScanningReportDataRecievedEventMessage>().Subscribe(OnScanningReportDataRecieved);
                // This view model also publishes BoolStatusEventMessage from IsDataLoadInProgress,
                // so it receives its own DataLoaderISOn events through this handler.
                _eventAggregator.GetEvent<BoolStatusEventMessage>().Subscribe(OnBoolStatusEventRecieved);
            }
            catch (Exception e)
            {
                 _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), e.Message, NotificationIcon.Error);
            }
        }

        private bool CanCleanThreatList()
        {
            return !IsScanningOn;
        }

        private async void OnCleanThreatList()
        {
            try
            {
                IsDataLoadInProgress = true;
                // The snapshot is taken before the await, so the same entries are both quarantined
                // and later removed, even if events add rows to the list in the meantime.
                var selectedQuarantainDataList = ThreatReportList?.Where(t => t.IsSelected)?.ToList();
                if (selectedQuarantainDataList == null || !selectedQuarantainDataList.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectThreat), NotificationIcon.Warning);
                    return;
                }
                // The continuation runs even when the quarantine task faults, because no
                // continuation option limits it. It rethrows that fault first, so nothing is
                // removed and the error reaches the catch below.
                await Task.Factory.StartNew(() =>
                {
                    // The backend gets the selected entries together with the count of the whole
                    // list. For example, with 2 of 5 rows selected it receives those 2 entries and
                    // the value 5.
                    _backendCommunicator.ManualQuarantainData(selectedQuarantainDataList, (uint)ThreatReportList.Count);
                }).ContinueWith(t =>
                {
                    t.GetAwaiter().GetResult();
                    // This removal runs on the synchronization context captured when the command
                    // executed, so the bound collection is changed there rather than on the
                    // quarantine task's thread.
                    foreach (var param in selectedQuarantainDataList)
                    {
                        if (ThreatReportList.Contains(param))
                        {
                            ThreatReportList.Remove(param);
                        }
                    }
                    // A new List copy is written back, so the backend and the view again hold
                    // separate collections with the same entries.
                    _backendCommunicator.ThreatReportList = ThreatReportList.ToList();
                }, TaskScheduler.FromCurrentSynchronizationContext());
                IsDataLoadInProgress = false;
                // The success text is a literal rather than a resource key, and the title reuses
                // the validation resource key.
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), "Clean successfully.", NotificationIcon.Success);
            }
            catch (Exception e)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), e.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                // Clears every row's check mark through the setter, and this also runs after the
                // no-selection warning.
                SelectUnSelectAll = false;
            }
        }

        private void PerformSelectUnSelectAll()
        {
            if (ThreatReportList != null && ThreatReportList.Any())
            {
                foreach (var param in ThreatReportList)
                {
                    param.IsSelected = SelectUnSelectAll;
                }
            }
        }

        #region INavigationAware
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Each navigation runs Initialize again, so the bound list is rebuilt from the
            // backend's list and replaces the previous collection.
            Initialize();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for every navigation request to its
            // region.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            SelectUnSelectAll = false;
            UnSubscribeEvents();
        }

        private void UnSubscribeEvents()
        {
             // Prism matches the subscription by its handler delegate, so this removes the one
             // that Initialize added with the same method.
             _eventAggregator.GetEvent<ScanningReportDataRecievedEventMessage>().Unsubscribe(OnScanningReportDataRecieved);
        }
        #endregion

        private void OnScanningReportDataRecieved(ScanThreatReportEntity scanThreatReportEntity)
        {
            try
            {
                if (ThreatReportList == null)
                {
                    ThreatReportList = new ObservableCollection<ScanThreatReportEntity>();
                }
                if (System.Windows.Application.Current?.Dispatcher != null)
                {
                    // Invoke blocks the publishing thread until the add has run on the
                    // application's dispatcher, which keeps changes to the bound collection on the
                    // UI thread. Without an Application, the add runs on the calling thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(() => ThreatReportList.Add(scanThreatReportEntity));
                }
                else
                {
                    ThreatReportList.Add(scanThreatReportEntity);
                }
            }
            catch (Exception e)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), e.Message, NotificationIcon.Error);
            }
        }

        private void OnBoolStatusEventRecieved(BoolStatusEvent boolStatusEvent)
        {
            try
            {
                if (System.Windows.Application.Current?.Dispatcher != null)
                {
                    // Uses the same dispatcher pattern as the report handler, so IsScanningOn and
                    // the command's CanExecuteChanged are raised on the UI thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(()=>ProcessBoolEvent(boolStatusEvent));
                }
                else
                {
                    ProcessBoolEvent(boolStatusEvent);
                }
            }
            catch (Exception e)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), e.Message, NotificationIcon.Error);
            }
        }

        private void ProcessBoolEvent(BoolStatusEvent boolStatusEvent)
        {
            // Only ScanningOnStatusUpdate is acted on; events with any other name, including this
            // class's own DataLoaderISOn, are ignored.
            if (boolStatusEvent.EventName == "ScanningOnStatusUpdate")
            {
                IsScanningOn = boolStatusEvent.EventValue;
            }
        }
        private void RaiseScanningOnUpdateEvent()
        {
            // The payload carries the value that SetProperty has just stored.
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent() { EventName = "DataLoaderISOn", EventValue = IsDataLoadInProgress});
        }
        #endregion
        #region Other

        private bool _selectUnSelectAll = false;
        private bool _isDataLoadInProgress = false;
        
        private ObservableCollection<ScanThreatReportEntity> _threatReportList;

        private bool _isScanningOn;
        private bool _isEnable;

        /// <summary>
        /// A resource key, looked up through the resource manager for the warning shown when no
        /// threat is selected.
        /// </summary>
        private const string ThreatViewModel_Message_PleaseSelectThreat = "ThreatViewModel_Message_PleaseSelectThreat";

        #endregion

        #region Services
        private DaldaTro.Interfaces.Services.IBackendCommunicator _backendCommunicator;
        private Prism.Events.IEventAggregator _eventAggregator;
        private IDaldaTroResourceManager _resourceManager;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        #endregion
    }
}
