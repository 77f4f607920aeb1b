/*
 * Reacts to kill-switch callbacks pushed from the service side. Initialize subscribes to them
 * through the callback observable and keeps the subscription so that Dispose can release it. Each
 * callback first shows an error alert, whose text depends on whether the session ended during a
 * reconnect. It then brings the main window forward through the event aggregator and publishes a
 * tray notification.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Foundation.Annotations;
using Foundation.Common.Reactive;
using Foundation.Rpc.Client;
using Foundation.Sdk;
using Prism.Events;
using Prism.Interactivity.InteractionRequest;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Events;
using Vpn.Client.Interface.Events.MainWindow;
using Vpn.Client.Services.Dialogs;
using Vpn.Common.Rpc.Callbacks;

namespace Vpn.Client.Interface.Services
{
    internal sealed class KillSwitchActivatedNotifier : IInitializable, IDisposable
    {
        private readonly ICallbackObservable myCallbackObservable;
        private readonly IAlertService myAlertService;
        private readonly IEventAggregator myEventAggregator;
        private readonly IProductInstance myProduct;
        /// <summary>
        /// Every subscription made in Initialize is added here. Calling Initialize twice would
        /// leave two live subscriptions and show each alert twice.
        /// </summary>
        private readonly List<IDisposable> mySubscriptions;

        public KillSwitchActivatedNotifier(
            ICallbackObservable callbackObservable,
            IAlertService alertService,
            IEventAggregator eventAggregator,
            IProductInstance product)
        {
            Check.NotNull(callbackObservable, nameof(callbackObservable));
            Check.NotNull(alertService, nameof(alertService));
            Check.NotNull(eventAggregator, nameof(eventAggregator));
            Check.NotNull(product, nameof(product));
            myCallbackObservable = callbackObservable;
            myAlertService = alertService;
            myEventAggregator = eventAggregator;
            myProduct = product;
            mySubscriptions = new List<IDisposable>();
        }

        public void Initialize()
        {
            mySubscriptions.Add(myCallbackObservable.GetObservable<KillSwitchActivatedCallback>()
                .Subscribe(OnKillSwitchActivated));
        }

        public void Dispose()
        {
            // All subscriptions are disposed and the list is emptied, so a second Dispose finds
            // nothing to release.
            mySubscriptions.ForEach(disposable => disposable.Dispose());
            mySubscriptions.Clear();
        }

        private void OnKillSwitchActivated(KillSwitchActivatedCallback killSwitch)
        {
            // The reconnect text is used only when the termination reason is Reconnect. Any other
            // reason gets the plain activated text.
            ShowAlert(killSwitch.SessionTerminationReason == Foundation.Vpn.VpnConnectionReason.Reconnect);
            ShowNotification();
        }

        private void ShowAlert(bool isDuringReconnect)
        {
            var message = isDuringReconnect
                ? LocalizedResources.KillSwitchDuringReconnect_Text
                : LocalizedResources.KillSwitchActivated_Text;
            // Both texts take the product's display name as their only format argument, formatted
            // with the current culture.
            myAlertService.ShowError(
                string.Format(CultureInfo.CurrentCulture, message, myProduct.DisplayName),
                LocalizedResources.KillSwitchActivated_Title);
            // The main window is shown after the alert call returns. The tray notification follows
            // in the caller.
            myEventAggregator.GetEvent<ShowAndActivateMainWindowEvent>()
                .Publish();
        }

        private void ShowNotification()
        {
            var notification = new Notification
            {
                Title = string.Format(CultureInfo.CurrentCulture, LocalizedResources.TrayNotification_KillSwitchActivatedTitle, myProduct.DisplayName),
                Content = LocalizedResources.TrayNotification_KillSwitchActivatedDescription,
            };
            myEventAggregator.GetEvent<SystemNotificationEvent>()
                .Publish(notification);
        }
    }
}
