/*
 * Backs the sign-out confirmation: navigating in shows the stored user email and clears the
 * waiting flag. The sign-out command sets waiting, records the click and stops with an error alert
 * when no network is available; otherwise it unlinks the device and judges success by the stored
 * linking status, clearing the email and showing a success alert only when it reads NotLinked. A
 * UnifiedApiException is logged and reported as a failed sign-out, and the finally block dismisses
 * the dialog on every path. The network checker arrives through the constructor, while the linking
 * service is set by Unity property injection.
 */
namespace ZenneBex.Executable.ViewModels.Dialogs
{
    using System;
    using System.Windows.Input;
    using Prism.Commands;
    using Prism.Regions;
    using Vpn.Client.Interface.Common;
    using Vpn.Client.Interface.Tracking;
    using Vpn.Client.Services.Dialogs;
    using Vpn.Client.Services.Linking;
    using Vpn.Client.Services.NetworkAvailability;
    using Unity;
    using global::NLog;
    using Foundation.UnifiedApi;

    internal sealed class SignOutDialogViewModel : DialogViewModel
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private string email;
        private bool isWaiting;
        private ILinkingService linkingService;

        private readonly INetworkAvailabilityChecker networkAvailabilityChecker;

        public SignOutDialogViewModel(INetworkAvailabilityChecker networkAvailabilityChecker)
            : base()
        {
            this.networkAvailabilityChecker = networkAvailabilityChecker;
        }

        public ICommand SignOutCommand => new DelegateCommand<UIEventDescription>(this.SignOut);

        public string Email
        {
            get => this.email;
            set => this.SetProperty(ref this.email, value, nameof(this.Email));
        }

        public bool IsWaiting
        {
            get => this.isWaiting;
            set => this.SetProperty(ref this.isWaiting, value);
        }

        /// <summary>
        /// The Unity container sets this after construction because of the Dependency attribute,
        /// and SignOut calls it without a null check.
        /// </summary>
        [Dependency]
        internal ILinkingService LinkingService { get => this.linkingService; set => this.linkingService = value; }

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);

            this.TrackUIViewEvent("SignOutDialog");

            // Cleared on each display so the waiting state left by an earlier sign-out attempt
            // does not carry over.
            this.IsWaiting = false;

            this.Email = this.SettingsService.UserEmailAddress.Value;
        }

        private async void SignOut(UIEventDescription description)
        {
            this.IsWaiting = true;
            this.TrackUIClickEvent(description);
            try
            {
                if (!this.networkAvailabilityChecker.IsNetworkAvailable)
                {
                    this.AlertService.ShowError(new AlertMetadata(LocalizedResources.Connection_NoInternetConnection, "NetIssue"));
                    // Returning from inside try still runs the finally block, so the dialog closes
                    // after the error alert.
                    return;
                }

                await this.LinkingService.UnlinkDevice();

                // Success is read from the stored linking status after the call, not from anything
                // UnlinkDevice returns.
                if (this.SettingsService.LinkingStatus.Value == DeviceLinkingStatus.NotLinked)
                {
                    this.SettingsService.UserEmailAddress.Value = string.Empty;
                    this.AlertService.ShowSuccess(LocalizedResources.SignOut_SignedOut, "TopAlert");
                }
                else
                {
                    // There is a possibility that the device status is not unlinked even after this.LinkingService.UnlinkDevice();
                    // Check if so, then Show Toast Error notifying users to try again
                    this.AlertService.ShowError(LocalizedResources.SignOut_FailedToSignOut, "NetIssue");
                }
            }
            catch (UnifiedApiException ex)
            {
                Logger.Error(ex, "OAuth API Error!");
                this.AlertService.ShowError(LocalizedResources.SignOut_FailedToSignOut, "NetIssue");
            }
            finally
            {
                this.DialogService.DismissDialog();
            }
        }
    }
}
