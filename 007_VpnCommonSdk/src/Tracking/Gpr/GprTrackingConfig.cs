/*
 * Holds a discoverer of GPR endpoint configuration given at construction, storing it in a private
 * field and exposing no members.
 */
using Foundation.ServiceDiscovery.Configuration;
using Foundation.ServiceDiscovery.Configuration.Gpr;

namespace Vpn.Common.Sdk.Tracking.Gpr
{
    internal sealed class GprTrackingConfig
    {
        private readonly IServiceConfigurationDiscoverer<GprEndpoints> _configurationDiscoverer;

        public GprTrackingConfig(IServiceConfigurationDiscoverer<GprEndpoints> configurationDiscoverer)
        {
            _configurationDiscoverer = configurationDiscoverer;
        }
    }
}
