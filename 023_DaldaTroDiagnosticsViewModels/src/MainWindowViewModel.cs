/*
 * Holds the main window's shared state and keeps it in step with the screens shown in
 * MainContentRegion. The constructor stores its services, creates BacktomainCommand and subscribes
 * to BoolStatusEventMessage. Each incoming event is moved onto the UI thread and routed by name:
 * ModalOpenClose adjusts the open-dialog count and the modal flag, DataLoaderISOn sets
 * IsDataLoadInProgress, and Isbackbutton sets IsBack. The screen view models publish these names,
 * so their loader and back-button flags reach the properties here.
 */
using Prism.Events;
using Prism.Mvvm;
using Prism.Regions;
using System;
using System.Windows;
using System.Windows.Input;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.PubSubEvents;
using Prism.Commands;

namespace DaldaTro.Diagnostics.ViewModels
{
    /// <summary>
    /// View model for MainWindow
    /// </summary>
    public class MainWindowViewModel : BindableBase, IMainWindowViewModel
    {

        #region Private variables & References
        private IEventAggregator _eventAggregator;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IUDSendSupportReportPopupViewModel _udSendSupportReportPopupViewModel;
        private IMessageboxViewModel _messageboxViewModel;
        private IDaldaTroResourceManager _resourceManager;
        private IRegionManager _regionManager;

        /// <summary>
        /// Counts open modal dialogs so that IsModalPopupOpen is cleared only when the last one
        /// closes.
        /// </summary>
        private int _openedDialogCount;
        private string _reportMsgStr;
        private bool _isModalPopupOpen;
        private bool _isDataLoadInProgress;
        private bool _isBack;
        #endregion

        #region Commands

        public ICommand AddSupportReportCommand
        {
            get;
            private set;
        }
        public ICommand AddSavetoDiskCommand
        {
            get;
            private set;
        }
        public ICommand BacktomainCommand
        {
            get;
            private set;
        }

        #endregion

        #region Properties
        public int OpenedDialogCount
        {
            get
            {
                return _openedDialogCount;
            }
            set
            {
                SetProperty(ref _openedDialogCount, value);
            }
        }
        public string ReportMsgStr
        {
            get
            {
                return _reportMsgStr;

            }
            set
            {
                SetProperty(ref _reportMsgStr, value);
            }
        }
        public bool IsModalPopupOpen
        {
            get
            {
                return _isModalPopupOpen;
            }
            set
            {
                SetProperty(ref _isModalPopupOpen, value);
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
                SetProperty(ref _isDataLoadInProgress, value);
            }
        }
        /// <summary>
        /// Unlike the screen view models, this setter publishes nothing, so setting IsBack here
        /// never sends an Isbackbutton event back out.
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
            }
        }
        #endregion
        #region Constructor
        public MainWindowViewModel(ICommonPopupDialogFactory commonPopupDialogFactory,
                                    IUDSendSupportReportPopupViewModel udSendSupportReportPopupViewModel,
                                    IDaldaTroResourceManager resourceManager,
                                    IEventAggregator eventAggregator, IMessageboxViewModel messageboxViewModel, IRegionManager regionManager)
        {
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _udSendSupportReportPopupViewModel = udSendSupportReportPopupViewModel;
            _resourceManager = resourceManager;
            _eventAggregator = eventAggregator;
            _messageboxViewModel = messageboxViewModel;
            _regionManager = regionManager;
            Initialize();
            SubscribeEvents();
        }
        #endregion

        public void Initialize()
        {


            BacktomainCommand = new DelegateCommand(Onbackbutton);
        }

        /// <summary>
        /// Clears the back flag here and returns MainContentRegion to UCReportProblem, whose
        /// commands set the flag to true again when the user picks send or download.
        /// </summary>
        private void Onbackbutton()
        {
            IsBack = false;
            _regionManager.RequestNavigate("MainContentRegion", "UCReportProblem");
        }
        private void SubscribeEvents()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Subscribe(OnBoolStatusEventRecieved);
        }

        /// <summary>
        /// Trace starting from zero: an open gives 1 and sets the flag, and a second open gives 2.
        /// A close at 2 takes the last branch and gives 1, with the flag still set. The next close,
        /// at exactly 1, gives 0 and clears the flag.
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
        /// <summary>
        /// Names are matched exactly and case-sensitively; a name that no case lists is ignored.
        /// </summary>
        private void ProcessBoolEvent(BoolStatusEvent boolStatusEvent)
        {

            switch (boolStatusEvent.EventName)
            {
                case "ModalOpenClose":
                    OnModalOpenCloseEventMessageRecieved(boolStatusEvent.EventValue);

                    break;
                case "DataLoaderISOn":
                    IsDataLoadInProgress = boolStatusEvent.EventValue;
                    break;
                case "Isbackbutton":
                    IsBack = boolStatusEvent.EventValue;
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Dispatcher.Invoke runs the handler synchronously on the UI thread, so bound properties
        /// change there even when a worker thread publishes the event. With no Application.Current,
        /// as outside a running WPF application, the event is handled on the calling thread.
        /// </summary>
        private void OnBoolStatusEventRecieved(BoolStatusEvent boolStatusEvent)
        {
            // Any exception from dispatching or from the handlers is caught and discarded, so it
            // never reaches the publisher.
            try
            {
                if (Application.Current?.Dispatcher != null)
                {
                    Application.Current.Dispatcher.Invoke(delegate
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
    }
}
