using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Annotations;

namespace Vpn.Common.Sdk.Tracking
{
    /// <summary>
    /// The application's event tracker: hands each event to the tracker of every registered
    /// provider, and flushes those that can be flushed.
    /// </summary>
    internal sealed class AppEventTracker : IFlushableEventTracker
    {
        private readonly IReadOnlyList<IEventTrackerProvider> _providers;

        public AppEventTracker([NotNull] IEnumerable<IEventTrackerProvider> providers)
        {
            _providers = Check.NotNull(providers, nameof(providers)).ToArray();
        }

        public void Track(string eventName, IReadOnlyDictionary<string, object> propertyBag)
        {
            foreach (var provider in _providers)
            {
                provider.Tracker.Track(eventName, propertyBag);
            }
        }

        public Task Flush()
        {
            return Task.WhenAll(_providers.Select(x => x.Tracker).OfType<IFlushableEventTracker>().Select(x => x.Flush()));
        }
    }
}
