/*
 * Shows error, error-with-action and success alerts in the notifications region. Each public Show
 * method packs the message, the placement and any action into navigation parameters. It then
 * passes them, with the view type chosen by the subclass, to DisplayAlert. DisplayAlert enqueues a
 * job on a TaskQueue that presents the view, waits, clears the region and then pauses. Disposing
 * the service disposes that queue.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common.Threading;
using JetBrains.Annotations;
using NotNullAttribute = Foundation.Annotations.NotNullAttribute;
using Prism.Commands;
using Prism.Regions;
using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Services.Dialogs;
using Region = Vpn.Client.Core.Domain.Navigation.Region;

#pragma warning disable VSTHRD100 // Avoid async void methods

namespace Vpn.Client.Interface.Dialogs
{
    /// <summary>
    ///     Provides a simple implementation of an alert notification service. The current implementation of this
    ///     service enqueues received alert notifications and then displays them based on a sliding timing schedulle
    /// </summary>
    public abstract class AlertService
        : IAlertService
    {
        private readonly IRegionService _regionService;
        /// <summary>
        /// This service creates the queue itself and disposes of it together with the service; it
        /// holds the pending alert jobs.
        /// </summary>
        private readonly TaskQueue _taskQueue;

        protected AlertService(IRegionService regionService)
        {
            _regionService = Check.NotNull(regionService, nameof(regionService));
            _taskQueue = new TaskQueue();
        }

        /// <summary>
        /// Subclasses may override this; by default each alert stays visible for four seconds.
        /// </summary>
        protected virtual TimeSpan AutoHideDelay => TimeSpan.FromSeconds(4);
        
        /// <summary>
        /// By default there is a half-second wait after an alert is cleared, before its job
        /// completes.
        /// </summary>
        protected virtual TimeSpan PauseBetweenAlerts => TimeSpan.FromSeconds(0.5);

        /// <summary>
        /// Derived classes supply the view types. Navigation uses only the type's Name, so the
        /// notifications region must know each view under that name.
        /// </summary>
        protected abstract Type ErrorViewType { get; }

        protected abstract Type ErrorWithActionViewType { get; }

        protected abstract Type SuccessViewType { get; }

        public void ShowError([NotNull] string message, string placement)
        {
            var parameters = new NavigationParameters
            {
                {KnownNavigationParameters.Message, message},
                {KnownNavigationParameters.Placement,placement},
            };
            DisplayAlert(ErrorViewType, parameters);
        }

        public void ShowErrorWithAction(
            [NotNull] string message,
            [NotNull] string actionTitle,
            [NotNull] ICommand actionCommand, string placement)
        {
            Check.NotNull(actionCommand, nameof(actionCommand));
            // Wraps the caller's command so that running the action first clears the notifications
            // region, hiding the alert. Whether the action can run still depends on the caller's
            // command.
            var wrappedCommand = new DelegateCommand(
                () =>
                {
                    _regionService.Clear(Region.Notifications);
                    actionCommand.Execute(null);
                },
                () => actionCommand.CanExecute(null));
            var parameters = new NavigationParameters
            {
                {KnownNavigationParameters.Message, message},
                {KnownNavigationParameters.NotificationActionTitle, actionTitle},
                {KnownNavigationParameters.NotificationActionCommand, wrappedCommand},
                {KnownNavigationParameters.Placement,placement},
            };
            DisplayAlert(ErrorWithActionViewType, parameters);
        }

        public void ShowSuccess(string message, string placement)
        {
            var parameters = new NavigationParameters
            {
                {KnownNavigationParameters.Message, message},
                {KnownNavigationParameters.Placement,placement},
            };
            DisplayAlert(SuccessViewType, parameters);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only a call with disposing set to true releases the queue; a call with false
                // releases nothing.
                _taskQueue.Dispose();
            }
        }

        private void DisplayAlert(Type type, NavigationParameters parameters)
        {
            _taskQueue.Enqueue(
                async () =>
                {
                    // Region changes are sent through the application dispatcher. The delays use
                    // ConfigureAwait(false), so later steps of the job need not resume on the UI
                    // thread.
                    await Application.Current.Dispatcher.InvokeAsync(
                        () => _regionService.PresentContent(
                            Region.Notifications,
                            type.Name,
                            parameters));
                    // With the default values each alert takes 4 s visible plus a 0.5 s pause, so
                    // 4.5 s per queued alert.
                    await Task.Delay(AutoHideDelay).ConfigureAwait(false);
                    await Application.Current.Dispatcher.InvokeAsync(
                        () => _regionService.Clear(Region.Notifications));
                    await Task.Delay(PauseBetweenAlerts).ConfigureAwait(false);
                });
        }
    }
}
