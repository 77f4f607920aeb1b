/*
 * Plugs the client-side service discovery component into composition: after the base
 * registrations, it binds both authentication state interfaces to client-side providers.
 */
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Composition;
using Foundation.ServiceDiscovery.Unified.Authentication;
using Foundation.ServiceDiscovery.Unified.Composition;
using Foundation.UnifiedAuthentication;
using Vpn.Client.Services.UnifiedAuthentication.ClientSide;

namespace Vpn.Client.Services.ServiceDiscovery.Unified
{
    /// <summary>
    /// Active component for the VpnClient running on the client side.
    /// </summary>
    public sealed class UnifiedServiceDiscoveryClientActiveComponent:
        UnifiedServiceDiscoveryActiveComponentBase
    {
        public override void Register(ICompositionRegistrar registrar)
        {
            Check.NotNull(registrar, nameof(registrar));

            base.Register(registrar);

            // As a singleton, every consumer of the discovery authentication state shares one
            // RPC-backed provider instance.
            registrar.RegisterSingleton<IUnifiedSDAuthenticationStateService, ServiceDiscoveryAuthTokenClientProvider>();
            registrar.RegisterSingleton<IUnifiedAuthenticationStateService, UnifiedAuthenticationStateClientProvider>();
        }
    }
}
