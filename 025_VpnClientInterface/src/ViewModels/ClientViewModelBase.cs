/*
 * Base for the client's view models: it holds services that Unity fills in through property
 * injection, and it exposes close, back and minimize commands. Each command first records a UI
 * click event, then publishes a main-window event or steps navigation back. Initialize subscribes
 * to subscription changes, copying a non-blank email into the settings and marking device linking
 * as Confirmed. NavigateTo resolves a view from its type name, and the TrackUIViewEvent overloads
 * build view events for the same tracker.
 */
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Common.Data;
using Foundation.Common.Serialization;
using Prism.Commands;
using Prism.Regions;
using Vpn.Client.Interface.Tracking;

namespace Vpn.Client.Interface.ViewModels
{
    // Services names Vpn.Client.Services here, not this library's Vpn.Client.Interface.Services.
    using Services = global::Vpn.Client.Services;

    public abstract class ClientViewModelBase
        : Infrastructure.ViewModelBase
    {
        private string _notes = null!;

        public string Notes { get => _notes; set => SetProperty(ref _notes, value); }

        /// <summary>
        /// Each read builds a new command instance; its argument comes from the binding's command
        /// parameter and may be null, in which case tracking is skipped but the action still runs.
        /// </summary>
        public ICommand CloseCommand => new DelegateCommand<UIEventDescription>(Close);

        public ICommand GoBackCommand => new DelegateCommand<UIEventDescription>(GoBack);

        public ICommand MinimizeCommand => new DelegateCommand<UIEventDescription>(Minimize);

        /// <summary>
        /// Unity assigns these after construction and the null! initializers only quiet nullability
        /// checks, so Initialize and the commands must not run before injection has happened.
        /// </summary>
        [Unity.Dependency] public Foundation.Tracking.IMetaEventTracker EventTracker { get; set; } = null!;

        [Unity.Dependency] public Services.Analytics.IAnalyticsService AnalyticsService { get; set; } = null!;

        [Unity.Dependency] public Services.Browser.IBrowserService BrowserService { get; set; } = null!;

        [Unity.Dependency]
        public Services.Connection.IConnectionService ConnectionService { get; set; } = null!;

        [Unity.Dependency]
        public Services.Connection.IConnectionStateInfo ConnectionStateInfo { get; set; } = null!;

        [Unity.Dependency]
        public Services.VirtualLocation.IVirtualLocationService VirtualLocationService { get; set; } = null!;

        [Unity.Dependency]
        public Services.ApplicationSettings.IApplicationSettingsService SettingsService { get; set; } = null!;

        [Unity.Dependency]
        public Services.Subscription.ISubscriptionService SubscriptionService { get; set; } = null!;

        [Unity.Dependency]
        public Infrastructure.Navigation.INavigationService NavigationService { get; set; } = null!;

        [Unity.Dependency] public Services.Dialogs.IDialogService DialogService { get; set; } = null!;

        [Unity.Dependency] public Services.Dialogs.IAlertService AlertService { get; set; } = null!;

        public override void Initialize()
        {
            base.Initialize();

            // The email is stored in settings whenever the incoming info carries a non-blank one.
            SubscriptionService.SubscriptionInfoChanged += (_, e) =>
            {
                var newInfo = e.Value;
                // Despite its name, this tests the same incoming Email as newInfo, so it is true
                // when the new email is blank and the Confirmed branch below runs only when a
                // non-blank email arrived.
                var oldInfoEmail = string.IsNullOrWhiteSpace(e.Value.Email);
                if (!string.IsNullOrWhiteSpace(newInfo.Email))
                {
                    SettingsService.UserEmailAddress.Value = newInfo.Email;
                }

                // The value is set only when it differs, so repeated updates with an email do not
                // rewrite an unchanged Confirmed status.
                if (!oldInfoEmail && SettingsService.LinkingStatus.Value != Services.Linking.DeviceLinkingStatus.Confirmed)
                {
                    SettingsService.LinkingStatus.Value = Services.Linking.DeviceLinkingStatus.Confirmed;
                }
            };
        }

        protected virtual void Close(UIEventDescription description)
        {
            TrackUIClickEvent(description);
            // Hiding is left to whatever subscribes to HideMainWindowEvent through the event
            // aggregator.
            EventAggregator.GetEvent<Events.MainWindow.HideMainWindowEvent>().Publish();
        }

        protected virtual void GoBack(UIEventDescription description)
        {
            TrackUIClickEvent(description);
            NavigationService.GoBack();
        }

        private void Minimize(UIEventDescription description)
        {
            TrackUIClickEvent(description);
            EventAggregator.GetEvent<Events.MainWindow.MinimizeMainWindowEvent>().Publish();
        }

        /// <summary>
        /// Example: NavigateTo&lt;SomeView&gt;() sends parameters holding "Notes" mapped to an
        /// empty string.
        /// </summary>
        protected void NavigateTo<TView>(string notes = "")
        {
            var parameters = new NavigationParameters
            {
                { "Notes", notes }
            };

            NavigateTo<TView>(parameters);
        }

        protected void NavigateTo<TView>(NavigationParameters parameters)
        {
            Check.NotNull(parameters, nameof(parameters));

            // Only the simple type name is used, so view types with the same name in different
            // namespaces produce the same view name; a null region name is passed through to the
            // navigation service.
            var viewName = typeof(TView).Name;
            NavigationService.Navigate(regionName: null, viewName, parameters);
        }

        protected void TrackUIClickEvent(UIEventDescription description)
        {
            // A null description means nothing is tracked, and callers such as Close, GoBack and
            // Minimize carry on with their action.
            if (description is null)
            {
                return;
            }

            var e = description.CreateUIClickEvent();
            EventTracker.Track(e);
        }

        protected void TrackUIViewEvent(string? placement, DynamicBag notes)
        {
            var e = Foundation.Common.Data.DataContract.Create<Tracking.IUIViewEvent>();
            e.Placement = placement;
            // A null bag gives null Notes; otherwise the bag is serialized to JSON text.
            e.Notes = notes is null ? null : notes.FormatToJson();
            EventTracker.Track(e);
        }

        protected void TrackUIViewEvent(string? placement, string? notes = null)
        {
            var e = Foundation.Common.Data.DataContract.Create<Tracking.IUIViewEvent>();
            e.Placement = placement;
            e.Notes = notes;
            EventTracker.Track(e);
        }
    }
}
