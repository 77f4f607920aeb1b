/*
 * Starts Kochava tracking during application initialization. Initialize hands
 * KochavaService.TryTrackAsync to the thread pool and discards the returned task. It therefore
 * returns before tracking finishes, and neither the result nor any exception reaches the caller.
 */
using Foundation.Annotations;
using System.Threading.Tasks;
using Vpn.Client.Infrastructure.Initialization;

namespace Vpn.Client.Services.Tracking.Kochava
{
    internal sealed class KochavaTrackingService : IInitializable
    {
        private readonly KochavaService _kochavaService;

        public KochavaTrackingService(KochavaService kochavaService)
        {
            Check.NotNull(kochavaService, nameof(kochavaService));

            _kochavaService = kochavaService;
        }

        public void Initialize()
        {
            Task.Run(_kochavaService.TryTrackAsync);
        }
    }
}
