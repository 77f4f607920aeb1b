// Stands in for the Google Analytics trackers of Foundation.Analytics in the maker's SDK, which are
// not available: hits are built as the measurement protocol's parameters and a tracker hands them
// to the log; nothing is sent to Google (a plain tracking stand-in).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Analytics.GA.Builder;
using Foundation.Analytics.GA.Parameters;
using Foundation.Analytics.Identification;
using NLog;

namespace Foundation.Analytics.GA.Builder
{
    /// <summary>The parameters of one hit.</summary>
    public sealed class HitBuilder
    {
        private readonly Dictionary<string, string> _parameters = new Dictionary<string, string>(StringComparer.Ordinal);

        public HitBuilder Set(string name, string value)
        {
            _parameters[name] = value;
            return this;
        }

        public IReadOnlyDictionary<string, string> Build() => new Dictionary<string, string>(_parameters);
    }
}

namespace Foundation.Analytics.GA
{
    public interface IAnalyticsHitFactory
    {
        HitBuilder ScreenView(string screenName);
    }

    public interface IPropertyTracker
    {
        Task Track(HitBuilder builder);
    }

    public interface IPropertyTrackerFactory
    {
        IPropertyTracker Create(IGoogleAnalyticsParameters parameters);

        IPropertyTracker Create(string trackingId, IAnalyticsIdentification identification);
    }

    public sealed class AnalyticsHitFactory : IAnalyticsHitFactory
    {
        public HitBuilder ScreenView(string screenName) => new HitBuilder().Set("t", "screenview").Set("cd", screenName);
    }

    public sealed class PropertyTrackerFactory : IPropertyTrackerFactory
    {
        public IPropertyTracker Create(IGoogleAnalyticsParameters parameters) => Create(parameters.TrackingId, parameters.Identification);

        public IPropertyTracker Create(string trackingId, IAnalyticsIdentification identification) => new LoggingPropertyTracker(trackingId, identification);

        private sealed class LoggingPropertyTracker : IPropertyTracker
        {
            private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
            private readonly IAnalyticsIdentification _identification;

            public LoggingPropertyTracker(string trackingId, IAnalyticsIdentification identification)
            {
                TrackingId = trackingId;
                _identification = identification;
            }

            public string TrackingId { get; }

            public Task Track(HitBuilder builder)
            {
                var parameters = builder.Build().Concat(new[]
                {
                    new KeyValuePair<string, string>("tid", TrackingId),
                    new KeyValuePair<string, string>("cid", _identification?.ClientId?.Value.ToString()),
                });
                Logger.Debug("GA hit: {0}", string.Join("&", parameters.Select(x => x.Key + "=" + Uri.EscapeDataString(x.Value ?? string.Empty))));
                return Task.CompletedTask;
            }
        }
    }
}
