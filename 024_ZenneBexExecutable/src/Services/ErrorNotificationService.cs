/*
 * Turns connection and adapter failure conditions into user-facing error alerts. Each public
 * method hands two localized resource strings to the alert service. The adapter-removed message is
 * first formatted with the product's display name using the invariant culture. Only the protocol
 * error attaches an action, which uses the navigation service to open the protocols view.
 */
using Foundation.Annotations;
using Foundation.Sdk;
using Prism.Commands;
using System.Globalization;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Extensions;
using Vpn.Client.Interface.Services;
using Vpn.Client.Services.Dialogs;
using ZenneBex.Executable.Views;

namespace ZenneBex.Executable.Services
{
    public class ErrorNotificationService : IErrorNotificationService
    {
        private readonly IAlertService alertService;
        private readonly IProductInstance productInstance;
        private readonly INavigationService navigationService;

        /// <summary>
        /// Validates each dependency with Check.NotNull, passing its parameter name for the error,
        /// and keeps the value that Check.NotNull returns.
        /// </summary>
        public ErrorNotificationService(IAlertService alertService, IProductInstance productInstance, INavigationService navigationService)
        {
            this.navigationService = Check.NotNull(navigationService, nameof(navigationService));
            this.alertService = Check.NotNull(alertService, nameof(alertService));
            this.productInstance = Check.NotNull(productInstance, nameof(productInstance));
        }

        /// <summary>
        /// Private accessors over the fields; the alert methods read their dependencies only
        /// through these.
        /// </summary>
        private IAlertService AlertService => alertService;
        private IProductInstance ProductInstance => productInstance;
        private INavigationService NavigationService => navigationService;

        /// <summary>
        /// Shows error that internet is not available
        /// </summary>
        public void ShowNoInternetConnectionError() =>
            AlertService.ShowError(LocalizedResources.Connection_AnInternetConnectionRequired, LocalizedResources.Generic_NoInternet);

        /// <summary>
        /// Shows error that adapter has been busy
        /// </summary>
        public void ShowAdapterBusyError() => AlertService.ShowError(LocalizedResources.Notification_AdapterIsBusy, LocalizedResources.Generic_AdapterIsBusy);

        /// <summary>
        /// Shows error that adapter is disabled
        /// </summary>
        public void ShowAdapterDisabledError() => AlertService.ShowError(LocalizedResources.Notification_AdapterIsDisabled, LocalizedResources.Generic_AdapterIsDisabled);

        /// <summary>
        /// Shows error that adapter has been removed
        /// </summary>
        public void ShowAdapterRemovedError() => AlertService.ShowError(string.Format(CultureInfo.InvariantCulture, LocalizedResources.Notification_AdapterNotFound, ProductInstance.DisplayName), LocalizedResources.Generic_AdapterNotFound);

        /// <summary>
        /// Shows error that adapter is hardware disabled
        /// </summary>
        public void ShowHardwareDisabledError() => AlertService.ShowError(LocalizedResources.Notification_AdapterHardwareIsDisabled, LocalizedResources.Generic_AdapterHardwareIsDisabled);

        /// <summary>
        /// Shows error that adapter has conflict
        /// </summary>
        public void ShowAdapterError() => AlertService.ShowError(LocalizedResources.Notification_AdapterError, LocalizedResources.Generic_AdapterError);

        /// <summary>
        /// Shows error with IP collision
        /// </summary>
        public void ShowIpCollisionError() => AlertService.ShowError(LocalizedResources.Notification_IpCollision, LocalizedResources.Generic_IpCollision);

        /// <summary>
        /// Shows error that location is unavailable
        /// </summary>
        public void ShowLocationUnavailableError() => AlertService.ShowError(LocalizedResources.Notification_LocationUnavailable, LocalizedResources.Generic_LocationUnavailable);

        /// <summary>
        /// Shows error that selected protocol is unavailable
        /// </summary>
        public void ShowProtocolSettingsError()
        {
            // The command runs later, only if the user triggers the alert's action, and navigates
            // to the protocols view with an empty string argument.
            var command = new DelegateCommand(() => NavigationService.NavigateTo<ProtocolsView>(""));
            // Unlike the other methods, this alert takes an action label and the command between
            // the message and the short error text.
            AlertService.ShowErrorWithAction(LocalizedResources.Notification_ProtocolError,
                        LocalizedResources.Notification_Settings,
                        command, LocalizedResources.Generic_ServerConnectionProblem);
        }

        /// <summary>
        /// Uses the same can't-connect message as ShowTrafficExceeded; only the second string
        /// differs, giving the short reason.
        /// </summary>
        public void ShowCantConnect() => AlertService.ShowError(LocalizedResources.Connection_CantConnect, LocalizedResources.Connection_CantConnectShort);

        /// <summary>
        /// Because the first string matches ShowCantConnect, only the second string tells the user
        /// that the traffic limit was the cause.
        /// </summary>
        public void ShowTrafficExceeded() => AlertService.ShowError(LocalizedResources.Connection_CantConnect, LocalizedResources.Connection_TrafficExceeded);
    }
}
