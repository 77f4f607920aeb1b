/*
 * Backs the send-support-report popup. The user's message is bound to ReportMsgStr, and
 * SendReportCommand collects and sends logs on a pool thread, then shows a success or failure
 * message box. The busy flag is broadcast as a DataLoaderISOn event each time it is set, and
 * sending also publishes a ModalOpenClose close event; the main diagnostics view model consumes
 * both. Validate does nothing, so the validatable base only adds change notification here.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.Models;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.Common;
using DaldaTro.Diagnostics.Models.Diagnostic;
using DaldaTro.Diagnostics.Models.Ticket;
using DaldaTro.Diagnostics.ViewModels.Base;
using DaldaTro.Diagnostics.Models.PubSubEvents;
using System.Windows.Input;
namespace DaldaTro.Diagnostics.ViewModels
{
    public class UDSendSupportReportPopupViewModel : ValidatableBindableBaseVM<UDSendSupportReportPopupViewModel>, IUDSendSupportReportPopupViewModel, INavigationAware
    {
        #region private variable definition
        private IEventAggregator _eventAggregator;
        private IMessageboxViewModel _messageboxViewModel;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;       
        private string _reportMsgStr;
        private bool _isDataLoadInProgress;
        private IRegionManager _regionManager;

        #endregion private variable definition

        #region Public Members
        public string ReportMsgStr
        {
            get { return _reportMsgStr; }
            set
            {
                SetProperty<string>(ref _reportMsgStr, value);
            }
        }

        public ICommand SendReportCommand { get; private set; }

        public bool IsDataLoadInProgress
        {
            get => _isDataLoadInProgress;
            set
            {
                SetProperty<bool>(ref _isDataLoadInProgress, value);
                // Publishes on every assignment, even when the value is unchanged, so listeners
                // always get the latest state.
                RaiseScanningOnUpdateEvent();
            }
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Returning true makes Prism navigation reuse this existing instance instead of creating a
        /// new one.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
        #endregion Public Members

        #region Constructor
        /// <summary>
        /// Instantiate the <see cref="UDSendSupportReportPopupViewModel"/> object.
        /// </summary>
        public UDSendSupportReportPopupViewModel(IEventAggregator eventAggregator,
                       
                          IMessageboxViewModel messageboxViewModel,
                           ICommonPopupDialogFactory commonPopupDialogFactory)
        {
            _eventAggregator = eventAggregator;           
            _messageboxViewModel = messageboxViewModel;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            Initialize();
        }
        #endregion Constructor

        /// <summary>
        /// Initializes the view model
        /// </summary>
        public void Initialize()
        {
            SendReportCommand = new DelegateCommand(OnSendReport);                                   
        }

        /// <summary>
        /// Has no body, so showing the popup again keeps any previous ReportMsgStr.
        /// </summary>
        public  void InitializeData()
        {
           
        }


        /// <summary>
        /// No rules are checked, so the Validate call made from SetProperty has no effect.
        /// </summary>
        public override void Validate(string propertyName = "")
        {
            // Do nothing
        }

        #region Private Command Methods

        private void OnSendReport()
        {
           
            // Setting this to true also publishes DataLoaderISOn, which turns on the main view
            // model's busy indicator.
            IsDataLoadInProgress = true;            
            // A null message becomes empty, and surrounding whitespace is removed before sending.
            var msgtxt = (_reportMsgStr ?? string.Empty).Trim();
            var msgtitle = "Report send successfully.";
            
            // Log collection and sending run on a pool thread so the UI stays responsive; the
            // continuation runs whatever the task's outcome and reports success or failure.
            System.Threading.Tasks.Task.Run(() =>
            {               
                return DaldaTro.Diagnostics.Models.Diagnostic.CollectAndSendLog.GenrateAndSendLog(msgtxt);
            }).ContinueWith(t =>
            {
                // Status is checked first, so Result is read only after a successful run and
                // cannot rethrow. Any reply other than this exact string counts as a failure.
                var sent = t.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && t.Result == "Report Sent Successfully !!!";
               
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    _messageboxViewModel.InitializeData(sent ? msgtitle : "Report could not be sent.", string.Empty);
                    var dialog = new CommonPopupDialogMessage
                    {
                        DialogRegion = "Messagebox",
                        DataContext = _messageboxViewModel,
                    };
                  
                    // Clearing the flag on the UI thread publishes DataLoaderISOn false before the
                    // result dialog appears.
                    IsDataLoadInProgress = false;
                    _commonPopupDialogFactory.ShowSearchDialog(dialog);
                });
            });
           

            // Published right after the task starts, without waiting for it, so the main view
            // model counts the popup as closed while the send is still running. With one dialog
            // open, its count drops to 0 and IsModalPopupOpen clears.
            _eventAggregator?.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "ModalOpenClose",
                EventValue = false
            });
        }

        private void RaiseScanningOnUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "DataLoaderISOn",
                EventValue = IsDataLoadInProgress
            });
        }
        #endregion Private Command Methods
    }
}
