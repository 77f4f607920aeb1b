/*
 * Drives the send-report screen, where the user types a description of the problem and uploads it
 * with the collected log. SendReportCommand is enabled only while ReportMsgStr holds text that is
 * not all whitespace. Executing it raises the loader flag and sends the trimmed text on a
 * thread-pool task. Back on the UI thread, it clears the flag and navigates MainContentRegion to
 * UCSendSuccess or UCSendError. IsDataLoadInProgress and IsBack publish BoolStatusEvent messages
 * on every set, so MainWindowViewModel copies their values.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.Diagnostic;
using DaldaTro.Diagnostics.Models.PubSubEvents;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    public class SendReportViewModel : ValidatableBindableBaseVM<SendReportViewModel>, IUCSendReportViewModel
    {
        #region Private variables
        private IEventAggregator _eventAggregator;
        private IMessageboxViewModel _messageboxViewModel;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private string _reportMsgStr;
        private bool _isDataLoadInProgress;
        private bool _isBack;
        private bool _iSEnabledSend;
        private IRegionManager _regionManager;
        #endregion
        #region Properties
        public string ReportMsgStr
        {
            get
            {
                return _reportMsgStr;
            }
            set
            {
                SetProperty(ref _reportMsgStr, value);
                // Re-evaluating CanExecute on every edit keeps the send button's enabled state in
                // step with the text; the null-conditional skips the call while the command does
                // not exist yet.
                SendReportCommand?.RaiseCanExecuteChanged();
            }
        }
        #endregion
        #region Commands
        public DelegateCommand SendReportCommand { get; private set; }
        #endregion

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

        /// <summary>
        /// Its setter only raises PropertyChanged; no event is published for it.
        /// </summary>
        public bool ISEnabledSend
        {
            get
            {
                return _iSEnabledSend;
            }
            set
            {
                SetProperty(ref _iSEnabledSend, value);

            }
        }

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
        public SendReportViewModel(IEventAggregator eventAggregator, IMessageboxViewModel messageboxViewModel, ICommonPopupDialogFactory commonPopupDialogFactory,
            IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator;
            _messageboxViewModel = messageboxViewModel;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _regionManager = regionManager;
            Initialize();
        }
        #endregion
        #region Public methods
        public void Initialize()
        {

            // Set on the field directly, so no change notification is raised for this first value.
            _iSEnabledSend = true;

            SendReportCommand = new DelegateCommand(OnSendReport,Cansendreport);
        }

        /// <summary>
        /// Null, empty and whitespace-only text all disable sending; for example, "   " gives false
        /// and " a " gives true.
        /// </summary>
        private bool Cansendreport()
        {
            return !string.IsNullOrWhiteSpace(ReportMsgStr);
        }

        public void InitializeData()
        {

        }
        public override void Validate(string propertyName = "")
        {
        }
        #endregion
        #region Private methods
        private void OnSendReport()
        {
            try
            {
                // This check is separate from CanExecute because calling Execute on a
                // DelegateCommand from code does not consult CanExecute. A null message goes
                // straight to UCSendError without starting the task.
                if (_reportMsgStr != null)
                {
                    // Publishes DataLoaderISOn as true, so the main window's IsDataLoadInProgress
                    // turns on before the upload begins.
                    IsDataLoadInProgress = true;
                    // Trimming into a local fixes the text at this moment, so later edits to
                    // ReportMsgStr do not change what the task sends. For example, "  disk full "
                    // is sent as "disk full".
                    string msgtxt = _reportMsgStr.Trim();
                    Task.Run(() => CollectAndSendLog.GenrateAndSendLog(msgtxt)).
                       ContinueWith(t =>
                       {
                           Application.Current.Dispatcher.Invoke(() =>
                           {
                               // The loader is cleared; the success screen shows only when the
                               // upload reported success, else the error screen.
                               IsDataLoadInProgress = false;
                               // The status check comes first, so t.Result is read only on a
                               // completed task. Success needs an exact, case-sensitive match with
                               // this text; any other returned string, or a faulted or cancelled
                               // task, selects UCSendError.
                               _regionManager.RequestNavigate("MainContentRegion", t.Status == TaskStatus.RanToCompletion && t.Result == "Report Sent Successfully !!!" ? "UCSendSuccess" : "UCSendError");
                           });
                       });
                }
                else
                {
                    _regionManager.RequestNavigate("MainContentRegion", "UCSendError");
                }

            }
            catch (Exception)
            {
                // Covers only exceptions thrown on the calling thread, such as from setting the
                // loader flag, trimming or scheduling the task.
                _regionManager.RequestNavigate("MainContentRegion", "UCSendError");
            }
        }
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
        /// <summary>
        /// Publishes the current ISEnabledSend under the name IsEnabled. Then, if sending was
        /// disabled and a message exists, it sets the field back to true without raising
        /// PropertyChanged.
        /// </summary>
        private void RaiseIsEnableUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "IsEnabled",
                EventValue = ISEnabledSend
            });
            if (!ISEnabledSend && ReportMsgStr != null)
                _iSEnabledSend = true;

        }
        #endregion
    }
}
