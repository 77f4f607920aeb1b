/*
 * Raises BandwidthReset when a reached bandwidth limit should have reset, or when the user becomes
 * premium. Limit state arrives from bandwidth notifications, status-change events, and a one-off
 * 24-hour query started by the constructor; the last two share HandleBandwidthStatus. A
 * limit-reached report arms one timer to fire after the reported remaining time and then every
 * minute, any other report disarms it, and each tick raises BandwidthReset.
 */
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Rpc.Subscription;
using Foundation.Vpn.BandwidthLimit;
using NLog;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Vpn.Client.Services.Subscription;
using ILogger = NLog.ILogger;

namespace Vpn.Client.Services.Bandwidth
{
    /// <summary>
    /// Listens for <see cref="BandwidthNotification"/> and attempt to periodically ping
    /// service that queries bandwidth until the limit is reset, when the limit is reset raise event so
    /// shell can be updated.
    /// </summary>
    internal sealed class BandwidthResetWatcher : IBandwidthResetWatcher, IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Repeat interval after the first tick; ticks keep coming every minute until StopTimer is
        /// called.
        /// </summary>
        private static readonly TimeSpan TimerPeriod = TimeSpan.FromMinutes(1d);
        private readonly Timer _timer;
        /// <summary>
        /// Set only by StartTimer and StopTimer, and read only when the user turns premium.
        /// </summary>
        private bool _isTimerRunning;

        private readonly IBandwidthEvents _bandwidthEvents;
        private readonly IBandwidth24HoursService _bandwidth24HoursService;
        private readonly IUserService _userService;

        public BandwidthResetWatcher(IBandwidthEvents bandwidthEvents, IBandwidth24HoursService bandwidth24HoursService, IUserService userService)
        {
            _bandwidthEvents = Check.NotNull(bandwidthEvents, nameof(bandwidthEvents));
            _bandwidth24HoursService = Check.NotNull(bandwidth24HoursService, nameof(bandwidth24HoursService));
            _userService = Check.NotNull(userService, nameof(userService));

            // Created disarmed, with infinite due time and period, so nothing ticks until a
            // limit-reached report arms it.
            _timer = new Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
            BandwidthEvents.BandwidthNotification += HandleBandwidthNotification;
            BandwidthEvents.BandwidthStatusChanged += HandleBandwidthStatusChanged;
            UserService.UserTypeChanged += HandleUserTypeChanged;

            // Check if the bandwidth has been reset since opening the app
            Task.Run(CheckBandwidthAsync);
        }

        public event EventHandler BandwidthReset;

        private IBandwidthEvents BandwidthEvents => _bandwidthEvents;
        private IBandwidth24HoursService Bandwidth24HoursService => _bandwidth24HoursService;
        private IUserService UserService => _userService;

        public void Dispose()
        {
            // Handlers are removed before the timer is disposed, so these events can no longer
            // call Change on a disposed timer.
            BandwidthEvents.BandwidthNotification -= HandleBandwidthNotification;
            BandwidthEvents.BandwidthStatusChanged -= HandleBandwidthStatusChanged;
            UserService.UserTypeChanged -= HandleUserTypeChanged;
            _timer.Dispose();
        }

        private void StartTimer(TimeSpan dueTime)
        {
            // Re-arming replaces any earlier schedule: with 90 minutes remaining, BandwidthReset
            // fires at 90, 91, 92 minutes and so on; a zero dueTime fires at once.
            _timer.Change(dueTime, TimerPeriod);
            _isTimerRunning = true;
        }

        private void StopTimer()
        {
            _timer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            _isTimerRunning = false;
        }

        /// <summary>
        /// Timer callbacks run on a thread-pool thread, so BandwidthReset subscribers are called
        /// there.
        /// </summary>
        private void OnTimerTick(object state)
        {
            BandwidthReset.SafeInvoke(this, EventArgs.Empty);
        }

        private void HandleBandwidthNotification(object sender, ValueEventArgs<BandwidthNotificationData> e)
        {
            Logger.Trace(CultureInfo.InvariantCulture, "{0}: {1} {2}", nameof(HandleBandwidthNotification), "BW_RESET", e.Value);
            // Every other notification type disarms the timer, not only a reset notice.
            if (e.Value.NotificationType == BandwidthNotificationType.LimitReached)
            {
                StartTimer(e.Value.ResetTimeRemaining);
            }
            else
            {
                StopTimer();
            }
        }

        private void HandleBandwidthStatusChanged(object sender, ValueEventArgs<BandwidthStatus> e)
        {
            Logger.Trace(CultureInfo.InvariantCulture, "{0}: {1} {2}", nameof(HandleBandwidthStatusChanged), "BW_RESET", e.Value);
            HandleBandwidthStatus(e.Value);
        }

        private void HandleBandwidthStatus(BandwidthStatus status)
        {
            if (status.IsLimitReached)
            {
                StartTimer(status.ResetTimeRemaining);
            }
            else
            {
                StopTimer();
            }
        }

        private void HandleUserTypeChanged(object sender, ValueEventArgs<UserType> e)
        {
            Logger.Trace(CultureInfo.InvariantCulture, "{0}: {1} {2}", nameof(HandleUserTypeChanged), "BW_RESET", e.Value);
            // Non-premium user types leave the timer as it is.
            if (e.Value == UserType.Premium)
            {
                if (_isTimerRunning)
                {
                    StopTimer();
                }
                // Raised whether or not a timer was running.
                BandwidthReset.SafeInvoke(this, EventArgs.Empty);
            }
        }

        private async Task CheckBandwidthAsync()
        {
            try
            {
                // The call uses a default, non-cancellable token, and its result takes the same
                // path as status-change events.
                BandwidthStatus status = await Bandwidth24HoursService.QueryBandwidthFor24Hours(default(CancellationToken));

                HandleBandwidthStatus(status);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the unawaited task from the constructor
                // does not fault, and the timer stays as it was.
                Logger.Error(ex, CultureInfo.InvariantCulture, "BW_RESET_WATCHER_ERROR");
            }
        }
    }
}
