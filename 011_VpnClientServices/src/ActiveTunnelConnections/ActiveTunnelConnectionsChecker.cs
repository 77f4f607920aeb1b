/*
 * Reports whether any connected VPN product is detected, by asking the injected detection service
 * to enumerate them and checking for at least one result.
 */
using System.Linq;
using Foundation.Annotations;
using Foundation.Vpn.Diagnostics;

namespace Vpn.Client.Services.ActiveTunnelConnections
{
    public class ActiveTunnelConnectionsChecker : IActiveTunnelConnectionsChecker
    {
        private readonly IConnectedVpnDetectionService _anotherVpnDetectionService;

        public ActiveTunnelConnectionsChecker([NotNull] IConnectedVpnDetectionService anotherVpnDetectionService)
        {
            _anotherVpnDetectionService = Check.NotNull(anotherVpnDetectionService, nameof(anotherVpnDetectionService));
        }

        /// <summary>
        /// Enumerates afresh on each read, so the answer reflects the current state; an empty
        /// enumeration yields false.
        /// </summary>
        public bool HasActiveTunnelConnections
            => _anotherVpnDetectionService.EnumerateConnectedVpnProducts().Any();
    }
}
