/*
 * Sets up the Prism application on Unity: fills the container with services and one instance per
 * screen view model, adds DiagnosticsModule, maps each screen view to its view model interface,
 * and resolves MainWindow as the shell. The locator lambdas run only when a view is created, so
 * they resolve from a container that is already filled.
 */
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Unity;
using System.Windows;
using DaldaTro.Diagnostics.Interfaces;
using DaldaTro.Diagnostics.Interfaces.Common;
using DaldaTro.Diagnostics.Interfaces.ViewModels;
using DaldaTro.Diagnostics.ViewModels;
using DaldaTro.Diagnostics.Views;
using DaldaTro.Factories;

namespace DaldaTro.Diagnostics
{
    /// <summary>
    /// Interaction logic for App.xaml: the diagnostics tool AuDiagnostics.exe, started by the
    /// antivirus program.
    /// </summary>
    public partial class App : PrismApplication
    {
        protected override Window CreateShell()
        {
            // The shell comes from the container so its constructor dependencies are injected.
            return Container.Resolve<MainWindow>();
        }

        /// <summary>
        /// Screen view models are single instances: DownloadReportViewModel hands the saved path
        /// to the same IUCDownloadSuccessViewModel that the success screen shows.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Every registration is a singleton: each resolve of an interface returns the same
            // object for the life of the process, so a screen reached again by navigation shows
            // the state its view model was left in.
            containerRegistry.RegisterSingleton<IDaldaTroResourceManager, DaldaTroResourceManager>();
            containerRegistry.RegisterSingleton<IDaldaTroConfiguration, DaldaTroConfiguration>();
            containerRegistry.RegisterSingleton<ICommonPopupDialogFactory, CommonPopupDialogFactory>();
            containerRegistry.RegisterSingleton<IMessageboxViewModel, MessageboxViewModel>();
            containerRegistry.RegisterSingleton<IUDSendSupportReportPopupViewModel, UDSendSupportReportPopupViewModel>();
            containerRegistry.RegisterSingleton<IMainWindowViewModel, MainWindowViewModel>();
            containerRegistry.RegisterSingleton<IUCReportProblemViewModel, UCReportProblemViewModel>();
            containerRegistry.RegisterSingleton<IUCSendReportViewModel, SendReportViewModel>();
            containerRegistry.RegisterSingleton<IUCSendSuccessViewModel, SendSuccessViewModel>();
            containerRegistry.RegisterSingleton<IUCSendErrorViewModel, SendErrorViewModel>();
            containerRegistry.RegisterSingleton<IUCDownloadReportViewModel, DownloadReportViewModel>();
            containerRegistry.RegisterSingleton<IUCDownloadSuccessViewModel, DownloadSuccessViewModel>();
            containerRegistry.RegisterSingleton<IUCDownloadErrorViewModel, DownloadErrorViewModel>();
            containerRegistry.RegisterSingleton<IUCDownloadingLoader, DownloadingLoaderViewModel>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            // The module registers the screens for navigation and opens the first one once modules
            // are initialized.
            moduleCatalog.AddModule<Modules.DiagnosticsModule>();
        }

        protected override void ConfigureViewModelLocator()
        {
            // The base call keeps Prism's naming convention for any view not listed here. Classes
            // such as SendReportViewModel do not follow that convention for UCSendReport, so these
            // eight explicit factories map each view to its interface instead, and they take
            // precedence over the convention. Each factory resolves the singleton registered
            // above.
            base.ConfigureViewModelLocator();
            ViewModelLocationProvider.Register<MainWindow>(() => Container.Resolve<IMainWindowViewModel>());
            ViewModelLocationProvider.Register<UCReportProblem>(() => Container.Resolve<IUCReportProblemViewModel>());
            ViewModelLocationProvider.Register<UCSendReport>(() => Container.Resolve<IUCSendReportViewModel>());
            ViewModelLocationProvider.Register<UCSendSuccess>(() => Container.Resolve<IUCSendSuccessViewModel>());
            ViewModelLocationProvider.Register<UCSendError>(() => Container.Resolve<IUCSendErrorViewModel>());
            ViewModelLocationProvider.Register<UCDownloadReport>(() => Container.Resolve<IUCDownloadReportViewModel>());
            ViewModelLocationProvider.Register<UCDownloadSuccess>(() => Container.Resolve<IUCDownloadSuccessViewModel>());
            ViewModelLocationProvider.Register<UCDownloadError>(() => Container.Resolve<IUCDownloadErrorViewModel>());
            ViewModelLocationProvider.Register<UCDownloadingLoader>(() => Container.Resolve<IUCDownloadingLoader>());
        }
    }
}
