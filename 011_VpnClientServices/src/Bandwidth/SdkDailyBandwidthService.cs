/*
 * Tracks today's traffic use and traffic limit in values opened from a data container, and raises
 * ConsumedChanged or TrafficLimitChanged when either one moves. Values come from three sources: a
 * full query of the 24-hour bandwidth service, pushed bandwidth notifications, and status-change
 * events. The query runs at construction, after a user type change, a bandwidth reset or an enable
 * toggle, and on a transition to Connected. Each value has its own lock, skips writes of an equal
 * value, and emits its event after the lock is released. Dispose detaches every handler that the
 * constructor attaches.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data.Persistence;
using Foundation.Common.Rpc.Subscription;
using Foundation.Common.Security;
using Foundation.Vpn.BandwidthLimit;
using NLog;
using Vpn.Client.Rpc;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Bandwidth
{
    internal sealed class SdkDailyBandwidthService : IDailyBandwidthService, IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Equals 524,288,000 bytes. It is used as the limit when the 24-hour query fails.
        /// </summary>
        private const long DefaultTrafficLimit = 500L * 1024 * 1024;

        /// <summary>
        /// Each value has a separate lock, so reading or writing the limit never waits on the
        /// consumed value, and the reverse.
        /// </summary>
        private readonly object _consumedLocker = new object();
        private readonly Foundation.Common.Data.Valuable<long> _consumed;

        private readonly object _trafficLimitLocker = new object();
        private readonly Foundation.Common.Data.Valuable<long> _trafficLimit;

        /// <summary>
        /// Backing delegates for the public events, which only forward add and remove to these.
        /// </summary>
        private event ValueEventHandler<long> _consumedChanged;

        private event ValueEventHandler<long> _trafficLimitChanged;

        private readonly IBandwidth24HoursService _bandwidth24HoursService;
        private readonly IBandwidthEvents _bandwidthEvents;
        private readonly IUserService _userService;
        private readonly IServiceManagement _serviceManagement;
        private readonly IBandwidthResetWatcher _bandwidthResetWatcher;
        private readonly IConnectionStateInfo _connectionStateInfo;

        public SdkDailyBandwidthService(
            IDataContainer dataContainer,
            IServiceManagement serviceManagement,
            IBandwidth24HoursService bandwidth24HoursService,
            IBandwidthEvents bandwidthEvents,
            IUserService userService,
            IBandwidthResetWatcher bandwidthResetWatcher,
            IConnectionStateInfo connectionStateInfo)
        {
            Check.NotNull(dataContainer, nameof(dataContainer));
            _serviceManagement = Check.NotNull(serviceManagement, nameof(serviceManagement));
            _bandwidth24HoursService = Check.NotNull(bandwidth24HoursService, nameof(bandwidth24HoursService));
            _bandwidthEvents = Check.NotNull(bandwidthEvents, nameof(bandwidthEvents));
            _userService = Check.NotNull(userService, nameof(userService));
            _bandwidthResetWatcher = Check.NotNull(bandwidthResetWatcher, nameof(bandwidthResetWatcher));
            _connectionStateInfo = Check.NotNull(connectionStateInfo, nameof(connectionStateInfo));
            // The two values are opened from this named container under keys derived from fixed
            // strings, so they are read back from the same slots.
            var container = dataContainer.Open("SdkDailyBandwidthService");

            _consumed = container.CreateSecureValuable(ObjectProtector.DeriveSecureString("Consumed", 16), 0L);
            _trafficLimit = container.CreateSecureValuable(ObjectProtector.DeriveSecureString("TrafficLimit", 16),
                500L * 1024 * 1024); // default value: 500MB, backend will send actual limit later

            Bandwidth24HoursService.IsEnabledChanged += HandleBandwidthEnableChanged;
            _bandwidthEvents.BandwidthNotification += HandleBandwidthNotification;
            _bandwidthEvents.BandwidthStatusChanged += HandleBandwidthStatusChanged;
            UserService.UserTypeChanged += HandleUserTypeChanged;
            _bandwidthResetWatcher.BandwidthReset += HandleBandwidthReset;
            ConnectionStateInfo.StateChanged += HandleConnectionStateChanged;
            // Handlers are attached first, then the initial query runs on the thread pool so the
            // constructor does not wait for it. The query catches its own exceptions, so this task
            // is not left faulted by a failed request.
            Task.Run(UpdateBandwidthStatus);
        }

        public event ValueEventHandler<long> ConsumedChanged
        {
            add { _consumedChanged += value; }
            remove { _consumedChanged -= value; }
        }

        public event ValueEventHandler<long> TrafficLimitChanged
        {
            add { _trafficLimitChanged += value; }
            remove { _trafficLimitChanged -= value; }
        }

        public long Consumed
        {
            get
            {
                lock (_consumedLocker)
                    return _consumed.Value;
            }
            private set
            {
                lock (_consumedLocker)
                {
                    // An equal value returns early, so no event fires. For example, two reports of
                    // 100 MB in a row raise ConsumedChanged only once.
                    if (_consumed.Value == value)
                        return;
                    _consumed.Value = value;
                }
                // Emitted outside the lock, so subscribers do not run while the lock is held.
                _consumedChanged.SafeEmit(this, value);
            }
        }

        public long TrafficLimit
        {
            get
            {
                lock (_trafficLimitLocker)
                    return _trafficLimit.Value;
            }
            // Unlike Consumed, this setter is public. External writes follow the same equality
            // check and event rule.
            set
            {
                lock (_trafficLimitLocker)
                {
                    if (_trafficLimit.Value == value)
                        return;
                    _trafficLimit.Value = value;
                }
                _trafficLimitChanged.SafeEmit(this, value);
            }
        }

        private IBandwidth24HoursService Bandwidth24HoursService => _bandwidth24HoursService;

        private IBandwidthEvents BandwidthEvents => _bandwidthEvents;

        private IUserService UserService => _userService;

        private IServiceManagement ServiceManagement => _serviceManagement;

        private IBandwidthResetWatcher BandwidthResetWatcher => _bandwidthResetWatcher;

        private IConnectionStateInfo ConnectionStateInfo => _connectionStateInfo;

        /// <summary>
        /// After this runs, no further notifications, resets or state changes reach this instance.
        /// </summary>
        public void Dispose()
        {
            Bandwidth24HoursService.IsEnabledChanged -= HandleBandwidthEnableChanged;
            BandwidthEvents.BandwidthNotification -= HandleBandwidthNotification;
            BandwidthEvents.BandwidthStatusChanged -= HandleBandwidthStatusChanged;
            UserService.UserTypeChanged -= HandleUserTypeChanged;
            BandwidthResetWatcher.BandwidthReset -= HandleBandwidthReset;
            ConnectionStateInfo.StateChanged -= HandleConnectionStateChanged;
        }

        /// <summary>
        /// On success, Consumed is set first and then TrafficLimit, and each raises its own event
        /// if its value changed. On any exception, Consumed keeps its last value and the limit
        /// falls back to the 500 MB default. For example, a limit of 1 GB followed by a failed
        /// query becomes 500 MB.
        /// </summary>
        private async Task UpdateBandwidthStatus()
        {
            try
            {
                // No cancellation token is passed, so the query cannot be cancelled from here.
                var status = await Bandwidth24HoursService.QueryBandwidthFor24Hours(default(CancellationToken));
                Consumed = status.Consumed;
                TrafficLimit = status.Limit;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, CultureInfo.InvariantCulture, "GetBandwidthStatus failed using {0}", DefaultTrafficLimit);
                TrafficLimit = DefaultTrafficLimit;
            }
        }

        private void HandleBandwidthNotification(object sender, ValueEventArgs<BandwidthNotificationData> e)
        {
            Logger.Trace(CultureInfo.InvariantCulture, "{0}({1},{2})", GetType(), "HandleBandwidthNotification", e.Value);
            // Only two notification types change state; any other type is logged and ignored.
            if (e.Value.NotificationType == BandwidthNotificationType.BandwidthLimitRemaining)
            {
                Consumed = e.Value.Traffic;
                TrafficLimit = e.Value.Limit;
            }
            else if (e.Value.NotificationType == BandwidthNotificationType.BandwidthLimitExceeded)
            {
                Consumed = e.Value.Limit;
                TrafficLimit = e.Value.Limit;
            }
        }

        /// <summary>
        /// This is async void because it is an event handler. UpdateBandwidthStatus catches its own
        /// exceptions, so nothing escapes to the event source.
        /// </summary>
        private async void HandleUserTypeChanged(object sender, ValueEventArgs<UserType> e)
        {
            Logger.Trace(CultureInfo.InvariantCulture, "{0}({1},{2})", GetType(), "HandleUserTypeChanged", e.Value);
            await UpdateBandwidthStatus();
        }

        private async void HandleBandwidthReset(object sender, EventArgs e)
        {
            Logger.Trace("HandleBandwidthReset");
            await UpdateBandwidthStatus();
        }

        private async void HandleBandwidthEnableChanged(object sender, ValueEventArgs<bool> e)
        {
            Logger.Trace("HandleBandwidthEnableChanged");
            await UpdateBandwidthStatus();
        }

        /// <summary>
        /// Only the Connected state triggers a refresh; every other state is ignored.
        /// </summary>
        private async void HandleConnectionStateChanged(object sender, ValueEventArgs<ConnectionState> e)
        {
            if (e.Value == ConnectionState.Connected)
                await UpdateBandwidthStatus();
        }

        /// <summary>
        /// A pushed status is applied directly, without a new query, and with the same order and
        /// events as a successful query.
        /// </summary>
        private void HandleBandwidthStatusChanged(object sender, ValueEventArgs<BandwidthStatus> e)
        {
            Consumed = e.Value.Consumed;
            TrafficLimit = e.Value.Limit;
        }
    }
}
