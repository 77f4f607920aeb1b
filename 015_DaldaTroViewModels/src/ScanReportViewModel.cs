/*
 * Lists the threats a scan has reported and lets the user quarantine the selected ones. Initialize
 * fills ThreatReportList from the backend communicator's cached list and subscribes to
 * ScanningReportDataRecievedEventMessage, which appends each new threat on the WPF dispatcher.
 * Initialize runs in the constructor and again on every navigation to the view, and navigating
 * away unsubscribes. Cleaning sends the selected entries to the backend on a background task. It
 * then removes them from the list on the captured synchronization context and writes the remaining
 * entries back to the backend's cache, so the next Initialize starts from that list.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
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
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// ViewModel for Scan Report View
    /// </summary>
    public class ScanReportViewModel : ValidatableBindableBaseVM<ScanReportViewModel>, IScanReportViewModel, INavigationAware
    {
        /// <summary>
        /// The backend communicator also holds the threat-list cache that Initialize reads from and
        /// OnCleanThreatList writes back to.
        /// </summary>
        IBackendCommunicator _backendCommunicator;
        IEventAggregator _eventAggregator;
        IDaldaTroResourceManager _resourceManager;
        ICommonPopupDialogFactory _commonPopupDialogFactory;

        /// <summary>
        /// Initialize replaces this with a fresh copy of the backend cache, so entries added only
        /// by events are dropped on the next navigation unless the backend cache also holds them.
        /// </summary>
        private ObservableCollection<ScanThreatReportEntity> _threatReportList;
        public ObservableCollection<ScanThreatReportEntity> ThreatReportList
        {
            get { return _threatReportList; }
            set { SetProperty(ref _threatReportList, value); }
        }

        private bool _selectUnSelectAll;
        /// <summary>
        /// PerformSelectUnSelectAll runs after SetProperty even when the value is unchanged, so
        /// setting the same value again still re-applies it to every entry.
        /// </summary>
        public bool SelectUnSelectAll
        {
            get { return _selectUnSelectAll; }
            set { SetProperty(ref _selectUnSelectAll, value); PerformSelectUnSelectAll(); }
        }

        /// <summary>
        /// OnCleanThreatList sets this for the whole operation and clears it on every exit path,
        /// including the early return and the finally block.
        /// </summary>
        private bool _isDataLoadInProgress;
        public bool IsDataLoadInProgress
        {
            get { return _isDataLoadInProgress; }
            set { SetProperty(ref _isDataLoadInProgress, value); }
        }


        #region Resource Strings
        /// <summary>
        /// This is a resource key rather than display text; the resource manager turns it into the
        /// nothing-selected message.
        /// </summary>
        private const string ThreatViewModel_Message_PleaseSelectThreat = "ThreatViewModel_Message_PleaseSelectThreat";
        #endregion Resource Strings
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="backendCommunicator">Backend Communicator</param>
        /// <param name="eventAggregator">Event Aggregator</param>
        /// <param name="daldaTroResourceManager">Resource Manager</param>
        /// <param name="commonPopupDialogFactory">Common Popup Factory</param>
        public ScanReportViewModel(IBackendCommunicator backendCommunicator,
            IEventAggregator eventAggregator,
            IDaldaTroResourceManager daldaTroResourceManager,
            ICommonPopupDialogFactory commonPopupDialogFactory)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = daldaTroResourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;

            // Initialize also runs from OnNavigatedTo, so every step in it must be safe to repeat.
            Initialize();
        }

        /// <summary>
        /// Command for clean threat list
        /// </summary>
        public ICommand CleanThreatListCommand { get; private set; }

        /// <summary>
        /// Validate property
        /// </summary>
        /// <param name="propertyName"></param>
        public override void Validate(string propertyName = "")
        {

        }

        #region Private Methods

        /// <summary>
        /// Initialize properties, event aggregator and commands
        /// </summary>
        void Initialize()
        {
            // Any failure here is shown as an error popup instead of propagating out of the
            // constructor or out of OnNavigatedTo.
            try
            {
                CleanThreatListCommand = new DelegateCommand(OnCleanThreatList);
                // The cache is copied into a new collection, so removals made here do not touch
                // the backend list until OnCleanThreatList assigns it back.
                if (_backendCommunicator?.ThreatReportList != null && _backendCommunicator.ThreatReportList.Any())
                {
                    ThreatReportList = new ObservableCollection<ScanThreatReportEntity>(_backendCommunicator.ThreatReportList);
                }
                else
                {
                    ThreatReportList = new ObservableCollection<ScanThreatReportEntity>();
                }
                // Unsubscribing before subscribing leaves a single handler after repeated
                // Initialize calls, so each published threat is added only once.
                UnSubscribeEvents();
                _eventAggregator.GetEvent<ScanningReportDataRecievedEventMessage>().Subscribe(OnScanningReportDataRecieved);
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Called when clean threat data
        /// </summary>
        private async void OnCleanThreatList()
        {
            try
            {
                IsDataLoadInProgress = true;
                // The selection is taken as a snapshot before the background call. For example, 5
                // entries with 2 selected sends those 2 entries and a count of 5.
                var selectedQuarantainDataList = ThreatReportList?.Where(t => t.IsSelected == true).ToList();
                if (selectedQuarantainDataList == null || !selectedQuarantainDataList.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectThreat), NotificationIcon.Information);
                    return;
                }
                // The backend call runs on a thread-pool task to keep the UI thread free while
                // quarantining.
                await Task.Factory.StartNew(() =>
                 {
                     _backendCommunicator.ManualQuarantainData(selectedQuarantainDataList, (uint)ThreatReportList.Count);
                 }).ContinueWith((t) =>
                 {
                     // Rethrows any exception from the backend call, so no entries are removed and
                     // the faulted continuation is caught by the catch below when awaited.
                     t.GetAwaiter().GetResult();
                     foreach (var itemToDelete in selectedQuarantainDataList)
                     {
                         // Entries that are no longer in the list are skipped rather than removed.
                         if (ThreatReportList.Contains(itemToDelete))
                         {
                             ThreatReportList.Remove(itemToDelete);
                         }
                     }
                     // Writing the remainder back to the backend cache stops quarantined entries
                     // from reappearing when Initialize copies the cache again.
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
        /// Sets IsSelected on each entry to match SelectUnSelectAll, and does nothing when the list
        /// is null or empty.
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

        #endregion Private Methods

        #region INavigationAware implementation

        /// <summary>
        /// OnNavigatedTo from view
        /// </summary>
        /// <param name="navigationContext">Navigation Context</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            Initialize();
        }

        /// <summary>
        /// IsNavigationTarget from view
        /// </summary>
        /// <param name="navigationContext">Navigation Context</param>
        /// <returns>true</returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this instance for every navigation to the view,
            // which is why OnNavigatedTo re-runs Initialize.
            return true;
        }

        /// <summary>
        /// OnNavigatedFrom from view
        /// </summary>
        /// <param name="navigationContext">Navigation Context</param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Threat events are not received while the view is away; OnNavigatedTo subscribes
            // again through Initialize.
            UnSubscribeEvents();
        }

        /// <summary>
        /// Unsubscribes from events
        /// </summary>
        void UnSubscribeEvents()
        {
            _eventAggregator.GetEvent<ScanningReportDataRecievedEventMessage>().Unsubscribe(OnScanningReportDataRecieved);
        }

        /// <summary>
        /// OnScanningDataRecieved from dll
        /// </summary>
        /// <param name="scanThreatReportEntity">Threat Entity</param>
        void OnScanningReportDataRecieved(ScanThreatReportEntity scanThreatReportEntity)
        {
            try
            {
                // Creates the list if it is still null, so the add below always has a target.
                if (ThreatReportList == null)
                {
                    ThreatReportList = new ObservableCollection<ScanThreatReportEntity>();
                }
                // With Prism's default thread option the handler runs on the publisher's thread.
                // The add is therefore marshalled synchronously onto the WPF dispatcher, because a
                // collection bound to a WPF view must be changed from the UI thread.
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
        #endregion INavigationAware implementation
    }
}
