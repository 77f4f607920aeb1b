/*
 * Prism calls RegisterTypes before OnInitialized, so every screen name is registered before the
 * first navigation request runs.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using DaldaTro.Diagnostics.Common.Constants;
using DaldaTro.Diagnostics.Views;

namespace DaldaTro.Diagnostics.Modules
{
    /// <summary>
    /// Registers the screens that the view models open by name in MainContentRegion and shows the
    /// report-problem screen first.
    /// </summary>
    public class DiagnosticsModule : IModule
    {
        public void OnInitialized(IContainerProvider containerProvider)
        {
            var regionManager = containerProvider.Resolve<IRegionManager>();
            // This runs after App has created the shell, so MainContentRegion, declared in
            // MainWindow, can be found.
            regionManager.RequestNavigate(ViewRegionNames.MainContentRegion, ViewRegionUserControlNames.UCReportProblem);
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Each view is registered under its class name by default, so a name passed to
            // RequestNavigate, such as ViewRegionUserControlNames.UCReportProblem, has to equal
            // it.
            containerRegistry.RegisterForNavigation<UCReportProblem>();
            containerRegistry.RegisterForNavigation<UCSendReport>();
            containerRegistry.RegisterForNavigation<UCSendSuccess>();
            containerRegistry.RegisterForNavigation<UCSendError>();
            containerRegistry.RegisterForNavigation<UCDownloadReport>();
            containerRegistry.RegisterForNavigation<UCDownloadSuccess>();
            containerRegistry.RegisterForNavigation<UCDownloadError>();
            containerRegistry.RegisterForNavigation<UCDownloadingLoader>();
        }
    }
}
