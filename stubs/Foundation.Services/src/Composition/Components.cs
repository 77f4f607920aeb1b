// Stands in for the composition components of the maker's SDK layers that are not available
// (Foundation.ServiceDiscovery, Foundation.Networking, Foundation.Premium): each registers this
// replacement's implementations in the container.
using Foundation.Common.Data;
using Foundation.Composition;
using Foundation.ServiceDiscovery.Configuration;
using Foundation.Vpn.Diagnostics;

namespace Foundation.ServiceDiscovery
{
    /// <summary>Registers the local configuration and a discoverer for every configuration type.</summary>
    public sealed class ServiceDiscoveryComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            registrar.RegisterSingleton<ILocalConfigurationProvider, LocalConfigurationProvider>();
            registrar.RegisterSingleton(typeof(IServiceConfigurationDiscoverer<>), typeof(ServiceConfigurationDiscoverer<>));
        }
    }
}

namespace Foundation.Networking
{
    /// <summary>Registers network connectivity and the detection of other VPN tunnels.</summary>
    public sealed class NetworkingComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
            registrar.RegisterSingleton<INetworkConnectivityProvider, NetworkConnectivityProvider>();
            registrar.RegisterSingleton<IConnectedVpnDetectionService, ConnectedVpnDetectionService>();
        }
    }
}

namespace Foundation.Networking.Web
{
    /// <summary>The web networking of the SDK: the parts use their own HTTP clients, so it adds nothing.</summary>
    public sealed class WebNetworkingComponent : ICompositionComponent
    {
        public void Register(ICompositionRegistrar registrar)
        {
        }
    }
}

namespace Foundation.Premium
{
    /// <summary>
    /// The premium features of the SDK read the subscription from the value providers; no premium
    /// service of the SDK is rebuilt, so it adds nothing.
    /// </summary>
    public sealed class PremiumComponent : ICompositionComponent
    {
        public PremiumComponent(IValueProviderRegistrar valueProviderRegistrar)
        {
        }

        public void Register(ICompositionRegistrar registrar)
        {
        }
    }
}
