/*
 * Registers the alert, error notification and confirmation dialog services as container
 * singletons, so each interface resolves to one shared instance.
 */
using Prism.Ioc;
using Prism.Modularity;
using ZenneBex.Executable.Services;
using Vpn.Client.Interface.Services;
using Vpn.Client.Services.Dialogs;

namespace ZenneBex.Executable
{
    public class NotificationModule : IModule
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IAlertService, SelnerexAlertService>();
            containerRegistry.RegisterSingleton<IErrorNotificationService, ErrorNotificationService>();
            containerRegistry.RegisterSingleton<IConfirmationDialogService, ConfirmationDialogService>();
        }

        /// <summary>
        /// Left empty: this module provides its services through registration alone.
        /// </summary>
        public void OnInitialized(IContainerProvider containerProvider)
        {
        }
    }
}
