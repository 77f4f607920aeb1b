/*
 * Sets up the Prism container for the executable. Each type mapping is registered as a singleton,
 * and a single prebuilt KochavaInfo value is registered as an instance. The mappings cover product
 * defaults, connection settings, JWT-based linking and auth, the IdentityGuardApi and PassWatchApi
 * clients, and the deeplink handler.
 */
using Prism.Ioc;
using Prism.Modularity;
using ZenneBex.Executable.Services;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.Tracking.Kochava;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.Api.PassWatch;
using Vpn.Client.Services.Api.IdentityGuard;
using Vpn.Client.Services.Api;

namespace ZenneBex.Executable
{
    internal sealed class SelnerexModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IDefaultProductsProvider, SelnerexDefaultProductsProvider>();
            // This registers an object rather than a type, so every resolve of KochavaInfo returns
            // the value built by NoKochavaTracking().
            containerRegistry.RegisterInstance(KochavaInfo.NoKochavaTracking());
            containerRegistry.RegisterSingleton<IConnectionServiceSettings, ConnectionServiceSettings>();
            containerRegistry.RegisterSingleton<ILinkingService, LinkingServiceWithJWT>();
            containerRegistry.RegisterSingleton<IIdentityGuardApi, IdentityGuardApi>();
            containerRegistry.RegisterSingleton<IPassWatchApi, PassWatchApi>();
            containerRegistry.RegisterSingleton<IJWTAuthService, JWTAuthService>();
            // This is registered by its concrete type, so consumers must ask for
            // DeeplinkHandlerService itself, not an interface.
            containerRegistry.RegisterSingleton<DeeplinkHandlerService>();
        }

        /// <summary>
        /// This is empty; all of this module's work happens in RegisterTypes.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {

        }
    }
}
