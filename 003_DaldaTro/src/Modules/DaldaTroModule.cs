/*
 * Prism module that registers the application's views for region navigation and, once initialized,
 * shows ScanningView in MainContentRegion.
 */
using Prism.Ioc;
using Prism.Regions;
using DaldaTro.Views;
using Prism.Modularity;

namespace DaldaTro.Modules
{
    /// <summary>
    /// This Module class use for Navigate the view and register view
    /// </summary>
    public class DaldaTroModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            // Prism runs OnInitialized after RegisterTypes, so the ScanningView name used below is
            // already registered.
            var regionManager = containerProvider.Resolve<IRegionManager>();
            //Navigate the Scanning view into MainContentRegion During Module Intialized
            regionManager.RequestNavigate("MainContentRegion", nameof(ScanningView));
        }

        /// <summary>
        /// RegisterForNavigation without a name keys each view by its class name, so navigation
        /// requests must use strings such as "ScanningView" exactly.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            //Register views into IOC containers
            containerRegistry.RegisterForNavigation<BlankView>();
            containerRegistry.RegisterForNavigation<ScanningView>();
            containerRegistry.RegisterForNavigation<UCSettings>();
            containerRegistry.RegisterForNavigation<UCTools>();
            containerRegistry.RegisterForNavigation<UCQuickScan>();
            containerRegistry.RegisterForNavigation<ThreatFileView>();
            containerRegistry.RegisterForNavigation<UCScanningProcess>();
            containerRegistry.RegisterForNavigation<UCScanReport>();
            containerRegistry.RegisterForNavigation<UCLiveUpdate>();
            containerRegistry.RegisterForNavigation<ScanHistory>();
            // Login and USBManagerTools are also built directly as popup windows by
            // CommonPopupDialogFactory; registering them here also lets region navigation reach
            // them.
            containerRegistry.RegisterForNavigation<Login>();
            containerRegistry.RegisterForNavigation<USBManagerTools>();
            containerRegistry.RegisterForNavigation<UCProductInfo>();
            containerRegistry.RegisterForNavigation<UCPrivacy>();
            containerRegistry.RegisterForNavigation<UCPerformance>();
            containerRegistry.RegisterForNavigation<UCIdentity>();
            containerRegistry.RegisterForNavigation<UCProfile>();
            containerRegistry.RegisterForNavigation<UCIdentityActivate>();

        }
    }
}
