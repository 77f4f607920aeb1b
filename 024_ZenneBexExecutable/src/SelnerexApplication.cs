/*
 * WPF application that supplies Prism module types and a single-instance id to the
 * ClientApplication base. It also registers the container and two view models, creates the Shell
 * window and adds the notification and client interface modules to the catalog. Deep links go
 * through DeepLinkHandler. When registering the IPC server fails, the link is forwarded to the
 * existing server through the client. The server path handles a non-empty link in this process's
 * UI.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows;
using Foundation.Annotations;
using NLog;
using Prism.Ioc;
using Prism.Modularity;
using ZenneBex.Executable.DeepLinkIPC;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.ViewModels;
using ZenneBex.Executable.Windows;
using Vpn.Client.Interface;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Services;

namespace ZenneBex.Executable
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public sealed partial class SelnerexApplication : ClientApplication
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        protected override Type SdkModuleType => typeof(SelnerexSdkModule);
        protected override Type ProductOverridesModuleType => typeof(SelnerexModule);
        protected override Type InterfaceModuleType => typeof(InterfaceModule);
        protected override Type ServicesModuleType => typeof(DesktopServicesModule);
        protected override string SingleInstanceId => "ultravasmp";

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Registers the container itself so resolved types can take it as a dependency.
            containerRegistry.RegisterInstance(Container);

            // Each view model gets one shared instance for the application's lifetime.
            containerRegistry.RegisterSingleton<NotifyIconViewModel>();
            containerRegistry.RegisterSingleton<ShellViewModel>();
        }

        protected override Window CreateShell()
        {
            // Resolved through the container so the Shell's constructor dependencies are injected.
            return Container.Resolve<Shell>();
        }

        protected override void ConfigureModuleCatalog(IModuleCatalog moduleCatalog)
        {
            base.ConfigureModuleCatalog(moduleCatalog);

            // WhenAvailable has Prism initialize this module as soon as it is available rather
            // than on demand.
            moduleCatalog.AddModule<NotificationModule>(InitializationMode.WhenAvailable);

            // Loaded only after the SDK, services and view model modules it depends on; the tray
            // view model is registered with the application's own types, before any module.
            moduleCatalog.AddModule<ClientInterfaceModule>(SdkModuleType.Name, ServicesModuleType.Name, ModuleNames.ViewModels);
        }

        protected override void OnInitialized()
        {
            var deeplinkHandler = Container.Resolve<DeeplinkHandlerService>();

            // The handler service is resolved once and captured; each arriving URI's Value goes to
            // its HandleDeepLinkUI.
            DeepLinkHandler.UriArrived += (sender, uri) => deeplinkHandler.HandleDeepLinkUI(uri.Value);

            base.OnInitialized();
        }

        protected override void HandleDeepLink(string link)
        {
            Check.NotNull(link, nameof(link));

            // A false result is taken to mean another server already exists, so the link is sent
            // to it as a client; base handling runs either way.
            bool registerSuccess = DeepLinkHandler.Register();

            if (!registerSuccess)
            {
                Logger.Info("Deep Link IPC Server already exists");
                DeepLinkHandler.HandleLinkWithClient(link);
            }

            base.HandleDeepLink(link);
        }

        protected override void HandleDeepLinkServer(string link)
        {
            // The registration result is ignored here; a null or empty link skips UI handling, but
            // base still runs.
            DeepLinkHandler.Register();

            if (!string.IsNullOrEmpty(link))
            {
                Container.Resolve<DeeplinkHandlerService>().HandleDeepLinkUI(link);
            }

            base.HandleDeepLinkServer(link);
        }
    }
}
