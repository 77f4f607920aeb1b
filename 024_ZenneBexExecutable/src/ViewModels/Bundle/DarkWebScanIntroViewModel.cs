/*
 * Backs the dark web scan intro screen, logging a view event on arrival and handling the ShowMe
 * command. The command logs the click and then opens the results view if a JWT is already
 * initialized. Otherwise it opens the sign-in view with a callback that opens results and a "DWS"
 * header key, the same flow the bundle screen uses.
 */
using System;
using System.Windows.Input;
using Foundation.Annotations;
using Vpn.Client.Interface.Tracking;
using ZenneBex.Executable.Views.Auth;
using ZenneBex.Executable.Views.Bundle;
using Vpn.Client.Services.Api;
using Prism.Regions;
using Prism.Commands;

namespace ZenneBex.Executable.ViewModels.Bundle
{
    internal sealed class DarkWebScanIntroViewModel : SelnerexViewModelBase
    {
        public DarkWebScanIntroViewModel(IJWTAuthService authService)
        {
            AuthService = Check.NotNull(authService, nameof(authService));
        }

        private IJWTAuthService AuthService { get; }

        /// <summary>
        /// A new DelegateCommand is built on every read of this property.
        /// </summary>
        public ICommand ShowMeCommand =>
            new DelegateCommand<UIEventDescription>(OnShowMe);

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            TrackUIViewEvent("DWS_learn_more");
        }

        private async void OnShowMe(UIEventDescription description)
        {
            // Unlike the bundle screen, the description supplied by the view is tracked as is.
            TrackUIClickEvent(description);
            if (await AuthService.IsJwtInitialized())
            {
                NavigateTo<DarkWebScanResultView>();
            }
            else
            {
                var parameters = new NavigationParameters();
                parameters.Add("SuccessActionKey", (Action) NavigateToDwsAfter);
                parameters.Add("HeaderKey", "DWS");
                NavigateTo<SignInPasswordView>(parameters);
            }
        }

        /// <summary>
        /// Passed to the sign-in view under "SuccessActionKey"; it only navigates to the results
        /// view.
        /// </summary>
        private void NavigateToDwsAfter()
        {
            NavigateTo<DarkWebScanResultView>();
        }
    }
}
