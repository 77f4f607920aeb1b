/*
 * Sends screen-view hits to Google Analytics through a property tracker, and replaces that tracker
 * when discovered settings bring a different tracking id. The constructor builds the first tracker
 * from the injected parameters and records their tracking id as active. Only then does it
 * subscribe to the settings discoverer. Each published settings object flows through
 * HandleConfigurationChanged into HandleTrackerChanged, which rebuilds the tracker only when the
 * id differs from the active one. ScreenView builds a hit with the hit factory and awaits the
 * current tracker's Track. Two separate locks guard the tracker reference and the active id, and
 * Dispose ends the settings subscription.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Foundation.Analytics.GA;
using Foundation.Analytics.GA.Builder;
using Foundation.Analytics.GA.Parameters;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Extensions;
using Foundation.Common.Reactive;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.GoogleAnalytics;
using NLog;

namespace Vpn.Client.Services.Analytics
{
    internal sealed class AnalyticsService : IAnalyticsService, IDisposable
    {
        private static readonly ILogger Log;

        /// <summary>
        /// Guards reads and writes of _propertyTracker, so a ScreenView on one thread sees a whole
        /// reference while a settings change swaps it on another.
        /// </summary>
        private readonly object _trackerSync;
        /// <summary>
        /// Guards the compare-and-set of _activeTrackerId, so two concurrent settings changes
        /// cannot both treat the same id as new.
        /// </summary>
        private readonly object _trackerSettingsSync;

        private readonly DisposableBag _disposables;
        private IPropertyTracker _propertyTracker;
        /// <summary>
        /// Id the current tracker was built from; incoming settings are compared against it
        /// case-insensitively to skip needless rebuilds.
        /// </summary>
        private string _activeTrackerId;

        private readonly IAnalyticsHitFactory _analyticsHitFactory;
        private readonly IPropertyTrackerFactory _propertyTrackerFactory;
        private readonly IGoogleAnalyticsParameters _googleAnalyticsParameters;
        private readonly IServiceConfigurationDiscoverer<GoogleAnalyticsSettings> _settingsDiscoverer;

        #region Ctor

        static AnalyticsService()
        {
            Log = LogManager.GetCurrentClassLogger();
        }

        public AnalyticsService(
            [NotNull] IGoogleAnalyticsParameters googleAnalyticsParameters,
            [NotNull] IPropertyTrackerFactory propertyTrackerFactory,
            [NotNull] IAnalyticsHitFactory analyticsHitFactory,
            [NotNull] IServiceConfigurationDiscoverer<GoogleAnalyticsSettings> settingsDiscoverer)
        {
            _googleAnalyticsParameters = Check.NotNull(googleAnalyticsParameters, nameof(googleAnalyticsParameters));
            _propertyTrackerFactory = Check.NotNull(propertyTrackerFactory, nameof(propertyTrackerFactory));
            _analyticsHitFactory = Check.NotNull(analyticsHitFactory, nameof(analyticsHitFactory));
            _settingsDiscoverer = Check.NotNull(settingsDiscoverer, nameof(settingsDiscoverer));

            _trackerSync = new object();
            _trackerSettingsSync = new object();
            // Holds the settings subscription; disposing it stops further tracker swaps.
            _disposables = new DisposableBag(1);

            PropertyTracker = propertyTrackerFactory.Create(googleAnalyticsParameters);
            // Recorded before subscribing, so a first settings event carrying the same id as the
            // parameters leaves the initial tracker in place.
            _activeTrackerId = googleAnalyticsParameters.TrackingId;

            _disposables.Add(SettingsDiscoverer.GetObservable().Subscribe(HandleConfigurationChanged));
        }

        #endregion

        #region Properties

        private IAnalyticsHitFactory AnalyticsHitFactory => _analyticsHitFactory;
        private IPropertyTrackerFactory PropertyTrackerFactory => _propertyTrackerFactory;
        private IGoogleAnalyticsParameters GoogleAnalyticsParameters => _googleAnalyticsParameters;
        private IServiceConfigurationDiscoverer<GoogleAnalyticsSettings> SettingsDiscoverer => _settingsDiscoverer;

        private IPropertyTracker PropertyTracker
        {
            get { lock (_trackerSync) return _propertyTracker; }
            set
            {
                lock (_trackerSync)
                {
                    // Assigning the same instance does nothing; this setter does not dispose a
                    // replaced tracker.
                    if (ReferenceEquals(_propertyTracker, value)) return;
                    _propertyTracker = value;
                }
            }
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        ///     Sends a screen View
        /// </summary>
        /// <param name="screenName">Name of the screen.</param>
        public async void ScreenView(string screenName)
        {
            // Failures while building or sending the hit are caught and only trace-logged, because
            // an async void method gives callers no task through which to observe an exception.
            Log.Trace(CultureInfo.InvariantCulture, "{0}: {1} for screenName: {2}", nameof(ScreenView), "sending screen view", screenName);
            try
            {
                var builder = AnalyticsHitFactory.ScreenView(screenName);
                await TrackInternal(builder).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Log.Trace(e, @"{0} error occured for screenName: {1}", nameof(ScreenView), screenName);
            }
        }

        private async Task TrackInternal(HitBuilder builder)
        {
            // The tracker is read once under its lock, so a hit already in flight keeps using the
            // old tracker if a swap happens meanwhile.
            await PropertyTracker.Track(builder).ConfigureAwait(false);
        }

        private void HandleConfigurationChanged(GoogleAnalyticsSettings settings)
        {
            Log.Info(CultureInfo.InvariantCulture, "Google Analytics settings changed", Environment.NewLine);
            HandleTrackerChanged(settings.TrackingId);
        }

        private void HandleTrackerChanged(string trackingId)
        {
            string newTrackerId;
            lock (_trackerSettingsSync)
            {
                // Example: the active id is "UA-1" and settings arrive with "ua-1"; the ids match
                // ignoring case, so the method returns and the tracker is kept.
                if (string.Equals(trackingId, _activeTrackerId, StringComparison.OrdinalIgnoreCase))
                    return;

                // A null or blank id in the settings falls back to the tracking id from the
                // injected parameters.
                newTrackerId = trackingId.IsNullOrWhiteSpace() ? GoogleAnalyticsParameters.TrackingId : trackingId;
                _activeTrackerId = newTrackerId;
            }

            // Created outside the settings lock, so building a tracker does not hold up other id
            // checks; the identification always comes from the injected parameters.
            PropertyTracker = PropertyTrackerFactory.Create(newTrackerId, GoogleAnalyticsParameters.Identification);
        }

        #endregion
    }
}
