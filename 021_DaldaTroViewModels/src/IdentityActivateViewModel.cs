/*
 * Collects a first and last name and enrolls them as an identity through the elite backend, then
 * switches the main content region to the identity view. The submit command validates both names
 * and reads the backend status on a worker thread to get the login that enrollment needs. On
 * success it stores the returned value as the identity URL and marks the identity state open. A
 * validation failure, a failed enrollment or any thrown exception ends in an error toast, and
 * IsBusy brackets the whole attempt. Navigating to and from this view publishes a back-button
 * visibility event tagged with this view's name.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DaldaTro.Interfaces.Common;
using DaldaTro.Interfaces.Services;
using DaldaTro.Interfaces.ViewModels;
using DaldaTro.Models;
using DaldaTro.Models.AVModels;
using DaldaTro.Models.Common;
using DaldaTro.Models.PubSubEvents;
using DaldaTro.ViewModels.Base;
using DaldaTro.ViewModels.Service;

namespace DaldaTro.ViewModels
{
    public class IdentityActivateViewModel : ValidatableBindableBaseVM<IdentityActivateViewModel>,IIdentityActivateViewModel, INavigationAware
    {
        #region Properties
        private bool _isBusy;
        readonly IEventAggregator _eventAggregator;
        readonly IIdentityService _identityService;
        readonly IEliteBackend _eliteBackend;
        readonly IRegionManager _regionManager;
        /// <summary>
        /// Starts as an empty toast so bindings have an object before any message is shown.
        /// </summary>
        private ToastMessageContent _toastMessage = new ToastMessageContent();
        public ToastMessageContent ToastMessage
        {
            get { return _toastMessage; }
            set { SetProperty(ref _toastMessage, value); }
        }
        private string _firstName;
        public string FirstName { get { return _firstName; } set { SetProperty(ref _firstName, value); } }
        private string _lastName;
        public string LastName { get { return _lastName; } set { SetProperty(ref _lastName, value); } }
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }
        #endregion
        #region Commands
        /// <summary>
        /// The getter builds a fresh DelegateCommand on each read. It has no can-execute check, so
        /// submission is always allowed and ValidateInput does the gating.
        /// </summary>
        public ICommand SubmitCommand => new DelegateCommand(OnSubmitCommand);
        #endregion
        #region Constructor
        public IdentityActivateViewModel(IEventAggregator eventAggregator, IIdentityService identityService, IEliteBackend eliteBackend, IRegionManager regionManager)
        {
            _eventAggregator = eventAggregator;
            _identityService = identityService;
            _eliteBackend = eliteBackend;
            _regionManager = regionManager;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Returning true lets Prism reuse this instance for every navigation request to the view.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Sets the back-button flag to false when leaving; the Data value carries this view's
            // name along with the flag.
            _eventAggregator.GetEvent<BoolStatusEventMessage>()
                                  .Publish(new BoolStatusEvent
                                  {
                                      EventName = "IsBackButtonVisible",
                                      EventValue = false,
                                      Data = "UCIdentityActivate"
                                  });
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            _eventAggregator.GetEvent<BoolStatusEventMessage>()
                                 .Publish(new BoolStatusEvent
                                 {
                                     EventName = "IsBackButtonVisible",
                                     EventValue = true,
                                     Data = "UCIdentityActivate"
                                 });
        }
        public override void Validate(string propertyName = "")
        {
        }
        /// <summary>
        /// Assigns a new ToastMessageContent rather than changing fields on the current one, so the
        /// change is raised through this view model's ToastMessage property.
        /// </summary>
        public void ShowToastMessage(string title, NotificationIcon notificationIcon)
        {
            ToastMessage = new ToastMessageContent { Icon = notificationIcon, Title = title };
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Checks run in order and stop at the first failure, so with both names blank only the
        /// first-name toast appears. Whitespace-only names count as empty.
        /// </summary>
        private bool ValidateInput()
        {
            if (string.IsNullOrWhiteSpace(FirstName))
            {
                ShowToastMessage("First name cannot be empty", NotificationIcon.Error);
                return false;
            }

            if (string.IsNullOrWhiteSpace(LastName))
            {
                ShowToastMessage("Last name cannot be empty", NotificationIcon.Error);
                return false;
            }
            return true;
        }
        private async void OnSubmitCommand()
        {
            // Set before validation so the busy flag covers the whole attempt; the finally block
            // clears it on every path, including an early validation failure and an exception.
            IsBusy = true;
            try
            {

                if (ValidateInput())
                {

                    // Both backend calls run on the thread pool and are awaited in sequence,
                    // because enrollment takes the Login from the second item of the status
                    // result.
                    var status = await Task.Run(() => { return _eliteBackend.Status(); });

                    var result = await Task.Run(() => { return _eliteBackend.IdentityEnroll(FirstName, LastName, status.Item2.Login); });
                    // A null result and a false first item are handled the same way, as a failed
                    // enrollment.
                    if (result != null && result.Item1)
                    {
                        // The identity URL and the Open state are both set before navigation is
                        // requested.
                        _identityService.SetIdentityUrl(result.Item2);
                        _identityService.State = IdentityState.Open;
                        _regionManager.RequestNavigate("MainContentRegion", "UCIdentity");
                    }
                    else
                    {
                        ShowToastMessage("Enrollment failed, try again later", NotificationIcon.Error);
                    }


                }
            }
            catch (Exception)
            {
                // This is an async void handler, so any exception from the backend calls is caught
                // here and shown as a generic toast.
                ShowToastMessage("Something went wrong, try again later", NotificationIcon.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
