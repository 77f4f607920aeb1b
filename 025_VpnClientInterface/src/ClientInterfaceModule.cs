/*
 * Registers the dialog service, the hyperlink handler and four notifier or presenter classes as
 * container singletons. When the module initializes it resolves those four, so each one is created
 * at startup instead of on first request, while the dialog service and hyperlink handler stay
 * lazy.
 */
using Prism.Ioc;
using Prism.Modularity;
using Vpn.Client.Interface.Dialogs;
using Vpn.Client.Interface.Services;
using Vpn.Client.Services.Dialogs;
using Foundation.Sdk.Presentation.Markdown;

namespace Vpn.Client.Interface
{
    public sealed class ClientInterfaceModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // As singletons, later resolves return the same instances that OnInitialized creates.
            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
            containerRegistry.RegisterSingleton<ConnectionErrorNotifier>();
            containerRegistry.RegisterSingleton<ActiveTunnelConnectionWarningPresenter>();
            containerRegistry.RegisterSingleton<KillSwitchActivatedNotifier>();
            containerRegistry.RegisterSingleton<RemoteApplicationControl>();
            containerRegistry.RegisterSingleton<IHyperlinkHandler, HyperlinkHandler>();
        }

        public void OnInitialized(IContainerProvider containerProvider)
        {
            containerProvider.Resolve<ConnectionErrorNotifier>();
            containerProvider.Resolve<KillSwitchActivatedNotifier>();
            containerProvider.Resolve<ActiveTunnelConnectionWarningPresenter>();
            containerProvider.Resolve<RemoteApplicationControl>();
        }
    }
}
