// Stands in for the modules of Vpn.Client.Infrastructure and Vpn.Client.Core in the maker's
// client layers, which are not available: they register the navigation and region services.
using Prism.Ioc;
using Prism.Modularity;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Infrastructure.Regions;

namespace Vpn.Client.Infrastructure
{
    /// <summary>Registers navigation between the views of the shell's regions.</summary>
    public sealed class InfrastructureModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<INavigationService, NavigationService>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }

    /// <summary>The module of Vpn.Client.Core: registers the regions that show one piece of content.</summary>
    public sealed class CoreModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IRegionService, RegionService>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
