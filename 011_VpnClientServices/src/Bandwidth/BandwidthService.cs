/*
 * Tracks how much of a free 24-hour bandwidth allowance has been used, as a stored
 * BandwidthLimitState that subscribers can watch. The state is updated from three kinds of input.
 * Pushed notifications carry warning levels, and pushed status snapshots are recalculated
 * directly. Full usage queries run at construction, on reset, when the 24-hour limit is switched
 * on or off, when the user type becomes Premium, and on connecting. Premium users are set to
 * Unlimited in the notification, recalculation and query paths. Every write goes through the
 * private setter, which stores the value and raises BandwidthLimitStateChanged only when it
 * actually changes.
 */
namespace Vpn.Client.Services.Bandwidth
{
    using System;
    using System.Diagnostics;
    using System.Threading.Tasks;

    using Foundation.Annotations;
    using Foundation.Common;
    using Foundation.Common.Data;
    using Foundation.Common.Data.Persistence;
    using Foundation.Common.Rpc.Subscription;
    using Foundation.Common.Security;
    using Foundation.Vpn.BandwidthLimit;

    using NLog;

    using Vpn.Client.Services.Connection;
    using Vpn.Client.Services.Subscription;

    internal sealed class BandwidthService : IBandwidthService, IDisposable
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Persisted state backing BandwidthLimitState, kept in the data container opened for this
        /// service.
        /// </summary>
        private readonly Valuable<BandwidthLimitState> bandwidthLimitState;

        public BandwidthService(
            Foundation.Common.Data.Persistence.IDataContainer dataContainer,
            IUserService userService,
            IBandwidthEvents bandwidthEvents,
            IBandwidth24HoursService bandwidth24HoursService,
            IBandwidthResetWatcher bandwidthResetWatcher,
            IConnectionStateInfo connectionStateInfo)
        {
            Check.NotNull(dataContainer, nameof(dataContainer));
            this.UserService = Check.NotNull(userService, nameof(userService));
            this.BandwidthEvents = Check.NotNull(bandwidthEvents, nameof(bandwidthEvents));
            this.Bandwidth24HoursService = Check.NotNull(bandwidth24HoursService, nameof(bandwidth24HoursService));
            this.BandwidthResetWatcher = Check.NotNull(bandwidthResetWatcher, nameof(bandwidthResetWatcher));
            this.ConnectionStateInfo = Check.NotNull(connectionStateInfo, nameof(connectionStateInfo));

            var container = dataContainer.Open("BandwidthService");
            // The value is stored through the container, so it outlives this instance; Limited is
            // the value given when nothing has been stored yet.
            this.bandwidthLimitState = container.CreateSecureValuable(ObjectProtector.DeriveSecureString("BandwidthLimitState", 16), BandwidthLimitState.Limited);

            // Handlers are attached before the initial query is started, so events raised while it
            // runs still reach this service.
            this.Bandwidth24HoursService.IsEnabledChanged += this.HandleBandwidthEnableChanged;
            this.BandwidthEvents.BandwidthNotification += this.HandleBandwidthNotification;
            this.BandwidthEvents.BandwidthStatusChanged += this.HandleBandwidthStatusChanged;
            this.BandwidthResetWatcher.BandwidthReset += this.HandleBandwidthReset;
            this.UserService.UserTypeChanged += this.HandleUserTypeChanged;
            this.ConnectionStateInfo.StateChanged += this.OnConnectionStateInfoStateChanged;

            // The initial query runs in the background and is not awaited, so the constructor
            // returns while the stored state may still be stale; failures inside the query are
            // caught and logged there.
            Task.Run(this.UpdateBandwidthStatus);
        }

        public event ValueEventHandler<BandwidthLimitState> BandwidthLimitStateChanged;

        private IUserService UserService { get; }

        private IBandwidth24HoursService Bandwidth24HoursService { get; }

        private IBandwidthEvents BandwidthEvents { get; }

        private IBandwidthResetWatcher BandwidthResetWatcher { get; }

        private IConnectionStateInfo ConnectionStateInfo { get; }

        public BandwidthLimitState BandwidthLimitState
        {
            get
            {
                return this.bandwidthLimitState.Value;
            }

            private set
            {
                // Repeated values are ignored, so two status snapshots that both land at 60% store
                // the state once and raise the event once.
                if (this.bandwidthLimitState.Value == value)
                {
                    return;
                }

                this.bandwidthLimitState.Value = value;
                // The event carries the new value, which is already stored when subscribers run.
                this.BandwidthLimitStateChanged.SafeEmit(this, value);
            }
        }

        /// <summary>
        /// Detaches the six handlers attached in the constructor; the background query started
        /// there is not cancelled.
        /// </summary>
        public void Dispose()
        {
            this.Bandwidth24HoursService.IsEnabledChanged -= this.HandleBandwidthEnableChanged;
            this.BandwidthEvents.BandwidthNotification -= this.HandleBandwidthNotification;
            this.BandwidthEvents.BandwidthStatusChanged -= this.HandleBandwidthStatusChanged;
            this.BandwidthResetWatcher.BandwidthReset -= this.HandleBandwidthReset;
            this.UserService.UserTypeChanged -= this.HandleUserTypeChanged;
            this.ConnectionStateInfo.StateChanged -= this.OnConnectionStateInfoStateChanged;
        }

        private void HandleBandwidthNotification(object sender, ValueEventArgs<BandwidthNotificationData> e)
        {
            Logger.Trace(FormattableString.Invariant($"From BandwidthNotification --> userType =>{this.UserService.UserType}, data: {e.Value}"));

            // For Premium users the notification payload is ignored and the state is forced to
            // Unlimited.
            if (this.UserService.UserType == Subscription.UserType.Premium)
            {
                Logger.Trace(FormattableString.Invariant($"Skipping BandwidthNotification, premium user"));
                this.BandwidthLimitState = BandwidthLimitState.Unlimited;
                return;
            }

            var data = e.Value;
            switch (data.NotificationType)
            {
                case BandwidthNotificationType.Warning:
                    // Only the exact usages 50 and 80 map to warning states; a Warning with Usage
                    // 65 leaves the state unchanged and is logged as an error.
                    if (data.Usage == 50)
                    {
                        this.BandwidthLimitState = BandwidthLimitState.Reached50Limit;
                    }
                    else if (data.Usage == 80)
                    {
                        this.BandwidthLimitState = BandwidthLimitState.Reached80Limit;
                    }
                    else
                    {
                        Logger.Error(FormattableString.Invariant($"From BandwidthNotification--> Wrong Usage:{data.Usage} for NotificationType{data.NotificationType}"));
                    }

                    break;

                // Critical maps to the full-limit state whatever its Usage value.
                case BandwidthNotificationType.Critical:
                    this.BandwidthLimitState = BandwidthLimitState.Reached100Limit;
                    break;

                // Reset returns the state to the baseline for the current user type instead of
                // querying usage.
                case BandwidthNotificationType.Reset:
                    this.BandwidthLimitState = this.UserService.UserType == Subscription.UserType.Premium ? BandwidthLimitState.Unlimited : BandwidthLimitState.Limited;
                    break;
            }
        }

        /// <summary>
        /// A reset triggers a fresh server query rather than assuming usage dropped to zero.
        /// </summary>
        private async void HandleBandwidthReset(object sender, EventArgs e)
        {
            Logger.Trace("connected from Bandwidth reset");
            await this.UpdateBandwidthStatus();
        }

        /// <summary>
        /// Maps a usage snapshot onto the state, and is shared by the query path and the
        /// pushed-status handler.
        /// </summary>
        private void RecalculateBandwidthLimitState(BandwidthStatus bandwidthStatus)
        {
            // When the 24-hour limit is disabled no cap applies, so the state becomes Unlimited
            // even for non-Premium users.
            if (this.UserService.UserType == Vpn.Client.Services.Subscription.UserType.Premium || !this.Bandwidth24HoursService.IsEnabled)
            {
                this.BandwidthLimitState = BandwidthLimitState.Unlimited;
                return;
            }

            // The server's limit flag takes precedence over the computed ratio.
            if (bandwidthStatus.IsLimitReached)
            {
                this.BandwidthLimitState = BandwidthLimitState.Reached100Limit;
                return;
            }

            // Worked ratios: 400 of 1000 gives 0.4 and Limited, 800 of 1000 gives exactly 0.8 and
            // Reached80Limit, and 1000 of 1000 reaches the last branch. With Limit 0 the double
            // division yields infinity or NaN, both of which fail every comparison and end in
            // Reached100Limit.
            var percent = (double)bandwidthStatus.Consumed / (double)bandwidthStatus.Limit;
            if (percent < 0.5)
            {
                this.BandwidthLimitState = BandwidthLimitState.Limited;
            }
            else if (percent < 0.8)
            {
                this.BandwidthLimitState = BandwidthLimitState.Reached50Limit;
            }
            else if (percent < 1)
            {
                this.BandwidthLimitState = BandwidthLimitState.Reached80Limit;
            }
            else
            {
                this.BandwidthLimitState = BandwidthLimitState.Reached100Limit;
            }
        }

        private async void HandleBandwidthEnableChanged(object sender, ValueEventArgs<bool> e)
        {
            Logger.Trace("HandleBandwidthEnableChanged");
            await this.UpdateBandwidthStatus();
        }

        /// <summary>
        /// Premium users skip the server query entirely. For everyone else a failed query is logged
        /// and the previous state is kept.
        /// </summary>
        private async Task UpdateBandwidthStatus()
        {
            if (this.UserService.UserType == Vpn.Client.Services.Subscription.UserType.Premium)
            {
                this.BandwidthLimitState = BandwidthLimitState.Unlimited;
                return;
            }

            try
            {
                var status = await this.Bandwidth24HoursService.QueryBandwidthFor24Hours();
                this.RecalculateBandwidthLimitState(status);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "errorFailedToUpdateBandwidthStatus", new object[] { "reason" });
            }
        }

        /// <summary>
        /// Pushed snapshots are applied without a new query.
        /// </summary>
        private void HandleBandwidthStatusChanged(object sender, ValueEventArgs<BandwidthStatus> e)
        {
            this.RecalculateBandwidthLimitState(e.Value);
        }

        private async void HandleUserTypeChanged(object sender, ValueEventArgs<Subscription.UserType> e)
        {
            Logger.Trace(FormattableString.Invariant($"from UserIsPremiumChange==> {this.UserService.UserType}, e.value=>{e.Value}"));
            // Only a change to Premium triggers an update; a change to any other type leaves the
            // state as it is until another trigger runs.
            if (e.Value == Subscription.UserType.Premium)
            {
                await this.UpdateBandwidthStatus();
            }
        }

        private async void OnConnectionStateInfoStateChanged(object sender, ValueEventArgs<Connection.ConnectionState> e)
        {
            Logger.Trace(FormattableString.Invariant($"OnConnectionStateInfoStateChanged ==> state:{this.ConnectionStateInfo.State}"));
            // Usage is rechecked whenever the connection becomes Connected, because the free
            // allowance only matters in that state.
            if (this.ConnectionStateInfo.State == Connection.ConnectionState.Connected)
            {
                // The handler reads the current connection state rather than e.Value, so it acts
                // on whatever state holds when it runs.
                await this.UpdateBandwidthStatus();
            }
        }
    }
}
