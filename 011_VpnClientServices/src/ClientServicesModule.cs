using Foundation.Analytics.GA;
using Prism.Ioc;
using Prism.Modularity;
using Vpn.Client.Services.GoogleSignIn;

namespace Vpn.Client.Services
{
    /// <summary>
    /// The client services that do not depend on the product: Google sign-in and the Google Analytics
    /// hits and trackers that <see cref="Analytics.AnalyticsService"/> uses. The product's services
    /// module (<see cref="ServicesModule"/>) loads after it.
    /// </summary>
    public sealed class ClientServicesModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IGoogleSignInService, GoogleSignInService>();
            containerRegistry.RegisterSingleton<IAnalyticsHitFactory, AnalyticsHitFactory>();
            containerRegistry.RegisterSingleton<IPropertyTrackerFactory, PropertyTrackerFactory>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
