/*
 * Drives the screen that saves the report to disk. SaveReportCommand puts the UCDownloadingLoader
 * view into MainContentRegion and then generates and saves the log on a thread-pool task. Back on
 * the UI thread, it routes to UCDownloadSuccess with the resulting path, or to UCDownloadError.
 * IsDataLoadInProgress publishes a BoolStatusEvent named DataLoaderISOn on every set, and IsBack
 * publishes one named Isbackbutton; MainWindowViewModel copies both into its own properties. The
 * success view model is injected so the path can be handed to it directly as well as through the
 * navigation parameter.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.Diagnostic;
using DaldaTro.Diagnostics.Models.PubSubEvents;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    public class DownloadReportViewModel : ValidatableBindableBaseVM<DownloadReportViewModel>, IUCDownloadReportViewModel
    {
        #region Private variables
        private IEventAggregator _eventAggregator;
        private IRegionManager _regionManager;
        private IUCDownloadSuccessViewModel _ucdownloadSuccessViewModel;
        private bool _isDataLoadInProgress;
        private bool _isBack;
        #endregion

        #region Commands
        public ICommand SaveReportCommand { get; private set; }
        #endregion

        #region Properties
        /// <summary>
        /// Setting this publishes DataLoaderISOn with the current value even when SetProperty finds
        /// it unchanged, because the publish does not depend on SetProperty's result.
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
                RaiseScanningOnUpdateEvent();
            }
        }
        /// <summary>
        /// Follows the same pattern but publishes Isbackbutton, so MainWindowViewModel.IsBack
        /// follows this value.
        /// </summary>
        public bool IsBack
        {
            get
            {
                return _isBack;
            }
            set
            {
                SetProperty(ref _isBack, value);
                RaiseBackbuttonUpdateEvent();
            }
        }
        #endregion
        #region Region events
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion
        #region Constructor
        public DownloadReportViewModel(IEventAggregator eventAggregator, IRegionManager regionManager,
                                        IUCDownloadSuccessViewModel uCDownloadSuccessViewModel)
        {
            _eventAggregator = eventAggregator;
            _regionManager = regionManager;
            _ucdownloadSuccessViewModel = uCDownloadSuccessViewModel;
            Initialize();
        }
        #endregion
        #region Public Methods
        public override void Validate(string propertyName = "")
        {
        }
        public void Initialize()
        {

            SaveReportCommand = new DelegateCommand(OnSaveReport);
        }

        #endregion

        #region Private Methods
        private void RaiseScanningOnUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "DataLoaderISOn",
                EventValue = IsDataLoadInProgress
            });
            var isFalse = IsDataLoadInProgress;
        }
        private void RaiseBackbuttonUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "Isbackbutton",
                EventValue = IsBack
            });
            var isFalse = IsBack;
        }
        private void OnSaveReport()
        {
            try
            {
                // Created before the task starts and captured by the continuation, which fills it
                // only on success.
                NavigationParameters navigationParameters = new NavigationParameters();
               
                // The loader view goes up first so it is visible while the log is produced; the
                // navigation in the continuation replaces it.
                _regionManager.RequestNavigate("MainContentRegion", "UCDownloadingLoader");
              
                // Exceptions thrown inside the task are not caught by the surrounding try; they
                // surface through the task's status in the continuation.
                Task.Run(() => CollectAndSendLog.GenrateAndSaveLog()).
                       ContinueWith(t =>
                       {
                           Application.Current.Dispatcher.Invoke(() =>
                           {
                               // The status check comes first, so t.Result is read only on a
                               // completed task; reading Result on a faulted task would rethrow. A
                               // null or empty path counts as failure, so a returned "" leads to
                               // UCDownloadError.
                               if (t.Status == TaskStatus.RanToCompletion && !string.IsNullOrEmpty(t.Result))
                               {

                                   navigationParameters.Add("path", t.Result);
                                   _regionManager.RequestNavigate("MainContentRegion", "UCDownloadSuccess", navigationParameters);
                                   // Runs after the navigation with the same path, so the success
                                   // view model receives it both from the "path" parameter in
                                   // OnNavigatedTo and from this call.
                                   _ucdownloadSuccessViewModel.InitializeData(t.Result);
                                
                               }
                               else
                               {

                                   _regionManager.RequestNavigate("MainContentRegion", "UCDownloadError");
                               }
                           });
                       });
            }
            catch (Exception)
            {
                // Reached only by exceptions thrown on the calling thread, such as from the first
                // RequestNavigate or from scheduling the task.
                _regionManager.RequestNavigate("MainContentRegion", "UCDownloadError");
            }
        }
        #endregion
    }
}
