/*
 * Keeps a "_ucr_experiments" global tracking property in step with discovered experiment settings.
 * Initialize subscribes to the discoverer's observable. Each emitted settings value is flattened
 * into semicolon-joined key:flag pairs and re-added through the super property appender. The
 * subscription lives in a disposable bag, so Dispose stops further updates.
 */
using System;
using System.Collections.Generic;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Extensions;
using Foundation.Common.Reactive;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.Experiments;
using Foundation.Tracking.Distribution.Events;
using Foundation.Composition;

namespace Vpn.Common.Sdk.Tracking
{
    internal sealed class UcrExperimentsSuperPropertyAppender : IContainerScopeService, IDisposable
    {
        private readonly IServiceConfigurationDiscoverer<ExperimentsSettings> _configurationDiscoverer;
        private readonly ISuperPropertyAppender _superPropertyAppender;

        private readonly DisposableBag _disposable;

        public UcrExperimentsSuperPropertyAppender(
            [NotNull] ISuperPropertyAppender superPropertyAppender,
            [NotNull] IServiceConfigurationDiscoverer<ExperimentsSettings> configurationDiscoverer)
        {
            Check.NotNull(superPropertyAppender, nameof(superPropertyAppender));
            Check.NotNull(configurationDiscoverer, nameof(configurationDiscoverer));

            _superPropertyAppender = superPropertyAppender;
            _configurationDiscoverer = configurationDiscoverer;
            _disposable = new DisposableBag(1);
        }

        public void Initialize()
        {
            // No property is set until this subscription delivers settings, and calling Initialize
            // twice adds a second subscription.
            _disposable.Add(_configurationDiscoverer.GetObservable().Subscribe(ApplyExperimentSuperProperties));
        }

        public void Dispose()
        {
            // Ending the subscription leaves the last value set through the appender in place.
            _disposable.Dispose();
        }

        private void ApplyExperimentSuperProperties(ExperimentsSettings experiments)
        {
            // Settings with A enabled and B disabled give "A:T;B:F". Empty settings give an empty
            // string.
            var experimentsSuperProperty = String.Join(";", GetExperiments(experiments));
            _superPropertyAppender.AddGlobalProperty("_ucr_experiments", experimentsSuperProperty);
        }

        private static IEnumerable<string> GetExperiments(ExperimentsSettings experiments)
        {
            // Pairs follow the settings' enumeration order, and each key is printed as it stands.
            foreach (var (k, v) in experiments)
                yield return $"{k}:{GetBoolean(v.Enabled)}";
        }

        /// <summary>
        /// Maps the Enabled flag to "T" or "F" to keep the joined property short.
        /// </summary>
        private static string GetBoolean(bool e)
        {
            return e switch
            {
                true => "T",
                false => "F"
            };
        }
    }
}
