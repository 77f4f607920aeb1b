// Stands in for Prism (Prism.PrismApplicationBase), which the package registry does not serve.
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace Prism
{
    /// <summary>
    /// Starts a Prism application after WPF's own start (the Startup event has been raised):
    /// ConfigureViewModelLocator, CreateContainerExtension, RegisterRequiredTypes, RegisterTypes,
    /// ConfigureModuleCatalog, CreateShell (wired to its view model and the region manager),
    /// InitializeShell, InitializeModules, then OnInitialized, which shows the shell.
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        private IContainerExtension _containerExtension;
        private ModuleCatalog _moduleCatalog;

        public IContainerProvider Container => _containerExtension;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) => Container.Resolve(type));
        }

        protected virtual void Initialize()
        {
            _containerExtension = CreateContainerExtension();
            // Prism takes the catalog from the virtual CreateModuleCatalog; this stub always
            // creates a plain ModuleCatalog, which an application cannot replace.
            _moduleCatalog = new ModuleCatalog();
            RegisterRequiredTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            ConfigureModuleCatalog(_moduleCatalog);

            var shell = CreateShell();
            if (shell != null)
            {
                ViewModelLocator.AutowireIfUnset(shell);
                RegionManager.SetRegionManager(shell, _containerExtension.Resolve<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeShell(shell);
            }

            InitializeModules();
        }

        protected abstract IContainerExtension CreateContainerExtension();

        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            // Prism also registers the container itself and further services such as
            // IModuleManager and the region navigation journal; this stub registers only these
            // four.
            containerRegistry.RegisterInstance<IModuleCatalog>(_moduleCatalog);
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.RegisterSingleton<IRegionManager, RegionManager>();
            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
        }

        protected abstract Window CreateShell();

        protected virtual void InitializeShell(Window shell)
        {
            MainWindow = shell;
        }

        protected virtual void InitializeModules()
        {
            new ModuleManager(_moduleCatalog, _containerExtension).Run();
        }

        protected virtual void OnInitialized()
        {
            MainWindow?.Show();
        }
    }
}
