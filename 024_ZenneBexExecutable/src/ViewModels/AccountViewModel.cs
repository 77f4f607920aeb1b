/*
 * Backs the account page by holding the signed-in email, subscription expiry and device counts as
 * bindable properties, and by exposing commands that record a click event and then open a sign-out
 * dialog or a browser link. The values come from SubscriptionService in two ways. A full copy is
 * taken each time the page is navigated to. The SubscriptionInfoChanged handler attached in
 * Initialize refreshes them whenever the service reports new info. ProductInstance, SupportService
 * and LinkingService are filled by Unity property injection after the constructor runs, so none of
 * them can be used inside the constructor.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Foundation.Annotations;
using Foundation.Sdk;
using Prism.Commands;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.Views.Dialogs;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.Support;

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class AccountViewModel : SelnerexViewModelBase
    {
        /// <summary>
        /// Source of every external address the browser commands open; set once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly IExternalLinkCatalog _linkCatalog;
        private int _linkedDevices;
        private int _maxDevices;
        private string _email;
        private DateTime _expirationDate;
        private IProductInstance _productInstance;
        private ISupportService _supportService;
        private ILinkingService _linkingService;

        /// <summary>
        /// Each read of these expression-bodied properties builds a new DelegateCommand. Every
        /// command takes the UI event description so the click can be tracked before its action
        /// runs.
        /// </summary>
        public ICommand ShowTermsOfServiceCommand => new DelegateCommand<UIEventDescription>(ExecuteShowTermsOfService);
        public ICommand ShowPrivacyPolicyCommand => new DelegateCommand<UIEventDescription>(ExecuteShowPrivacyPolicy);
        public ICommand SignOutCommand => new DelegateCommand<UIEventDescription>(ExecuteSignOut);
        public ICommand ManageAccountCommand => new DelegateCommand<UIEventDescription>(ExecuteManageAccount);

        public string Version
        {
            get
            {
                // For any build component other than 99, the version's own string is returned. For
                // build 99 the release is appended in parentheses, formatted with invariant
                // culture; for example, version 2.1.99 with release R gives "2.1.99 (R)".
                // ProductInstance must already be injected, or this getter dereferences null.
                if (ProductInstance.Version.Build != 99)
                    return ProductInstance.Version.ToString();

                return string.Format(
                    CultureInfo.InvariantCulture,
                    "{0} ({1})",
                    ProductInstance.Version,
                    ProductInstance.Release);
            }
        }

        public int LinkedDevices
        {
            get => _linkedDevices;
            set => SetProperty(ref _linkedDevices, value, nameof(LinkedDevices));
        }

        public int MaxDevices
        {
            get => _maxDevices;
            set => SetProperty(ref _maxDevices, value, nameof(MaxDevices));
        }

        public string Email
        {
            get => _email;
            set => SetProperty(ref _email, value, nameof(Email));
        }

        public DateTime ExpirationDate
        {
            get => _expirationDate;
            set => SetProperty(ref _expirationDate, value, nameof(ExpirationDate));
        }

        /// <summary>
        /// Unity sets this after construction, which is why Version, not the constructor, is the
        /// first place that reads it.
        /// </summary>
        [Unity.Dependency]
        internal IProductInstance ProductInstance
        {
            get => _productInstance;
            set => _productInstance = value;
        }

        /// <summary>
        /// Support service instance.
        /// </summary>
        [Unity.Dependency]
        internal ISupportService SupportService
        {
            get => _supportService;
            set => _supportService = value;
        }

        [Unity.Dependency]
        internal ILinkingService LinkingService
        {
            get => _linkingService;
            set => _linkingService = value;
        }

        public AccountViewModel(IExternalLinkCatalog linkCatalog)
        {
            // The catalog is checked before it is stored because all three link commands read from
            // it unconditionally.
            Check.NotNull(linkCatalog, nameof(linkCatalog));

            _linkCatalog = linkCatalog;
        }

        public override void Initialize()
        {
            base.Initialize();

            // Hooked here rather than in the constructor so base initialization runs first; the
            // handler keeps the bound properties current between navigations.
            SubscriptionService.SubscriptionInfoChanged += OnSubscriptionInfoChanged;
        }

        public override void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            TrackUIViewEvent("View_Account");

            // Pulls the current info on every arrival, so the page shows up-to-date values even if
            // no change event fired while it was hidden.
            SetFromSubscriptionInfo(SubscriptionService.SubscriptionInfo);
            Email = SubscriptionService.SubscriptionInfo.Email;
            ExpirationDate = SubscriptionService.SubscriptionInfo.ExpirationDate;
            MaxDevices = SubscriptionService.SubscriptionInfo.MaxDevices;
            LinkedDevices = SubscriptionService.SubscriptionInfo.LinkedDevices;
        }

        private void OnSubscriptionInfoChanged(object sender, Foundation.Common.ValueEventArgs<SubscriptionInfo> e)
        {
            SetFromSubscriptionInfo(e.Value);
        }

        /// <summary>
        /// Each assignment goes through SetProperty with an explicit name, so only the four bound
        /// account properties are touched.
        /// </summary>
        private void SetFromSubscriptionInfo(SubscriptionInfo info)
        {
            Email = info.Email;
            ExpirationDate = info.ExpirationDate;
            MaxDevices = info.MaxDevices;
            LinkedDevices = info.LinkedDevices;
        }

        private void ExecuteSignOut(UIEventDescription d)
        {
            TrackUIClickEvent(d);
            // Sign-out is not performed here; the dialog is shown and handles it.
            DialogService.Show<SignOutDialog>();
        }

        private void ExecuteManageAccount(UIEventDescription d)
        {
            TrackUIClickEvent(d);
            BrowserService.OpenUrl(_linkCatalog.ManageAccountUri);
        }

        private void ExecuteShowTermsOfService(UIEventDescription d)
        {
            TrackUIClickEvent(d);
            BrowserService.OpenUrl(_linkCatalog.TermsOfServiceUri);
        }

        private void ExecuteShowPrivacyPolicy(UIEventDescription d)
        {
            TrackUIClickEvent(d);
            BrowserService.OpenUrl(_linkCatalog.PrivacyPolicyUri);
        }
    }
}
