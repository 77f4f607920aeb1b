/*
 * Drives the system tray icon from connection, sign-in and update-wall state. InitializeTray
 * resolves the services, hooks their events and two aggregator events, then computes the starting
 * icon state. After that, each change arrives through a handler that recomputes the affected
 * flags. ShowMenuOptions gates both connect buttons through their getters, so the two button
 * properties are re-raised whenever it is recomputed. Menu commands track the click and then
 * either call the connection service or publish aggregator events, and Dispose undoes each hookup
 * made in InitializeTray.
 */
using Foundation.Annotations;
using Foundation.Rpc.Client;
using Foundation.Tracking;
using Foundation.Vpn;
using NLog;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using ZenneBex.Executable.Views;
using Vpn.Client.Infrastructure;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Interface.Events;
using Vpn.Client.Interface.Events.MainWindow;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.UpdateWall;
using Vpn.Client.Services.VirtualLocation;

namespace ZenneBex.Executable.ViewModels
{
    /// <summary>
    /// Tray icon state for the VPN client. Menu entries appear only for a signed-in Premium user
    /// while no update wall is requested. Services are resolved in InitializeTray, not in the
    /// constructor, so the handlers and Dispose depend on InitializeTray having run first.
    /// </summary>
    public sealed class NotifyIconViewModel : ViewModelBase, IDisposable
    {
        #region Private fields

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the tokens returned by the aggregator subscriptions in InitializeTray; Dispose
        /// disposes each one to end its subscription.
        /// </summary>
        private readonly List<IDisposable> subscriptions;
        private readonly IContainerProvider containerProvider;
        /// <summary>
        /// Starts at the enum default, Visibility.Visible, and only OnApplicationExit changes it.
        /// </summary>
        private Visibility iconVisibility;
        private string notifyIconSource;
        private bool showMenuOptions;
        private bool showConnectButton;
        private bool showDisconnectButton;
        private InteractionRequest<Notification> showBalloonInteractionRequest;

        #endregion Private fields

        #region Constructors

        public NotifyIconViewModel(IContainerProvider containerProvider)
        {
            // This is the same icon the non-connected path sets, so the tray starts with the
            // not-connected look before any state event arrives.
            notifyIconSource = "notifyIcons/notifyicon-default.ico";
            this.containerProvider = Check.NotNull(containerProvider, nameof(containerProvider));
            subscriptions = new List<IDisposable>();
        }

        #endregion Constructors

        #region Properties

        public IInteractionRequest ShowBalloonInteractionRequest
        {
            get
            {
                // Created lazily on first read, usually by the view binding or by
                // OnSystemNotification.
                return showBalloonInteractionRequest ?? (showBalloonInteractionRequest = new InteractionRequest<Notification>());
            }
        }

        #region Commands

        /// <summary>
        /// Each read of a command property builds a new DelegateCommand; the view passes a
        /// UIEventDescription as the parameter, and the handlers accept it being null.
        /// </summary>
        public ICommand ExitCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(Exit);
            }
        }

        public ICommand ConnectCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(Connect);
            }
        }

        public ICommand DisconnectCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(Disconnect);
            }
        }

        public ICommand OpenSettingsCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(OpenSettings);
            }
        }

        public ICommand TrayIconClickCommand
        {
            get
            {
                return new DelegateCommand(SwitchMainWindowVisibility);
            }
        }

        #endregion Commands

        public string NotifyIconSource
        {
            get
            {
                return notifyIconSource;
            }
            set
            {
                SetProperty(ref notifyIconSource, value, nameof(NotifyIconSource));
            }
        }

        public Visibility IconVisibility
        {
            get
            {
                return iconVisibility;
            }
            set
            {
                SetProperty(ref iconVisibility, value, nameof(IconVisibility));
            }
        }

        public bool ShowMenuOptions
        {
            get
            {
                return showMenuOptions;
            }
            set
            {
                SetProperty(ref showMenuOptions, value, nameof(ShowMenuOptions));
            }
        }

        public bool ShowConnectButton
        {
            get
            {
                // The stored flag only says whether the connection state fits, and the menu gate
                // is applied at read time. For example, if a connected Premium user stops being
                // Premium, the field stays true but the getter returns false.
                return showConnectButton
                    && ShowMenuOptions;
            }
            set
            {
                SetProperty(ref showConnectButton, value, nameof(ShowConnectButton));
            }
        }

        public bool ShowDisconnectButton
        {
            get
            {
                return showDisconnectButton
                    && ShowMenuOptions;
            }
            set
            {
                SetProperty(ref showDisconnectButton, value, nameof(ShowDisconnectButton));
            }
        }

        #region Services

        private IContainerProvider ContainerProvider => containerProvider;
        private IUserService UserService { get; set; }
        private IMetaEventTracker EventTracker { get; set; }
        private INavigationService NavigationService { get; set; }
        private IConnectionStateInfo ConnectionStateInfo { get; set; }
        private IConnectionService ConnectionService { get; set; }
        private IVirtualLocationService VirtualLocationService { get; set; }
        private IUpdateWallService UpdateWallService { get; set; }

        #endregion Services

        #endregion Properties

        #region Methods

        public void InitializeTray()
        {
            // Resolution must come before the event hookups and the initial Update calls below,
            // because those read ConnectionStateInfo, UserService and UpdateWallService.
            EventTracker = ContainerProvider.Resolve<IMetaEventTracker>();
            NavigationService = ContainerProvider.Resolve<INavigationService>();
            UserService = ContainerProvider.Resolve<IUserService>();
            ConnectionService = ContainerProvider.Resolve<IConnectionService>();
            VirtualLocationService = ContainerProvider.Resolve<IVirtualLocationService>();
            UpdateWallService = ContainerProvider.Resolve<IUpdateWallService>();
            ConnectionStateInfo = ContainerProvider.Resolve<IConnectionStateInfo>();

            ConnectionStateInfo.StateChanged += OnConnectionStateChanged;
            // Seeds the buttons from the current state, because StateChanged only reports later
            // transitions.
            UpdateConnectionButtons(ConnectionStateInfo.State);

            UpdateMenuOptions();

            UserService.SignedInChanged += OnUserChanged;
            UserService.UserTypeChanged += OnUserChanged;
            UpdateWallService.UpdateWallRequested += OnUpdateWallChanged;
            UpdateWallService.UpdateWallCanceled += OnUpdateWallChanged;

            // ThreadOption.UIThread makes both handlers run on the UI thread, so the bound
            // properties they set are raised there.
            subscriptions.Add(EventAggregator.GetEvent<ApplicationExitEvent>().Subscribe(OnApplicationExit, ThreadOption.UIThread));
            subscriptions.Add(EventAggregator.GetEvent<SystemNotificationEvent>().Subscribe(OnSystemNotification, ThreadOption.UIThread));
        }

        private void OnUpdateWallChanged(object d, EventArgs e)
        {
            // Both the requested and the canceled event land here, because IsUpdateWallRequested
            // feeds into both the button and the menu calculations.
            UpdateConnectionButtons(ConnectionStateInfo.State);
            UpdateMenuOptions();
        }

        private void OnConnectionStateChanged(object d, Foundation.Common.ValueEventArgs<ConnectionState> e)
        {
            // Only Connected selects the connected icon; every other state falls back to the
            // default icon.
            NotifyIconSource = e.Value == ConnectionState.Connected
                ? "notifyIcons/icon.ico"
                : "notifyIcons/notifyicon-default.ico";

            UpdateConnectionButtons(e.Value);
        }

        private void UpdateConnectionButtons(ConnectionState d)
        {
            // A state other than Connected or Disconnected hides both buttons. Connected with an
            // update wall requested also gives false for both.
            ShowDisconnectButton = d == ConnectionState.Connected && !UpdateWallService.IsUpdateWallRequested;
            ShowConnectButton = d == ConnectionState.Disconnected && !UpdateWallService.IsUpdateWallRequested;
        }

        private void OnUserChanged(object d, EventArgs e)
        {
            UpdateMenuOptions();
        }

        private void UpdateMenuOptions()
        {
            ShowMenuOptions = UserService.SignedIn && UserService.UserType == UserType.Premium && !UpdateWallService.IsUpdateWallRequested;
            // The button getters depend on ShowMenuOptions, so their bindings are told to re-read
            // even when their backing fields did not change.
            RaisePropertyChanged(nameof(ShowConnectButton));
            RaisePropertyChanged(nameof(ShowDisconnectButton));
        }

        private void Exit(UIEventDescription description)
        {
            Logger.Trace(
                CultureInfo.InvariantCulture,
                "Commanded to exit application from {0}",
                description?.Placement);

            TrackUserInteraction(description);
            // This view model also subscribes to this event, so publishing it reaches
            // OnApplicationExit and collapses the icon.
            EventAggregator.GetEvent<ApplicationExitEvent>().Publish();
        }

        private void Connect(UIEventDescription description)
        {
            TrackUserInteraction(description);

            try
            {
                // Uses whatever location the virtual location service holds as current at the
                // moment of the click.
                ConnectionService.ConnectAsync(VirtualLocationService.CurrentLocation, VpnConnectionReason.UI);
            }
            catch (ServiceCommunicationException)
            {
                Logger.Error(
                    CultureInfo.InvariantCulture,
                    "Could not connect from {0} because user is not signed in.",
                    description?.Placement);
            }
        }

        private void Disconnect(UIEventDescription description)
        {
            TrackUserInteraction(description);

            try
            {
                ConnectionService.DisconnectAsync(VpnConnectionReason.UI);
            }
            catch (ServiceCommunicationException)
            {
                Logger.Error(
                    CultureInfo.InvariantCulture,
                    "Could not disconnect from {0} because user is not signed in.",
                    description?.Placement);
            }
        }

        private void OpenSettings(UIEventDescription d)
        {
            TrackUserInteraction(d);

            // Navigates first, so the main window already shows the settings view when the
            // activate event brings it forward.
            NavigationService.NavigateTo<SettingsView>();
            EventAggregator.GetEvent<ShowAndActivateMainWindowEvent>().Publish();
        }

        private void SwitchMainWindowVisibility()
        {
            EventAggregator.GetEvent<SwitchMainWindowVisibilityEvent>().Publish();
        }

        private void OnApplicationExit()
        {
            IconVisibility = Visibility.Collapsed;
        }

        private void TrackUserInteraction(UIEventDescription d)
        {
            // Clicks without a description are not tracked. EventTracker is also null-checked,
            // since it stays unset until InitializeTray runs.
            if (d == null)
            {
                return;
            }

            var trackable = d.CreateUIClickEvent();
            EventTracker?.Track(trackable);
        }

        /// <summary>
        /// The cast in the body holds because the property getter only ever creates an
        /// InteractionRequest&lt;Notification&gt;. Reading the property also creates the request if
        /// the view has not bound it yet.
        /// </summary>
        private void OnSystemNotification(Notification d)
        {
            ((InteractionRequest<Notification>)ShowBalloonInteractionRequest).Raise(d);
        }

        public void Dispose()
        {
            // Removes the same handlers InitializeTray attached, so the services stop referencing
            // this view model.
            ConnectionStateInfo.StateChanged -= OnConnectionStateChanged;
            UserService.SignedInChanged -= OnUserChanged;
            UserService.UserTypeChanged -= OnUserChanged;
            UpdateWallService.UpdateWallRequested -= OnUpdateWallChanged;
            UpdateWallService.UpdateWallCanceled -= OnUpdateWallChanged;
            subscriptions.ForEach(disposable => disposable.Dispose());
        }

        #endregion
    }
}
