/*
 * Shows the stored full-scan history as a selectable list and lets the user delete the entries
 * they choose. Each time the view loads or is navigated to, FullScanReportList is replaced with an
 * empty collection and refilled from the backend. Setting SelectUnSelectAll copies its value into
 * every entry's IsSelected flag. The flag is reset to false on unload, on navigation away and
 * after each delete attempt. A delete removes the selected entries from the bound list, passes the
 * reversed remainder to the backend and reports the outcome in a toast.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    public class ScanHistoryViewModel : ValidatableBindableBaseVM<ScanHistoryViewModel>, IScanHistoryViewModel, INavigationAware
    {
        #region Constructor
        /// <summary>
        /// Only stores the services and creates the commands; no history is fetched until OnLoaded
        /// or OnNavigatedTo runs.
        /// </summary>
        public ScanHistoryViewModel(IBackendCommunicator backendCommunicator, IEventAggregator eventAggregator, ICommonPopupDialogFactory commonPopupDialogFactory, IDaldaTroResourceManager resourceManager)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = resourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            OnLoadedCommand = new DelegateCommand(OnLoaded);
            OnUnLoadedCommand = new DelegateCommand(OnUnLoaded);
            ClearScanHistoryCommand = new DelegateCommand(ClearScanHistoryReportData);
        }
        public ICommand ClearScanHistoryCommand { get; private set; }
        #endregion
       
        #region INavigationAware
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            FullScanReportList = new ObservableCollection<FullScanReportEntity>();
            // Called without await, so navigation returns before the backend list arrives;
            // exceptions raised while fetching are handled by the fetch's own catch.
            FetchScanHistoryReportData();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance for every navigation request to its
            // region instead of creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Assigns through the property setter, so every entry's IsSelected is cleared as well,
            // not just the header flag.
            SelectUnSelectAll = false;
        }
        #endregion

        #region Properties

        private DaldaTro.Interfaces.Services.IBackendCommunicator _backendCommunicator;
        private Prism.Events.IEventAggregator _eventAggregator;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IDaldaTroResourceManager _resourceManager;

       
        public ICommand OnLoadedCommand { get; private set; }

        public ICommand OnUnLoadedCommand { get; private set; }

        private ObservableCollection<FullScanReportEntity> _fullScanReportList;
        public ObservableCollection<FullScanReportEntity> FullScanReportList
        {
            get
            {
                return _fullScanReportList;
            }
            set
            {
                SetProperty(ref _fullScanReportList, value);
            }
        }

        private bool _selectUnSelectAll = false;
        public bool SelectUnSelectAll
        {
            get
            {
                return _selectUnSelectAll;
            }
            set
            {
                // PerformSelectUnSelectAll runs even when SetProperty finds the value unchanged,
                // so assigning false again still clears every row's selection.
                SetProperty(ref _selectUnSelectAll, value);
                PerformSelectUnSelectAll();
            }
        }

        private bool _isDataLoadInProgress = false;
        /// <summary>
        /// Set to true while a delete runs and back to false on every exit path of
        /// ClearScanHistoryReportData, including the no-selection return and the finally block.
        /// </summary>
        public bool IsDataLoadInProgress
        {
            get
            {
                return _isDataLoadInProgress;
            }
            set
            {
                SetProperty(ref _isDataLoadInProgress, value);
            }
        }

        private const string ThreatViewModel_Message_PleaseSelectFolder = "ThreatViewModel_Message_PleaseSelectFolder";

        #endregion
        #region Methods

        public override void Validate(string propertyName = "")
        {

        }

        #region Event Handlers

        private void OnLoaded()
        {
            FullScanReportList = new ObservableCollection<FullScanReportEntity>();
            FetchScanHistoryReportData();
        }

        private void OnUnLoaded()
        {
            SelectUnSelectAll = false;
        }

        #endregion

        #region Other Methods
        private async Task FetchScanHistoryReportData()
        {
            try
            {

                // The empty collection is published to the binding before the backend call starts,
                // so the view shows an empty list and then sees the items appear in that same
                // collection.
                var targetReportList = new ObservableCollection<FullScanReportEntity>();
                FullScanReportList = targetReportList;
                List<FullScanReportEntity> scanHistortReportData = null;
                // The backend call runs as a separate task, and the continuation is scheduled on
                // the synchronization context current at this call, so AddRange runs on that
                // context. The continuation never inspects the first task: if the call throws, the
                // result stays null and the list stays empty.
                await Task.Factory.StartNew(() => scanHistortReportData = _backendCommunicator.ShowFullScanHistoryList()).ContinueWith(t =>
                {
                    if (scanHistortReportData != null && scanHistortReportData.Any())
                    {
                        targetReportList.AddRange(scanHistortReportData);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception e)
            {
                // Any exception that reaches here is shown as an error toast with its raw message,
                // and the list keeps whatever it already held.
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), e.Message, NotificationIcon.Error);
            }
        }

        private void PerformSelectUnSelectAll()
        {
            // If the list is null or empty nothing is touched, but the flag keeps its new value.
            if (FullScanReportList != null && FullScanReportList.Any())
            {
                foreach (var param in FullScanReportList)
                {
                    param.IsSelected = SelectUnSelectAll;
                }
            }
        }

        private async void ClearScanHistoryReportData()
        {
            try
            {
                IsDataLoadInProgress = true;
                // The selected entries are copied with ToList, so removing them from
                // FullScanReportList in the loop below does not change the sequence being
                // enumerated.
                var selectedQuarantainDataList = FullScanReportList?.Where(t => t.IsSelected)?.ToList();
                if (selectedQuarantainDataList == null || !selectedQuarantainDataList.Any())
                {
                    IsDataLoadInProgress = false;
                    // With no selection the method warns and returns, and the finally block still
                    // runs and clears the selection flag.
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue("ToolsViewModel_Message_PleaseSelectFile"), NotificationIcon.Warning);
                    return;
                }

               
                foreach (var param in selectedQuarantainDataList)
                {
                    FullScanReportList.Remove(param);
                }
                // The backend receives the remaining entries in reverse order. For example, with
                // [A, B, C, D] and B selected, the view keeps [A, C, D] and the backend is given
                // [D, C, A].
                var reverserList = FullScanReportList.ToList();
                reverserList.Reverse();
                // The view is updated before the backend is called. If that call throws, the catch
                // shows the error, but the removed entries stay out of the view until the next
                // load.
                await Task.Factory.StartNew(t =>
                {
                    _backendCommunicator.ShowUpdatedFullScanHistoryList(reverserList);
                }, TaskScheduler.FromCurrentSynchronizationContext());
                
                IsDataLoadInProgress = false;
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"),_resourceManager.GetResourceValue("ThreatViewModel_DeleteEntry_History"), NotificationIcon.Success);
            }
            catch (Exception e)
            {
                 _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), e.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                SelectUnSelectAll = false;
            }
        }

        #endregion

        #endregion
    }
}
