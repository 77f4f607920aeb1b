/*
 * Runs the live update screen. The update command asks the backend communicator to start a live
 * update, and progress messages published as LiveUpdateFileReceivedMessage are copied into a
 * single LiveUpdateStatusEntity that the view shows. The stop command asks for confirmation before
 * telling the backend to stop. ISEnabled and ISEnabledUpdate are always assigned as opposites,
 * switching between an idle pair (false, true) and a running pair (true, false). Every assignment
 * to IsDownloadingOn publishes its value as a LiveUpdateOnStatusUpdate event, and status texts
 * come from the resource manager except two completion texts that are compared as literals.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;

namespace DaldaTro.ViewModels
{
    public class LiveUpdateViewModel : ValidatableBindableBaseVM<LiveUpdateViewModel>, ILiveUpdateViewModel, INavigationAware
    {
        #region Fields

        private IBackendCommunicator _backendCommunicator;
        private IEventAggregator _eventAggregator;
        private IDaldaTroResourceManager _resourceManager;
        private ICommonPopupDialogFactory _commonPopupDialogFactory;
        private IRegionManager _regionManager;
        private IDaldaTroConfiguration _daldaTroConfiguration;
        /// <summary>
        /// Backing field for CurrentProgress, changed only through its private setter.
        /// </summary>
        private int currentProgress;
        private bool _isDataLoadInProgress;
        private bool _isBusy;
        /// <summary>
        /// Backing field for IsDownlodingstart; set false during Initialize and true whenever a
        /// status message is applied.
        /// </summary>
        private bool _iSDownloadingstart;
        private bool _isDownloadingOn;
        /// <summary>
        /// Backing field for the IsDownloading property.
        /// </summary>
        private bool _isDownloadingCancel;
        private LiveUpdateStatusEntity _liveUpdateEntity;
        private bool _liveupdatevisbilty;
        private bool _isEnabled;
        private bool _isEnabledUpdate;



        /// <summary>
        /// Backing store returned by InstigateWorkCommand.
        /// </summary>
        public ICommand instigateWorkCommand
        {
            get;
            private set;
        }

        public ICommand StopLiveUpdateCommand
        {
            get;
            private set;
        }
        #endregion

        #region Property

        public bool IsDataLoadInProgress
        {
            get { return _isDataLoadInProgress; }
            set { SetProperty(ref _isDataLoadInProgress, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
        public IBackendCommunicator BackendCommunicator
        {
            get
            {
                return _backendCommunicator;
            }
            set
            {
                SetProperty(ref _backendCommunicator, value);
            }
        }

        public bool IsDownlodingstart
        {
            get { return _iSDownloadingstart; }
            set { SetProperty(ref _iSDownloadingstart, value); }
        }

        public bool IsDownloadingOn
        {
            get { return _isDownloadingOn; }
            set
            {
                SetProperty(ref _isDownloadingOn, value);
                // Called after SetProperty whether or not the value changed, so each assignment
                // publishes an event, even one that repeats the current value.
                RaiseLiveOnUpdateEvent();
            }
        }

        /// <summary>
        /// Publishes the current running flag as a BoolStatusEvent named LiveUpdateOnStatusUpdate,
        /// with no Data value.
        /// </summary>
        private void RaiseLiveOnUpdateEvent()
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>()
                                                     .Publish(new BoolStatusEvent
                                                     {
                                                         EventName = "LiveUpdateOnStatusUpdate",
                                                         EventValue = _isDownloadingOn
                                                     });

        }

        public bool IsDownloading
        {
            get { return _isDownloadingCancel; }
            set { SetProperty(ref _isDownloadingCancel, value); }

        }

        public LiveUpdateStatusEntity LiveUpdateEntity
        {
            get { return _liveUpdateEntity; }
            set { SetProperty(ref _liveUpdateEntity, value); }
        }

        public bool Liveupdatevisbilty
        {
            get { return _liveupdatevisbilty; }
            set { SetProperty(ref _liveupdatevisbilty, value); }
        }

        public bool ISEnabled
        {
            get { return _isEnabled; }
            set { SetProperty(ref _isEnabled, value); }
        }

        public bool ISEnabledUpdate
        {
            get { return _isEnabledUpdate; }
            set { SetProperty(ref _isEnabledUpdate, value); }
        }
        public ICommand LiveUpdateCommand { get; private set; }
        #endregion
        public LiveUpdateViewModel(IEventAggregator eventAggregator,
                                        IRegionManager regionManager,
                                        IBackendCommunicator backendCommunicator,
                                        IDaldaTroResourceManager daldaTroResourceManager,
                                        ICommonPopupDialogFactory commonPopupDialogFactory,
                                        IDaldaTroConfiguration daldaTroConfiguration
                                        )
        {
            _backendCommunicator = backendCommunicator;
            _eventAggregator = eventAggregator;
            _resourceManager = daldaTroResourceManager;
            _commonPopupDialogFactory = commonPopupDialogFactory;
            _regionManager = regionManager;
            _daldaTroConfiguration = daldaTroConfiguration;
            // Initialize uses _resourceManager and _eventAggregator, so it must run after the
            // fields are assigned.
            Initialize();

        }
        #region Private methods

        private void Initialize()
        {
            LiveUpdateCommand = new DelegateCommand(StartLiveUpdate);
            // Prism's default subscription delivers on the publisher's thread, so
            // SetLiveUpdateStatus runs on whichever thread publishes the message.
            _eventAggregator.GetEvent<LiveUpdateFileReceivedMessage>().Subscribe(SetLiveUpdateStatus);
            StopLiveUpdateCommand = new DelegateCommand(OnStopLiveUpdate);
            // Gives LiveUpdateEntity a non-null value from the start; the stop command and the
            // status handler both set its members without creating it.
            ResetCompletedEntityStatus();
            Liveupdatevisbilty = false;
            ISEnabledUpdate = true;
            ISEnabled = false;
            IsDownlodingstart = false;

        }

        private void StartLiveUpdate()
        {
            try
            {
                InitializeLiveUpdateEntities();
                // Entities are reset before the backend call so that the branch below can write to
                // LiveUpdateEntity. A return of 2 shows a warning toast and returns the screen to
                // idle with the LiveUPDateMessage text in the status fields. Any other value
                // switches to the running pair of flags.
                if (_backendCommunicator.StartLiveUpdate() == 2)
                {
                    _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), _resourceManager.GetResourceValue("LiveUPDateMessage"), NotificationIcon.Warning);
                    ISEnabled = false;
                    ISEnabledUpdate = true;
                    Liveupdatevisbilty = false;
                    IsDownloadingOn = false;
                    LiveUpdateEntity.Percentage = 0;
                    LiveUpdateEntity.FileStatus = _resourceManager.GetResourceValue("LiveUPDateMessage");
                    LiveUpdateEntity.ElapsedTime = string.Empty;
                    LiveUpdateEntity.DownloadStatus = _resourceManager.GetResourceValue("LiveUPDateMessage");
                }
                else
                {
                    ISEnabledUpdate = false;
                    ISEnabled = true;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one from the backend start, is shown as an error toast
                // with its message. Flags set before the throw keep their values, such as
                // IsDownloadingOn being true from InitializeLiveUpdateEntities.
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }

        /// <summary>
        /// Sets IsDownloadingOn true, which publishes the running event. ResetCompletedEntityStatus
        /// then replaces the entity, so the one left in LiveUpdateEntity carries the
        /// no-download-yet text rather than Started.
        /// </summary>
        private void InitializeLiveUpdateEntities()
        {
            LiveUpdateEntity = new LiveUpdateStatusEntity { DownloadStatus = "Started" };
            IsDownloadingOn = true;
            ResetCompletedEntityStatus();
        }

        private void ResetCompletedEntityStatus()
        {
            LiveUpdateEntity = new LiveUpdateStatusEntity { DownloadStatus = _resourceManager.GetResourceValue("Live_Update_No_downloadDoneyet") };
        }

        /// <summary>
        /// Bound to StopLiveUpdateCommand. A confirmed dialog resets the entity to the cancelled
        /// text, returns to the idle flags and only then calls StopLiveUpdateUI on the backend. A
        /// declined dialog keeps the running state, unless the status already shows one of the two
        /// completion texts, in which case the screen is finished as completed.
        /// </summary>
        public void OnStopLiveUpdate()
        {
            string title = _resourceManager.GetResourceValue("Live_Update Confirmation_Header");
            string message = _resourceManager.GetResourceValue("Live_Update_ConfirmationPopup");
            if (_commonPopupDialogFactory.ShowConfirmationPopup(title, message, _resourceManager.GetResourceValue("Cancel_Button_Confirmationbox"),
                 _resourceManager.GetResourceValue("Live_Update_ConfirmationPopup_OkButton"),440, 200))
            {
                LiveUpdateEntity.Percentage = 0;
                LiveUpdateEntity.FileStatus = _resourceManager.GetResourceValue("Live_Update_Downloading_Cancelled");
                LiveUpdateEntity.ElapsedTime = string.Empty;
                LiveUpdateEntity.DownloadStatus = _resourceManager.GetResourceValue("Live_Update_Downloading_Cancelled");
                ISEnabled = false;
                ISEnabledUpdate = true;
                Liveupdatevisbilty = false;
                IsDownloadingOn = false;
                LiveUpdateEntity.FilesName = _resourceManager.GetResourceValue("Live_Update_Downloading_Cancelled");
                _backendCommunicator.StopLiveUpdateUI();

            }
            else
            {
                // Exact, case-sensitive comparison with the same two literal texts that
                // SetLiveUpdateStatus checks.
                if (LiveUpdateEntity.DownloadStatus == "DaldaTro is up to date!" || LiveUpdateEntity.DownloadStatus == "Updates downloaded.")
                {
                    LiveUpdateEntity.IsCompleted = true;
                    IsDownloadingOn = false;
                    Liveupdatevisbilty = false;
                    ISEnabled = false;
                    ISEnabledUpdate = true;
                    LiveUpdateEntity.FileStatus = LiveUpdateEntity.DownloadStatus;
                }
                else
                {
                    // Reassigning true publishes the running event again.
                    IsDownloadingOn = true;
                }
            }
        }

        public override void Validate(string propertyName = "")
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
        }
        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Clears IsBusy; its signature matches a Prism navigation callback that takes a
        /// NavigationResult.
        /// </summary>
        private void OnNavigated(NavigationResult obj)
        {
            IsBusy = false;
        }

        /// <summary>
        /// With an Application and its Dispatcher present, SetLiveUpdateStatus runs through a
        /// synchronous Dispatcher.Invoke on the UI thread; otherwise it runs directly on the
        /// calling thread.
        /// </summary>
        private void OnLiveUpdateDataRecieved(LiveUpdateStatusEntity liveUpdateStatusEntity)
        {

            if (Application.Current?.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    SetLiveUpdateStatus(liveUpdateStatusEntity);
                }));
            }
            else
            {
                SetLiveUpdateStatus(liveUpdateStatusEntity);
            }
        }
        /// <summary>
        /// Copies each field of the incoming message into the existing LiveUpdateEntity instead of
        /// replacing it, so bindings keep the same object.
        /// </summary>
        private void SetLiveUpdateStatus(LiveUpdateStatusEntity liveUpdateStatus)
        {
            try
            {
                IsDownlodingstart = true;
                IsDataLoadInProgress = true;
                LiveUpdateEntity.FilesName = liveUpdateStatus.FilesName;
                LiveUpdateEntity.Percentage = liveUpdateStatus.Percentage;
                LiveUpdateEntity.TotalFilePercentage = liveUpdateStatus.TotalFilePercentage;
                LiveUpdateEntity.FileStatus = liveUpdateStatus.FileStatus;
                LiveUpdateEntity.ElapsedTime = liveUpdateStatus.ElapsedTime;
                LiveUpdateEntity.DownloadStatus = liveUpdateStatus.DownloadStatus;
                LiveUpdateEntity.IsCompleted = liveUpdateStatus.IsCompleted;
                // This value is provisional, because the branches below may overwrite it, so one
                // message can publish two events. For example, MessageId 4 with IsCompleted false
                // publishes true and then false.
                IsDownloadingOn = !LiveUpdateEntity.IsCompleted;
                LiveUpdateEntity.MessageId = liveUpdateStatus.MessageId;
                // Branch order sets priority. MessageId 4 forces the idle state first. Next, the
                // two completion texts mark the entity completed and copy DownloadStatus into
                // FileStatus. Anything else counts as an active download, with visibility on and
                // the running flags.
                if (LiveUpdateEntity.MessageId == 4)
                {
                    Liveupdatevisbilty = false;
                    IsDownloadingOn = false;
                    ISEnabled = false;
                    ISEnabledUpdate = true;
                }

                else if (LiveUpdateEntity.DownloadStatus == "DaldaTro is up to date!" || LiveUpdateEntity.DownloadStatus == "Updates downloaded.")
                {
                    LiveUpdateEntity.IsCompleted = true;
                    IsDownloadingOn = false;
                    Liveupdatevisbilty = false;
                    ISEnabled = false;
                    ISEnabledUpdate = true;
                    LiveUpdateEntity.FileStatus = LiveUpdateEntity.DownloadStatus;
                }
                else
                {
                    Liveupdatevisbilty = true;
                    ISEnabled = true;
                    ISEnabledUpdate = false;
                }
            }
            catch (Exception ex)
            {
                // A failure while copying, such as a null message, shows an error toast; flags set
                // before the throw keep their values.
                _commonPopupDialogFactory.ShowToastMessage(_resourceManager.GetResourceValue("Generic_Error_Title"), ex.Message, NotificationIcon.Error);
            }
        }
        #endregion


        #region instigate work
        public ICommand InstigateWorkCommand
        {
            get
            {
                return instigateWorkCommand;
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes; the setter is private, so
        /// ProgressChanged is the only writer.
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                return currentProgress;
            }

            private set
            {
                if (currentProgress != value)
                {
                    currentProgress = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("CurrentProgress"));
                }
            }
        }


        private void DoWork(object sender, DoWorkEventArgs e)
        {

        }

        private void ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Copies the progress percentage from the BackgroundWorker event args into
            // CurrentProgress.
            CurrentProgress = e.ProgressPercentage;
        }
        #endregion
    }
}
