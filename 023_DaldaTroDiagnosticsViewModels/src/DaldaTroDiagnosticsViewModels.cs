/*
 * Runs the diagnostics tool's main screen. Two commands open the send-report popup or save a log
 * file to disk, and results are shown through the shared popup dialog factory. A Prism event
 * subscription listens for status flags that other view models publish, such as the send-report
 * popup, and copies them into IsModalPopupOpen, OpenedDialogCount and IsDataLoadInProgress on the
 * UI thread. The constructor assigns the dependencies first, because Initialize builds the
 * commands from them and SubscribeEvents then starts listening.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.Models;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.Common;
using DaldaTro.Diagnostics.Models.PubSubEvents;

namespace DaldaTro.Diagnostics.ViewModels
{
    using Prism.Regions;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using static DaldaTro.Diagnostics.Models.Ticket.UdSupportReport;

    /// <summary>
    /// A view model which represents an overall diagnostics tool.
    /// </summary>
    public class DaldaTroDiagnosticsViewModels : BindableBase, IDaldaTroDiagnosticsViewModel
    {

        #region Private Variables
        private IEventAggregator _eventAggregator;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IUDSendSupportReportPopupViewModel _udSendSupportReportPopupViewModel;
        private IMessageboxViewModel _messageboxViewModel;
        private IDaldaTroResourceManager _resourceManager;
        private IRegionManager _regionManager;
        /// <summary>
        /// Number of modal dialogs currently reported open through ModalOpenClose events; it
        /// decides when IsModalPopupOpen is cleared.
        /// </summary>
        private int _openedDialogCount = 0;
        private string _reportMsgStr;
        private bool _isModalPopupOpen;
        private bool _isDataLoadInProgress;

        #endregion Private Variables

        #region Public Members

        public ICommand AddSupportReportCommand { get; private set; }

        public ICommand AddSavetoDiskCommand { get; private set; }

        public int OpenedDialogCount
        {
            get => _openedDialogCount;
            set
            {
                SetProperty<int>(ref _openedDialogCount, value);
            }
        }

        public string ReportMsgStr
        {
            get => _reportMsgStr;
            set
            {
                SetProperty<string>(ref _reportMsgStr, value);
            }
        }

        public bool IsModalPopupOpen
        {
            get => _isModalPopupOpen;
            set
            {
                SetProperty<bool>(ref _isModalPopupOpen, value);
            }
        }

        /// <summary>
        /// Set from DataLoaderISOn events, which the send-report popup publishes each time its own
        /// busy flag is assigned.
        /// </summary>
        public bool IsDataLoadInProgress
        {
            get => _isDataLoadInProgress;
            set
            {
                SetProperty<bool>(ref _isDataLoadInProgress, value);
            }
        }
        #endregion Public Members

        #region Constructor
        /// <summary>
        /// Instantiate the <see cref="DaldaTroDiagnosticsViewModels"/> object
        /// </summary>
        public DaldaTroDiagnosticsViewModels(ICommonPopupDialogFactory commonPopupDialogFactory,

                IUDSendSupportReportPopupViewModel udSendSupportReportPopupViewModel,
                IDaldaTroResourceManager resourceManager,
                IEventAggregator eventAggregator,
                IMessageboxViewModel messageboxViewModel
          )
        {
           
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _udSendSupportReportPopupViewModel = udSendSupportReportPopupViewModel;
            _resourceManager = resourceManager;
            _eventAggregator = eventAggregator;
            _messageboxViewModel = messageboxViewModel;
            Initialize();
            SubscribeEvents();
        }

        /// <summary>
        /// Initializes the view model
        /// </summary>
        public void Initialize()
        {
            AddSupportReportCommand = new DelegateCommand(OnSendReport);
            AddSavetoDiskCommand = new DelegateCommand(savereportfiletodisk);                     

        }
        #endregion

        #region Private Methods

        void SubscribeEvents()
        {
            // Every BoolStatusEventMessage reaches OnBoolStatusEventRecieved, which then filters
            // on EventName.
            this._eventAggregator.GetEvent<BoolStatusEventMessage>().Subscribe(this.OnBoolStatusEventRecieved);
        }

        /// <summary>
        /// Tracks nested modals. Each open raises the count and sets the flag, but a close clears
        /// the flag only when it ends the last open dialog. Example: with two dialogs open, the
        /// first close falls to the last branch and leaves the count at 1 with the flag still true.
        /// The next close takes the count-1 branch, which drops the count to 0 and clears the flag.
        /// </summary>
        private void OnModalOpenCloseEventMessageRecieved(bool isModalOpen)
        {
            if (isModalOpen)
            {
                OpenedDialogCount++;
                IsModalPopupOpen = isModalOpen;
            }
            else if (!isModalOpen && OpenedDialogCount == 1)
            {
                OpenedDialogCount--;
                IsModalPopupOpen = isModalOpen;                
            }
            else
            {
                OpenedDialogCount--;
            }
        }

        private void ProcessBoolEvent(BoolStatusEvent boolStatusEvent)
        {            
            // Unrecognised event names fall to the default case and are ignored, so other uses of
            // this event type leave this view model unchanged.
            switch (boolStatusEvent.EventName)
            {
                case "ModalOpenClose":
                    OnModalOpenCloseEventMessageRecieved(boolStatusEvent.EventValue);
                    break;
                case "DataLoaderISOn":
                    IsDataLoadInProgress = boolStatusEvent.EventValue;
                    break;
                default:
                    break;
            }           
        }

        private void OnBoolStatusEventRecieved(BoolStatusEvent boolStatusEvent)
        {
            // Any exception while handling a status event is swallowed here, so it never reaches
            // the publisher.
            try
            {
                // Events may be published from any thread. Dispatcher.Invoke runs the handler
                // synchronously on the UI thread so that bound properties change there. Without a
                // running WPF application, the handler runs on the publishing thread.
                if(System.Windows.Application.Current?.Dispatcher != null)
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                   {
                       ProcessBoolEvent(boolStatusEvent);
                   });
                }
                else
                {
                    ProcessBoolEvent(boolStatusEvent);
                }               
            }
            catch (Exception)
            {
            }

        }

        private void OnSaveToDisk()
        {
            try
            {

                
                    _messageboxViewModel.InitializeData("Report has been saved", _reportMsgStr);                   

                    var dialog = new CommonPopupDialogMessage
                    {
                        DialogRegion = "Messagebox",
                        DataContext = _messageboxViewModel,
                    };
                    _commonPopupDialogFactory.ShowSearchDialog(dialog);
                

            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"),
                 ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Command handler for AddSupportReportCommand. It resets the shared popup view model's
        /// data, then shows it in the UCSendReport dialog region. Any exception is shown as an
        /// error popup under the localized Generic_Error_Title.
        /// </summary>
        private void OnSendReport()
        {
            try
            {
               
                _udSendSupportReportPopupViewModel.InitializeData();
                var dialog = new CommonPopupDialogMessage
                {
                    DialogRegion = "UCSendReport",
                    DataContext = _udSendSupportReportPopupViewModel,
                };
                _commonPopupDialogFactory.ShowSearchDialog(dialog);

            }
            catch (Exception ex)
            {
                _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"),
                 ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Generates and saves the log on a pool thread, then marshals back to the UI thread; the
        /// continuation runs whether the task succeeded or failed. A non-empty result string
        /// becomes the body of the saved-report message box, while a null or empty result shows
        /// nothing.
        /// </summary>
        public void savereportfiletodisk()
        {
            Task.Run(() =>
            {
               
                return DaldaTro.Diagnostics.Models.Diagnostic.CollectAndSendLog.GenrateAndSaveLog();
            }).ContinueWith(t =>
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // A failed save shows its error instead of reading t.Result, which would
                    // rethrow it.
                    if (t.IsFaulted)
                    {
                        _commonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"),
                         t.Exception.GetBaseException().Message, NotificationIcon.Error);
                    }
                    else if(t.Result != null && t.Result.Length > 0)
                    {
                        // The returned string is shown as the message text beneath the fixed
                        // title.
                        _messageboxViewModel.InitializeData("Report has been saved", t.Result);

                        var dialog = new CommonPopupDialogMessage
                        {
                            DialogRegion = "Messagebox",
                            DataContext = _messageboxViewModel,
                        };
                        _commonPopupDialogFactory.ShowSearchDialog(dialog);
                    }

                });
            });
        }

        #endregion Private Methods
    }
}
