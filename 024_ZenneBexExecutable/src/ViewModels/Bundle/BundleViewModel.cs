/*
 * Drives the bundle home screen. On each navigation it logs a view event, marks the screen as
 * shown in settings and copies each API's IsAvailable flag into a bindable property. Two commands
 * route clicks. PassWatch goes straight to its intro view. Dark web scan shows its intro on the
 * first click, as flagged by DwsDetailsShown, and shows results on later clicks, going through
 * sign-in when no JWT is initialized.
 */
using System;
using System.Windows.Input;
using Foundation.Annotations;
using Vpn.Client.Interface.Tracking;
using ZenneBex.Executable.Views.Auth;
using ZenneBex.Executable.Views.Bundle;
using Vpn.Client.Services.Api;
using Vpn.Client.Services.Api.IdentityGuard;
using Vpn.Client.Services.Api.PassWatch;
using Prism.Regions;
using Prism.Commands;

namespace ZenneBex.Executable.ViewModels.Bundle
{
    internal sealed class BundleViewModel : SelnerexViewModelBase
    {
        public BundleViewModel(IJWTAuthService authService, IPassWatchApi passWatchApi,
            IIdentityGuardApi identityGuardApi)
        {
            AuthService = Check.NotNull(authService, nameof(authService));
            PassWatchApi = Check.NotNull(passWatchApi, nameof(passWatchApi));
            IdentityGuardApi = Check.NotNull(identityGuardApi, nameof(identityGuardApi));
        }

        private IJWTAuthService AuthService { get; }

        private IPassWatchApi PassWatchApi { get; }

        private IIdentityGuardApi IdentityGuardApi { get; }

        /// <summary>
        /// Expression-bodied, so each read of the property builds a new DelegateCommand instance,
        /// here and for DarkWebScanCommand.
        /// </summary>
        public ICommand PassWatchCommand =>
            new DelegateCommand<UIEventDescription>(OnPassWatch);

        public ICommand DarkWebScanCommand =>
            new DelegateCommand<UIEventDescription>(OnDarkWebScan);

        public bool IsDarkWebScanAvailable
        {
            get => _isDarkWebScanAvailable;
            set => SetProperty(ref _isDarkWebScanAvailable, value, nameof(IsDarkWebScanAvailable));
        }

        public bool IsPassWatchAvailable
        {
            get => _isPassWatchAvailable;
            set => SetProperty(ref _isPassWatchAvailable, value, nameof(IsPassWatchAvailable));
        }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent("Bundle_Home");
            // Persisted flag recording that the bundle screen has been displayed at least once.
            SettingsService.BundleViewShown.Value = true;
            // This class reads availability only here, so a later change in either API is picked
            // up on the next navigation to this view.
            IsDarkWebScanAvailable = IdentityGuardApi.IsAvailable;
            IsPassWatchAvailable = PassWatchApi.IsAvailable;
        }

        private void OnPassWatch(UIEventDescription description)
        {
            TrackUIClickEvent(description);
            NavigateTo<PassWatchIntroView>();
        }

        private async void OnDarkWebScan(UIEventDescription description)
        {
            // The else branch sets this flag, so once it is true every later click skips the
            // intro.
            if (SettingsService.DwsDetailsShown.Value)
            {
                // The description passed in by the view is not tracked here; a fixed action and
                // placement are logged instead.
                TrackUIClickEvent(new UIEventDescription { Action = "DWS_show", Placement = "Bundle_Home" });
                // An already initialized JWT lets the user open results without signing in.
                if (await AuthService.IsJwtInitialized())
                {
                    NavigateTo<DarkWebScanResultView>();
                }
                else
                {
                    var parameters = new NavigationParameters();
                    // The sign-in view receives this callback so it can continue to the results
                    // after a successful login; "HeaderKey" tags the flow as "DWS".
                    parameters.Add("SuccessActionKey", (Action) NavigateToDwsAfter);
                    parameters.Add("HeaderKey", "DWS");
                    NavigateTo<SignInPasswordView>(parameters);
                }
            }
            else
            {
                TrackUIClickEvent(new UIEventDescription { Action = "DWS_learn_more", Placement = "Bundle_Home" });
                NavigateTo<DarkWebScanIntroView>();
                // Set after navigating, so the next click takes the results branch above.
                SettingsService.DwsDetailsShown.Value = true;
            }
        }

        /// <summary>
        /// Handed to the sign-in view as a delegate; it keeps a reference to this view model, and
        /// calling it opens the results view.
        /// </summary>
        private void NavigateToDwsAfter()
        {
            NavigateTo<DarkWebScanResultView>();
        }

        private bool _isDarkWebScanAvailable;
        private bool _isPassWatchAvailable;
    }
}
