/*
 * Chooses the first screen for the main navigation region from the update-wall, sign-in and
 * premium state, and may start an automatic connection in the background. Execute checks these in
 * order: an update wall comes before everything else, then a signed-out user gets login, then a
 * premium user gets the home screen and any other signed-in user gets the no-license screen. The
 * constructor subscribes to subscription changes, so after launch the same sign-in and premium
 * rules re-route the main region whenever those change. This lasts until Dispose removes the
 * handler.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;

using NLog;

using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Services.ConnectOnAppLaunch;
using Vpn.Client.Services.FirstRun;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.UpdateWall;
using Vpn.Client.Services.UserSettings;

using Foundation.Annotations;

namespace ZenneBex.Executable.Launcher.Strategies
{
    internal sealed class DefaultAppLaunchStrategy : IAppLaunchStrategy, IDisposable
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
        
        private readonly INavigationService _navigationService;
        private readonly ISubscriptionService _subscriptionService;
        private readonly IUpdateWallService _updateWallService;
        private readonly IFirstRunService _firstRunService;
        private readonly IUserSettingsService _userSettingsService;
        private readonly IConnectOnAppStartService _connectOnAppStartService;

        public DefaultAppLaunchStrategy(
            INavigationService navigationService,
            ISubscriptionService subscriptionService,
            IUpdateWallService updateWallService,
            IFirstRunService firstRunService,
            IUserSettingsService userSettingsService,
            IConnectOnAppStartService connectOnAppStartService)
        {
            _navigationService = Check.NotNull(navigationService, nameof(navigationService));
            _subscriptionService = Check.NotNull(subscriptionService, nameof(subscriptionService));
            _updateWallService = Check.NotNull(updateWallService, nameof(updateWallService));
            _firstRunService = Check.NotNull(firstRunService, nameof(firstRunService));
            _userSettingsService = Check.NotNull(userSettingsService, nameof(userSettingsService));
            _connectOnAppStartService = Check.NotNull(connectOnAppStartService, nameof(connectOnAppStartService));

            // The handler is attached at construction rather than in Execute, so changes reported
            // before Execute also navigate. The service keeps a reference to this instance through
            // the handler until Dispose detaches it.
            SubscriptionService.SubscriptionInfoChanged += OnSubscriptionInfoChanged;
        }

        private INavigationService NavigationService => _navigationService;
        private ISubscriptionService SubscriptionService => _subscriptionService;
        private IUpdateWallService UpdateWallService => _updateWallService;
        private IFirstRunService FirstRunService => _firstRunService;
        private IUserSettingsService UserSettingsService => _userSettingsService;
        private IConnectOnAppStartService ConnectOnAppStartService => _connectOnAppStartService;

        public void Execute()
        {
            if (UpdateWallService.IsUpdateWallRequested)
            {
                // Open update wall
                NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN,
                                           Constants.MODULENAME_HOMESCREENSELECTION);
            }
            else
            {
                if (!SubscriptionService.SubscriptionInfo.IsSignedIn)
                {
                    // Open login
                    NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN,
                                               Constants.MODULENAME_LOGIN);
                }
                else
                {
                    if (SubscriptionService.SubscriptionInfo.IsPremium)
                    {
                        // Auto-connect is only considered for a signed-in premium user with no
                        // update wall. The setting's Value is read on the calling thread before
                        // the background task is started.
                        if (UserSettingsService.AutoConnectOnStartup.Value)
                        {
                            // Connect
                            _ = Task.Run(async () =>
                            {
                                // The first-run check runs inside the background task. After a new
                                // installation, or on the first start after an update, no
                                // connection is attempted and only a log entry is written.
                                if (FirstRunService.FirstRun || FirstRunService.FirstRunAfterUpdate)
                                {
                                    _logger.Info(CultureInfo.InvariantCulture, "Connect prohibited after a new installation or first start after an update.");
                                }
                                else
                                {
                                    // The task returned by Task.Run is discarded, so Execute
                                    // neither waits for the connection nor sees its outcome.
                                    // ConfigureAwait(false) lets the continuation run on any
                                    // thread-pool thread.
                                    await ConnectOnAppStartService.Connect().ConfigureAwait(false);
                                }
                            });
                        }

                        // Open home screen
                        NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN,
                                                   Constants.MODULENAME_HOMESCREEN);
                    }
                    else
                    {
                        // This branch covers a user who is signed in but not premium. The
                        // no-license screen is shown, and auto-connect is never attempted here,
                        // whatever the user setting says.
                        NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN,
                                                   Constants.MODULENAME_NOLICENSE);
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the sign-in and premium part of the launch decision each time the
        /// subscription service raises a change. Unlike Execute, it ignores the update wall and
        /// never starts a connection.
        /// </summary>
        private void OnSubscriptionInfoChanged(object d, SubscriptionChangedEventArgs e)
        {
            // Other kinds of change leave the current screen as it is. For example, a premium user
            // who signs out is sent to login, and a signed-in user who stops being premium is sent
            // to the no-license screen.
            if (e.IsSignedInChanged || e.IsUserTypeChanged)
            {
                if (!SubscriptionService.SubscriptionInfo.IsSignedIn)
                {
                    NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN,
                                               Constants.MODULENAME_LOGIN);
                }
                else
                {
                    if (SubscriptionService.SubscriptionInfo.IsPremium)
                    {
                        NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN,
                                                   Constants.MODULENAME_HOMESCREEN);
                    }
                    else
                    {
                        NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN,
                                                   Constants.MODULENAME_NOLICENSE);
                    }
                }
            }
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            // Detaches the handler added in the constructor, so later subscription changes no
            // longer navigate through this instance.
            SubscriptionService.SubscriptionInfoChanged -= OnSubscriptionInfoChanged;
        }
    }
}
