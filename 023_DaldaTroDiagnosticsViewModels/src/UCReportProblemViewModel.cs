/*
 * Drives the landing screen, where the user chooses to send a problem report or save it to disk.
 * AddSupportReportCommand and AddDownloadReportCommand each set IsBack to true, which publishes
 * Isbackbutton so that MainWindowViewModel's IsBack follows. Each then navigates MainContentRegion
 * to UCSendReport or UCDownloadReport. MainWindowViewModel's back command reverses this by
 * clearing its flag and returning to UCReportProblem. A failure in either step is shown as an
 * error modal built from a resource title and the exception message.
 */
using System;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.Models.AVModels;
using DaldaTro.Diagnostics.Models.Common;
using DaldaTro.Diagnostics.Models.PubSubEvents;
using DaldaTro.Diagnostics.ViewModels.Base;

namespace DaldaTro.Diagnostics.ViewModels
{
    /// <summary>
    /// View Model of Usercontrol and includes all logic/processing
    /// </summary>
    public class UCReportProblemViewModel : ValidatableBindableBaseVM<UCReportProblemViewModel>, IUCReportProblemViewModel
    {
        #region Private variables


        private IEventAggregator _eventAggregator;
        private IUCSendReportViewModel _UCSendReportViewModel;
        private IUCDownloadReportViewModel _UCDownloadReportViewModel;
        private ICommonPopupDialogFactory _CommonPopupDialogFactory;
        private IDaldaTroResourceManager _resourceManager;
        private string _reportMsgStr;
        private bool _isBack;
        private IRegionManager _regionManager;


        #endregion

        #region Commands

        public ICommand AddSupportReportCommand
        {
            get;
            private set;
        }

        public ICommand AddDownloadReportCommand
        {
            get;
            private set;
        }


        #endregion

        #region Propeties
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

        /// <summary>
        /// The setter publishes on every assignment, even when SetProperty finds the value
        /// unchanged, so choosing an option twice sends true again.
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
        #region Constructor
        public UCReportProblemViewModel(IEventAggregator eventAggregator, IUCSendReportViewModel uCSendReportViewModel, IUCDownloadReportViewModel uCDownloadReportViewModel,
                                            ICommonPopupDialogFactory commonPopupDialogFactory, IDaldaTroResourceManager resourceManager, IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator;
            _UCSendReportViewModel = uCSendReportViewModel;
            _UCDownloadReportViewModel = uCDownloadReportViewModel;
            _CommonPopupDialogFactory = commonPopupDialogFactory;
            _resourceManager = resourceManager;
            _regionManager = regionManager;

            Initialize();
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
        #endregion
        #region Public Methods
        /// <summary>
        /// Both commands are created here, during construction, and have no CanExecute condition,
        /// so they are always enabled.
        /// </summary>
        public void Initialize()
        {
            AddSupportReportCommand = new DelegateCommand(OnSendReport);
            AddDownloadReportCommand = new DelegateCommand(OnDownloadReport);
        }

        public override void Validate(string propertyName = "")
        {

        }

        #endregion

        #region Private Methods


        private void OnSendReport()
        {
            try
            {
                // The flag is set before navigating, so the back state is published even if the
                // navigation then throws.
                IsBack = true;
                _regionManager.RequestNavigate("MainContentRegion", "UCSendReport");
            }
            catch (Exception ex)
            {
                // Shows the title that the resource manager returns for Generic_Error_Title, with
                // the exception's own message and the error icon. The exception is not rethrown,
                // so the command completes normally.
                _CommonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"),
                                            ex.Message, NotificationIcon.Error);
            }
        }
        private void OnDownloadReport()
        {
            try
            {
                // Same order as the send path: publish the back flag, then navigate to the
                // download screen.
                IsBack = true;
                _regionManager.RequestNavigate("MainContentRegion", "UCDownloadReport");
            }
            catch (Exception ex)
            {
                _CommonPopupDialogFactory.ShowModalMessage(_resourceManager.GetResourceValue("Generic_Error_Title"),
                                            ex.Message, NotificationIcon.Error);
            }
        }
        /// <summary>
        /// Publishes the current IsBack value as Isbackbutton on the shared BoolStatusEventMessage
        /// event; MainWindowViewModel's switch maps that name to its own IsBack.
        /// </summary>
        private void RaiseBackbuttonUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>().Publish(new BoolStatusEvent
            {
                EventName = "Isbackbutton",
                EventValue = IsBack
            });
            var isFalse = IsBack;
        }
        #endregion
    }
}
