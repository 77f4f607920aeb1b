/*
 * Turns connection failures reported by the connection state service into user-facing error
 * notifications. Initialize subscribes to the failure event and Dispose unsubscribes from it. Each
 * failure first goes through a network check. With no network the user sees only the no-internet
 * error, unless the failure is an adapter-busy one. Otherwise the failure state picks one specific
 * message, and generic VPN failures are narrowed further by the chosen protocol and the user's
 * account type.
 */
using System;
using Foundation.Annotations;
using Foundation.Common;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.NetworkAvailability;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.UserSettings;
using Vpn.Common.Rpc;

namespace Vpn.Client.Interface.Services
{
    internal sealed class ConnectionErrorNotifier : IDisposable, IInitializable
    {
        private readonly INetworkAvailabilityChecker myNetworkAvailabilityChecker;
        private readonly IConnectionStateInfo myConnectionStateInfo;
        private readonly IErrorNotificationService myErrorNotificationService;
        private readonly IUserSettingsService myUserSettingsService;
        private readonly IUserService myUserService;

        public ConnectionErrorNotifier(
            INetworkAvailabilityChecker networkAvailabilityChecker,
            IConnectionStateInfo connectionStateInfo,
            IErrorNotificationService errorNotificationService,
            IUserSettingsService userSettingsService,
            IUserService userService)
        {
            myUserService = Check.NotNull(userService, nameof(userService));
            myUserSettingsService = Check.NotNull(userSettingsService, nameof(userSettingsService));
            myNetworkAvailabilityChecker = Check.NotNull(networkAvailabilityChecker, nameof(networkAvailabilityChecker));
            myConnectionStateInfo = Check.NotNull(connectionStateInfo, nameof(connectionStateInfo));
            myErrorNotificationService = Check.NotNull(errorNotificationService, nameof(errorNotificationService));
        }

        private INetworkAvailabilityChecker NetworkAvailabilityChecker => myNetworkAvailabilityChecker;

        private IConnectionStateInfo ConnectionStateInfo => myConnectionStateInfo;

        private IErrorNotificationService ErrorNotificationService => myErrorNotificationService;

        private IUserSettingsService UserSettingsService => myUserSettingsService;

        private IUserService UserService => myUserService;

        public void Initialize()
        {
            ConnectionStateInfo.FailedToConnect += OnFailedToConnect;
        }
        
        public void Dispose()
        {
            ConnectionStateInfo.FailedToConnect -= OnFailedToConnect;
        }

        private void OnFailedToConnect(object _, ValueEventArgs<ConnectionFailedState> args)
        {
            // AdapterBusy bypasses the network check, so a busy adapter is reported as busy even
            // when the network is down. Every other state on a down network collapses to the
            // no-internet message.
            if (NetworkAvailabilityChecker.IsNetworkAvailable || args.Value == ConnectionFailedState.AdapterBusy)
            {
                ShowConnectionError(args.Value);
            }
            else
            {
                ErrorNotificationService.ShowNoInternetConnectionError();
            }
        }

        /// <summary>
        /// Maps each failure state to exactly one notification call. The default branch throws, so
        /// a state added to the enum without a case here makes the failure handler throw instead of
        /// notifying.
        /// </summary>
        private void ShowConnectionError(ConnectionFailedState details)
        {
            switch (details)
            {
                case ConnectionFailedState.AdapterBusy:
                    ErrorNotificationService.ShowAdapterBusyError();
                    break;
                case ConnectionFailedState.AdapterDisabled:
                    ErrorNotificationService.ShowAdapterDisabledError();
                    break;
                case ConnectionFailedState.AdapterRemoved:
                    ErrorNotificationService.ShowAdapterRemovedError();
                    break;
                case ConnectionFailedState.HardwareDisabled:
                    ErrorNotificationService.ShowHardwareDisabledError();
                    break;
                case ConnectionFailedState.AdapterError:
                    ErrorNotificationService.ShowAdapterError();
                    break;
                case ConnectionFailedState.IPCollision:
                    ErrorNotificationService.ShowIpCollisionError();
                    break;
                case ConnectionFailedState.VpnFailure:
                case ConnectionFailedState.Unknown:
                    // A protocol that is set to anything other than Auto takes priority over the
                    // account check, so a user who picked a fixed protocol is pointed to protocol
                    // settings. A null protocol counts the same as Auto. Example: VpnFailure with
                    // Protocol Auto and a Free user shows the location-unavailable error. The same
                    // failure with any other user type shows the generic can't-connect message.
                    if (UserSettingsService.Protocol != null && UserSettingsService.Protocol.Value != "Auto")
                    {
                        ErrorNotificationService.ShowProtocolSettingsError();
                    }
                    else if (UserService.UserType == UserType.Free)
                    {
                        ErrorNotificationService.ShowLocationUnavailableError();
                    }
                    else
                    {
                        ErrorNotificationService.ShowCantConnect();
                    }
                    break;
                case ConnectionFailedState.TrafficExceed:
                    ErrorNotificationService.ShowTrafficExceeded();
                    break;
                // Deliberately shows nothing for this state: a connect that was called off.
                case ConnectionFailedState.Canceled:
                    break;
                default:
                    throw new NotSupportedException($"Value {details} is not supported.");
            }
        }
    }
}
