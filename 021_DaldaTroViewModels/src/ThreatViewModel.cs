/*
 * Backs a tab that lists quarantined threats and excluded folders, and lets the user recover,
 * delete or recover-and-exclude selected threats and add or remove exclusions. Each backend action
 * raises the busy flag and runs the IBackendCommunicator call on a thread-pool task started with
 * Task.Factory.StartNew. The result is applied to the bound collections in a continuation
 * scheduled on the synchronization context that was current when the action started. Every
 * assignment of the busy flag publishes a BoolStatusEvent through the event aggregator. Selection
 * state lives on the row entities, and the two select-all setters push their value onto the rows.
 * Navigating in clears the threat list and reloads exclusions; navigating out resets selections
 * and the path and shuts down the recovery scanner.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.ViewModels.Base;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace DaldaTro.ViewModels
{
    /// <summary>
    /// The ThreatViewModel class for ViewModel for the Threat Tab
    /// </summary>
    public class ThreatViewModel : ValidatableBindableBaseVM<ThreatViewModel>, IThreatViewModel, INavigationAware
    {
        #region Private Variables

        public ObservableCollection<string> Phrases { get; private set; }
        private readonly IBackendCommunicator _backendCommunicator;
        private readonly IEventAggregator _eventAggregator;
        private readonly ICommonPopupDialogFactory _commonPopupDialogFactory;
        private readonly IDaldaTroResourceManager _resourceManager;
        ICollectionView phrasesView;
        string filter;
        /// <summary>
        /// Holds the Index values the backend reports as processed; it is written by the background
        /// task in ProcessSelectedThreads and read by that method's continuation on the calling
        /// context.
        /// </summary>
        private List<int> _resultOfProcessedIndexes = new List<int>();

        private ObservableCollection<ThreatFileEntity> _filteredThreatlist;
        private ObservableCollection<ThreatFileEntity> _threatFileEntity;
        /// <summary>
        /// Receives each list read by LoadDetailsForRecover and Loadlist, the same instance that is
        /// then assigned to ThreatFileList.
        /// </summary>
        private ObservableCollection<ThreatFileEntity> _tempQuarantainDataList;
        private bool _selectUnSelectAll;
        private string _customScanFileFolderPath;
        private bool _isDataLoadInProgress;

        private bool _isEnabledSearch;

        /// <summary>
        /// Sets _isEnabledSearch variable
        /// </summary>
        public bool ISEnabledSearch
        {
            get { return _isEnabledSearch; }
            // Gates OnFilterChanged, so the search filter is attached to the view only while this
            // is true; LoadDetailsForRecover turns it on only when the loaded list has rows.
            set { SetProperty(ref _isEnabledSearch, value); }
        }
        private string _Searchtext;
        public string SearchText
        {
            get { return _Searchtext; }
            set
            {

                // Assigns and notifies unconditionally, unlike SetProperty, so setting the same
                // text again still re-runs OnFilterChanged.
                _Searchtext = value;
                RaisePropertyChanged(nameof(SearchText));
                OnFilterChanged();
            }
        }
        private bool _iSEnbaled;

        public bool ISEnbaled
        {
            get { return _iSEnbaled; }
            set
            {
                // True after construction and on navigation in or out; LoadDetailsForRecover sets
                // it false once a load reaches its row-count check.
                SetProperty(ref _iSEnbaled, value);
            }
        }
        /// <summary>
        /// Installs UserFilter on the WPF default view of the current ThreatFileList, and assigning
        /// Filter makes the view test each row against SearchText again. The default view belongs
        /// to that collection instance, so a newly assigned ThreatFileList is unfiltered until the
        /// search text next changes while search is enabled.
        /// </summary>
        private void OnFilterChanged()
        {
            if (ISEnabledSearch)
            {
                ((CollectionView)CollectionViewSource.GetDefaultView(ThreatFileList)).Filter = UserFilter;

            }
        }

        private bool _selectUnSelectAllForExclude;
        private ObservableCollection<ExcludeDataEntity> _excludeDataList;
        /// <summary>
        /// These are resource keys, not message text; each one is looked up through
        /// GetResourceValue before it is shown.
        /// </summary>
        private const string ThreatViewModel_Message_PleaseSelectThreat = "ThreatViewModel_Message_PleaseSelectThreat";
        private const string ThreatViewModel_Message_PleaseSelectFolder = "ThreatViewModel_Message_PleaseSelectFolder";
        private const string ThreatViewModel_Message_FolderAlreadyAdded = "ThreatViewModel_Message_FolderAlreadyAdded";
        #endregion

        #region Public Variables
        /// <summary>
        /// Sets _threatFileEntity variable
        /// </summary>
        public ObservableCollection<ThreatFileEntity> ThreatFileList
        {
            get { return _threatFileEntity; }
            set { SetProperty(ref _threatFileEntity, value); }
        }

        /// <summary>
        /// Sets _selectUnSelectAll variable
        /// </summary>
        public bool SelectUnSelectAll
        {
            get { return _selectUnSelectAll; }
            set
            {
                SetProperty(ref _selectUnSelectAll, value);
                // Runs on every set, even when the value is unchanged, so assigning false in a
                // finally block always clears the row selections.
                PerformSelectUnSelectAll();
            }
        }

        /// <summary>
        /// Sets _customScanFileFolderPath variable
        /// </summary>
        public string CustomScanFileFolderPath
        {
            get { return _customScanFileFolderPath; }
            // The incoming value is lowercased before storing, so callers pass string.Empty rather
            // than null to clear it.
            set { SetProperty(ref _customScanFileFolderPath, value.ToLower()); }
        }

        /// <summary>
        /// Sets _isDataLoadInProgress variable
        /// </summary>
        public bool IsDataLoadInProgress
        {
            get { return _isDataLoadInProgress; }
            set
            {
                SetProperty(ref _isDataLoadInProgress, value);
                // Publishes the busy state on every assignment, including a repeat of the same
                // value.
                RaiseScanningOnUpdateEvent();
            }
        }

        /// <summary>
        /// Constructor of the ThreatViewModel class
        /// </summary>
        public ThreatViewModel(IBackendCommunicator backendCommunicator,
                               IEventAggregator eventAggregator,
                               ICommonPopupDialogFactory commonPopupDialogFactory,
                               IDaldaTroResourceManager resourceManager)
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = resourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;

            // Commands are created here, once, before any navigation callback can use them.
            Initialize();
        }

        /// <summary>
        /// Sets LoadThreatListCommand variable
        /// </summary>
        public ICommand LoadThreatListCommand { get; private set; }

        /// <summary>
        /// Sets SelectAllThreadListCommand variable
        /// </summary>
        public ICommand SelectAllThreadListCommand { get; private set; }

        /// <summary>
        /// Sets DeleteThreadListCommand variable
        /// </summary>
        public ICommand DeleteThreadListCommand { get; private set; }

        /// <summary>
        /// Sets RecoverAndExcludeThreatListCommand variable
        /// </summary>
        public ICommand RecoverAndExcludeThreatListCommand { get; private set; }

        /// <summary>
        /// Sets RecoverThreatListCommand variable
        /// </summary>
        public ICommand RecoverThreatListCommand { get; private set; }


        /// <summary>
        /// Sets SelectCustomFileFolderForScanCommand variable
        /// </summary>
        public ICommand SelectCustomFileFolderForScanCommand { get; private set; }

        public bool SelectUnSelectAllForExclude
        {
            get { return _selectUnSelectAllForExclude; }
            set
            {
                SetProperty(ref _selectUnSelectAllForExclude, value);
                // Pushes the value onto every exclusion row, also when the same value is assigned
                // again.
                PerformSelectUnSelectAllForExclude();
            }
        }

        public ObservableCollection<ExcludeDataEntity> ExcludeDataList
        {
            get
            {
                return _excludeDataList;
            }
            set
            {
                SetProperty(ref _excludeDataList, value);
            }
        }

        public ICommand ExcludeDataCommand { get; private set; }

        public ICommand RecoverExcludeData { get; private set; }
        #endregion

        #region INavigationAware
        public ICommand ChangeCommand { get; private set; }
        #endregion

        #region Overridden functions


        /// <summary>
        /// Validate property value of the current ViewModel
        /// </summary>
        public override void Validate(string propertyName = "")
        {
            //This method is implemented from ValidatableBindableBase
        }

        #endregion

        #region INavigationAware
        /// <summary>
        /// This function runs when we navigate into this page
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Re-enables the controls that loading disables, and starts each visit with an empty
            // threat list; threats appear only after LoadThreatListCommand runs.
            ISEnbaled = true;
            
            ThreatFileList = new ObservableCollection<ThreatFileEntity>();

            // Not awaited, so the exclusion list is emptied at once and filled by the continuation
            // when the backend read finishes.
            FetchExcludeData();

            // Clears any search left from an earlier visit through the setter, so OnFilterChanged
            // runs as well.
            SearchText = "";
        }

        /// <summary>
        /// This function runs when we check which page to navigate to
        /// </summary>
        /// <param name="navigationContext"></param>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// This function runs when we navigate from this page to some other page
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            ISEnbaled = true;
            CustomScanFileFolderPath = string.Empty;
            // Each select-all setter also walks the rows, so row selections are cleared and not
            // just the check boxes; if search text is still set, only the matching threat rows are
            // cleared.
            SelectUnSelectAll = false;
            SelectUnSelectAllForExclude = false;

            // Shutdown scanning of file when user switch tab
            _backendCommunicator.ShutDownRecoveryScanner();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Initialize the required information.
        /// </summary>
        private void Initialize()
        {
            LoadThreatListCommand = new DelegateCommand(LoadDetailsForRecover);
            DeleteThreadListCommand = new DelegateCommand(DeleteThreadListForRecover);
            RecoverAndExcludeThreatListCommand = new DelegateCommand(RecoverAndExcludeThreatListForRecover);
            RecoverThreatListCommand = new DelegateCommand(RecoverThreatListForRecover);
            SelectCustomFileFolderForScanCommand = new DelegateCommand(SelectCustomFileFolderForScan);
            ExcludeDataCommand = new DelegateCommand(OnExcludeFolder);
            RecoverExcludeData = new DelegateCommand(OnRecoverForExcludeData);
            // This is the same enabled state that navigation restores; search stays off until a
            // load returns rows.
            ISEnbaled = true;
            ISEnabledSearch = false;
            // Writes the backing field directly, so neither change notification nor
            // OnFilterChanged runs during construction.
            _Searchtext = string.Empty;
        }

        /// <summary>
        /// An empty or null SearchText lets every row through; otherwise a row passes when its
        /// SpyName contains the text, ignoring case, so "jan" matches "Trojan".
        /// </summary>
        private bool UserFilter(object item)
        {

            if (String.IsNullOrEmpty(SearchText))
                return true;
            else
            {
                var customers = (item as ThreatFileEntity).SpyName.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0;

                return customers;
            }
        }

        /// <summary>
        /// This function is used to load threat files from quarantain folder.
        /// </summary>
        private async void LoadDetailsForRecover()
        {
            try
            {
                IsDataLoadInProgress = true;
                

                // The backend read runs on a thread-pool task, and the continuation replaces
                // ThreatFileList on the context captured here. GetResult rethrows a failed read
                // inside the continuation, which faults it, so the await passes the exception on
                // to the catch block.
                await Task.Factory.StartNew(() =>
                 {

                     return _tempQuarantainDataList = _backendCommunicator.GetQuarantainDataList();
                 }).ContinueWith(t =>
                 {
                     ThreatFileList = t.GetAwaiter().GetResult();
                 }, TaskScheduler.FromCurrentSynchronizationContext());

                IsDataLoadInProgress = false;
                // With no rows, an error toast is shown and search stays off; with rows, search is
                // turned on. Both paths disable ISEnbaled until the next navigation.
                if (ThreatFileList.Count == 0)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), "No Data found..", NotificationIcon.Error);
                    ISEnbaled = false;
                    ISEnabledSearch = false;
                }
                else
                {
                    ISEnbaled = false;
                    ISEnabledSearch = true;
                }

            }
            catch (Exception ex)
            {
                var msg = ex.Message;
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), msg, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                // Clears the select-all box and, through its setter, the IsSelected flag of the
                // rows, after both success and failure.
                SelectUnSelectAll = false;
            }
        }

        /// <summary>
        /// This function will perform selecta and un select all operation when user clicks on "Select/Unselect All" checkBox.
        /// </summary>
        private void PerformSelectUnSelectAll()
        {
            // With search text set, only rows matching it by the UserFilter rule are changed, so
            // hidden rows keep their selection; otherwise every row is changed.
            if (SearchText != string.Empty && SearchText != null)
            {
                // Apply the filter to the file names.
                var filteredData = ThreatFileList?.Where(a => a.SpyName.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0).ToList();

                foreach (ThreatFileEntity threatFileEntity in filteredData)
                {
                    threatFileEntity.IsSelected = SelectUnSelectAll;
                }
            }
            else
                if (ThreatFileList != null && ThreatFileList.Any())
            {
                foreach (ThreatFileEntity threatFileEntity in ThreatFileList)
                {
                    threatFileEntity.IsSelected = SelectUnSelectAll;
                }
            }

        }


        /// <summary>
        /// This function will called when user clicks on 'Delete" Button.
        /// </summary>
        private async void DeleteThreadListForRecover()
        {
            await ProcessSelectedThreads(E_RECOVER_SPYWARE_ACTION.E_ACTION_DELETE);
        }


        /// <summary>
        /// This function will called when user clicks on "Recover & Exclude" Button.
        /// </summary>
        private async void RecoverAndExcludeThreatListForRecover()
        {
            await ProcessSelectedThreads(E_RECOVER_SPYWARE_ACTION.E_ACTION_EXCLUDE_RECOVER);
            // Re-reads the exclusions after the recover-and-exclude run, so ExcludeDataList shows
            // the backend's current entries.
            await FetchExcludeData();
        }

        /// <summary>
        /// This function will called when user clicks on "Recover" Button.
        /// </summary>
        private async void RecoverThreatListForRecover()
        {
            await ProcessSelectedThreads(E_RECOVER_SPYWARE_ACTION.E_ACTION_RECOVER);
        }

        /// <summary>
        /// This function will called when user clicks on "Recover / Exclude / Delete" Button.
        /// </summary>
        private async Task ProcessSelectedThreads(E_RECOVER_SPYWARE_ACTION action)
        {
            try
            {
                IsDataLoadInProgress = true;
                // Selection is taken from every row in ThreatFileList, including rows hidden by
                // the search filter.
                List<ThreatFileEntity> selectedQuarantainDataList = ThreatFileList?.Where(t => t.IsSelected == true).ToList();
                // With nothing selected, a validation toast is shown and the method returns early;
                // the finally block still clears the busy flag and the select-all state.
                if (selectedQuarantainDataList == null || !selectedQuarantainDataList.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectThreat), NotificationIcon.Error);
                    return;
                }
                await Task.Factory.StartNew(() =>
                {

                    // The backend returns the Index values it processed, and they are kept in the
                    // field that the continuation below reads.
                    return _resultOfProcessedIndexes = _backendCommunicator.RecoverExcludeDeleteQuarantainData(selectedQuarantainDataList, action);
                }).ContinueWith(t =>
                {
                    // Rethrows a backend failure so that the await reaches the catch block.
                    t.GetAwaiter().GetResult();
                    if (_resultOfProcessedIndexes.Count != 0)
                    {
                        // Rows whose Index is in the returned list are removed, and then the
                        // remaining Index values are shifted down to close the gaps.
                        var threatRemovedFromList = ThreatFileList.Where(tf => _resultOfProcessedIndexes.Contains(tf.Index)).ToList();
                        if (threatRemovedFromList != null && threatRemovedFromList.Any())
                        {
                            foreach (var quarantainDataList in threatRemovedFromList)
                            {
                                ThreatFileList.Remove(quarantainDataList);
                            }
                        }
                        ProcessSelectedThreadsForReindex(threatRemovedFromList);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
                // After the local update the search is cleared, and Loadlist, which is not
                // awaited, reads the whole list again; its continuation replaces ThreatFileList
                // when that read finishes.
                SearchText = "";
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), "Threats processed.", NotificationIcon.Information);
                Loadlist();
                IsDataLoadInProgress = false;
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            finally
            {
                IsDataLoadInProgress = false;
                SelectUnSelectAll = false;
            }
        }

        /// <summary>
        /// Replaces ThreatFileList with a fresh backend read; the busy flag is set for the duration
        /// of the read, and a failed read is shown as an error toast.
        /// </summary>
        public async void Loadlist()
        {
            IsDataLoadInProgress = true;
            try
            {
                // Uses the same background-read pattern as LoadDetailsForRecover, but shows no
                // empty-list toast and leaves ISEnbaled and ISEnabledSearch unchanged.
                await Task.Factory.StartNew(() =>
                {

                    return _tempQuarantainDataList = _backendCommunicator.GetQuarantainDataList();
                }).ContinueWith(t =>
                {
                    ThreatFileList = t.GetAwaiter().GetResult();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
            IsDataLoadInProgress = false;
        }

        /// <summary>
        /// Reindex all '_quarantainDataList' after removing items.
        /// For Example:
        /// 
        /// before removing following items
        /// Index = 1  =========> '_quarantainDataList'
        /// Index = 2
        /// Index = 3
        /// Index = 4
        /// Index = 5
        /// 
        /// after removing 1st, 2nd and 5th items.
        /// Index = 1  =========> '_quarantainDataList'
        /// Index = 2
        /// Index = 3
        /// </summary>
        /// <param name="threatRemovedFromList"></param>
        private void ProcessSelectedThreadsForReindex(List<ThreatFileEntity> threatRemovedFromList)
        {
            // Past this check the sorted array below has at least one element.
            if (threatRemovedFromList == null || !threatRemovedFromList.Any() || ThreatFileList == null)
            {
                return;
            }
            var listSize = ThreatFileList.Count;
            var removeListSize = threatRemovedFromList.Count;


            int indexToBeCheck = 0, nextIndex = 0;
            int index = 1;
            // Removed Index values are sorted highest first, and the last element,
            // lastIndexToCheck, is the lowest one; rows at or below it need no change.
            var removeIndexInReverseOrder = threatRemovedFromList.Select(t => t.Index).OrderByDescending(t => t).Select(t => t).ToArray();
            var lastIndexToCheck = removeIndexInReverseOrder[removeIndexInReverseOrder.Length - 1];

            // indexToBeCheck is the removed value currently being passed and nextIndex the one
            // after it; int.MaxValue marks that none is left.
            if (removeIndexInReverseOrder.Length > 1)
            {
                indexToBeCheck = removeIndexInReverseOrder[0];
                nextIndex = removeIndexInReverseOrder[1];
            }
            else
            {
                indexToBeCheck = removeIndexInReverseOrder[0];
                nextIndex = int.MaxValue;
            }

            // removeListSize counts the removed values below the current row, and each row lying
            // between indexToBeCheck and the lowest removed value lowers it by one. For rows
            // running downward 6,5,4,3,2,1 with 5 and 2 removed, the rows left are 6,4,3,1 and the
            // shift starts at 2, so 6 becomes 4. At 4 the shift drops to 1, so 4 becomes 3 and 3
            // becomes 2, and at 1 the loop stops, giving 4,3,2,1.
            for (int i = 0; i < listSize; i++)
            {
                if (ThreatFileList[i].Index < indexToBeCheck && ThreatFileList[i].Index > lastIndexToCheck)
                {
                    removeListSize = removeListSize - 1;
                    indexToBeCheck = nextIndex;
                    index = index + 1;
                    // index is the array position one past nextIndex; it starts at 1, so the first
                    // step reads position 2.
                    if (index < removeIndexInReverseOrder.Count())
                    {
                        nextIndex = removeIndexInReverseOrder[index];
                    }
                    else
                    {
                        nextIndex = int.MaxValue;
                    }
                }
                // Only rows above the value being passed are shifted, by the remaining count; a
                // row at or below the lowest removed value ends the loop.
                if (ThreatFileList[i].Index > indexToBeCheck)
                {
                    ThreatFileList[i].Index = ThreatFileList[i].Index - removeListSize;
                }
                else if (ThreatFileList[i].Index <= lastIndexToCheck)
                {
                    //All the indexes in the _quarantainDataList which are less than the lastIndexToCheck should be ignored, so why breaking.
                    break;
                }
            }
            // Writes the collection object to the trace listeners.
            Trace.Write(_threatFileEntity);
        }

        /// <summary>
        /// This function is used to navigate user to scan custom file folder.
        /// </summary>
        private void SelectCustomFileFolderForScan()
        {
            try
            {
                var fileAndFolderPath = _commonPopupDialogFactory.SelectFileDialog();
                // An empty or whitespace result from the dialog leaves the current path unchanged.
                if (!string.IsNullOrWhiteSpace(fileAndFolderPath))
                {
                    CustomScanFileFolderPath = fileAndFolderPath;
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Replaces ExcludeDataList with an empty collection at once, then fills it on the calling
        /// context after ReadExcludeFolderData returns. The continuation does not inspect the task,
        /// so a failed read leaves the list empty without reaching the catch block, as does a null
        /// or empty result.
        /// </summary>
        private async Task FetchExcludeData()
        {
            try
            {
                ExcludeDataList = new ObservableCollection<ExcludeDataEntity>();
                List<ExcludeDataEntity> excludeData = null;
                await Task.Factory.StartNew(() =>
                {
                    return excludeData = _backendCommunicator.ReadExcludeFolderData();
                }).ContinueWith(t =>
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


        private void OnExcludeFolder()
        {
            try
            {
                //Create 1 Exclusion
                var excludeEntity = ExcludeDataList.Where(t => string.Equals(t.Value, CustomScanFileFolderPath, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                // The duplicate check ignores case and runs before the backend call, so a path
                // already listed is not sent again and a warning is shown instead.
                if (excludeEntity == null)
                {
                    // On a true result the row is added only to the displayed list, at the top
                    // with SpyName "Userdefined", and the list is not re-read; a false result
                    // shows the select-folder warning.
                    if (_backendCommunicator.ExcludedFolderPath(CustomScanFileFolderPath))
                    {
                        //Just for showing On Screen, Adding on Active List.
                        ExcludeDataList.Insert(0, new ExcludeDataEntity { SpyName = "Userdefined", Value = CustomScanFileFolderPath });
                    }
                    else
                    {
                        _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectFolder), NotificationIcon.Warning);
                    }
                }
                else
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_FolderAlreadyAdded), NotificationIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }

            // Runs after success, a warning or an exception alike, deselecting every exclusion row
            // and clearing the path.
            SelectUnSelectAllForExclude = false;
            CustomScanFileFolderPath = string.Empty;
        }

        private void PerformSelectUnSelectAllForExclude()
        {

            if (ExcludeDataList != null && ExcludeDataList.Any())
            {
                foreach (ExcludeDataEntity excludeDataEntity in ExcludeDataList)
                {
                    excludeDataEntity.IsSelected = SelectUnSelectAllForExclude;
                }
            }
        }

        private async void OnRecoverForExcludeData()
        {
            try
            {
                IsDataLoadInProgress = true;
                // Exclusion rows have no search filter, so every selected row is taken.
                List<ExcludeDataEntity> selectedExcludeDataList = ExcludeDataList?.Where(t => t.IsSelected == true).ToList();
                if (selectedExcludeDataList == null || !selectedExcludeDataList.Any())
                {
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Validation"), _resourceManager.GetResourceValue(ThreatViewModel_Message_PleaseSelectFolder), NotificationIcon.Warning);
                    // Returning here still runs the finally block but skips the select-all reset
                    // at the end of the method.
                    return;
                }
                await Task.Factory.StartNew(() =>
                {

                    return _backendCommunicator.RecoverExcludedFolderData(selectedExcludeDataList);
                }).ContinueWith(t =>
                {
                    // A false backend result leaves the list unchanged, and GetResult rethrows a
                    // backend failure so that the catch block shows it.
                    if (!t.GetAwaiter().GetResult())
                    {
                        return;
                    }
                    // All selected rows are removed from the list once the backend call
                    // reports success.
                    var threatRemovedFromList = ExcludeDataList.Where(tf => tf.IsSelected).ToList();
                    if (threatRemovedFromList != null && threatRemovedFromList.Any())
                    {
                        foreach (var excludeDataList in threatRemovedFromList)
                        {
                            ExcludeDataList.Remove(excludeDataList);
                        }
                    }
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
            }
            // Reached after a completed or failed call, but not after the empty-selection return.
            SelectUnSelectAllForExclude = false;
        }

        /// <summary>
        /// This function will be called when any child thread perform some task
        /// and we need to notify all MainWindow that background task is Running.
        /// MainWindow is just listening to event.
        /// </summary>
        private void RaiseScanningOnUpdateEvent()
        {
            // Subscribers receive the event name "DataLoaderISOn" paired with the current busy
            // value, once for each assignment of IsDataLoadInProgress.
            this._eventAggregator.GetEvent<DaldaTro.Models.PubSubEvents.BoolStatusEventMessage>().Publish(new BoolStatusEvent()
            {
                EventName = "DataLoaderISOn",
                EventValue = IsDataLoadInProgress
            });

            var value = IsDataLoadInProgress;
        }
        #endregion
    }
}
