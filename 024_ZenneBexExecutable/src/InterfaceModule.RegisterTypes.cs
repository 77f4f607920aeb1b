/*
 * Fills Prism's container for this module: first the app-launch strategy chain, the launcher and
 * the update-wall presenter as singletons, then every screen, dialog and notification for
 * navigation. The first-screen names in Constants and ViewNames only resolve because their views
 * appear in this list.
 */
using Prism.Ioc;
using Vpn.Client.Infrastructure.Extensions;
using ZenneBex.Executable.Launcher;
using ZenneBex.Executable.Launcher.Strategies;
using ZenneBex.Executable.Services;
using ZenneBex.Executable.Views;
using ZenneBex.Executable.Views.Auth;
using ZenneBex.Executable.Views.Bundle;
using ZenneBex.Executable.Views.Diagnostics;
using ZenneBex.Executable.Views.Dialogs;
using ZenneBex.Executable.Views.Dialogs.Info;
using ZenneBex.Executable.Views.Dialogs.Notifications;
using ZenneBex.Executable.Views.SplitTunneling;

namespace ZenneBex.Executable
{
    public sealed partial class InterfaceModule
    {
        /// <summary>
        /// Registers the launcher over its strategy chain (the privacy-policy notice first, then the
        /// default first-screen choice), the update-wall presenter, and every screen and dialog for
        /// navigation under its short type name, the name NavigateTo&lt;T&gt;, the dialog service and
        /// <see cref="Navigation.ViewNames"/> use.
        /// </summary>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The default first-screen choice is the innermost link of the chain. It is registered
            // first so that the decorator on the next line has a registration to wrap.
            containerRegistry.RegisterSingleton<IAppLaunchStrategy, DefaultAppLaunchStrategy>();
            containerRegistry.RegisterSingletonDecorator<IAppLaunchStrategy, PrivacyPolicyUpdateLaunchStrategy>();
            // One launcher instance serves the whole program.
            containerRegistry.RegisterSingleton<IAppLauncher, AppLauncher>();
            // Registered by its concrete class, so it is resolved as UpdateWallPresenter itself
            // and shared.
            containerRegistry.RegisterSingleton<UpdateWallPresenter>();

            // The home screen the launch opens, named by ViewNames.MainView.
            containerRegistry.RegisterForNavigation<MainView>();
            containerRegistry.RegisterForNavigation<AccountView>();
            containerRegistry.RegisterForNavigation<BadRatingView>();
            containerRegistry.RegisterForNavigation<ExcludeDomainsView>();
            // The screen the privacy-policy launch strategy leads to, as
            // ViewNames.PrivacyPolicyUpdate.
            containerRegistry.RegisterForNavigation<PrivacyPolicyUpdateView>();
            containerRegistry.RegisterForNavigation<ProtocolsView>();
            containerRegistry.RegisterForNavigation<SelectVirtualLocationView>();
            containerRegistry.RegisterForNavigation<SettingsView>();
            containerRegistry.RegisterForNavigation<SpecialFeaturesView>();
            containerRegistry.RegisterForNavigation<SupportView>();
            // The screen opened while an update wall is requested, as ViewNames.UpdateWall.
            containerRegistry.RegisterForNavigation<UpdateWallView>();
            // The sign-in screen, named by ViewNames.SignIn.
            containerRegistry.RegisterForNavigation<SignInView>();
            containerRegistry.RegisterForNavigation<SignInPasswordView>();
            // ViewNames.Paywall spells this name as a literal "PaywallView" rather than nameof, so
            // renaming this class needs that constant changed by hand.
            containerRegistry.RegisterForNavigation<PaywallView>();
            containerRegistry.RegisterForNavigation<BundleView>();
            containerRegistry.RegisterForNavigation<DarkWebScanIntroView>();
            containerRegistry.RegisterForNavigation<DarkWebScanResultView>();
            containerRegistry.RegisterForNavigation<GetPassWatchView>();
            containerRegistry.RegisterForNavigation<PassWatchIntroView>();
            containerRegistry.RegisterForNavigation<DebugView>();
            containerRegistry.RegisterForNavigation<SplitTunnelingView>();
            containerRegistry.RegisterForNavigation<SplitTunnelingSelectionView>();

            // Dialogs and notifications are registered the same way, so the dialog service finds
            // them by their short type names; one left out here cannot be opened by name.
            containerRegistry.RegisterForNavigation<AddDomainDialog>();
            containerRegistry.RegisterForNavigation<ConfirmationDialog>();
            containerRegistry.RegisterForNavigation<DeleteDomainDialog>();
            containerRegistry.RegisterForNavigation<RatingDialog>();
            containerRegistry.RegisterForNavigation<ReconnectDialog>();
            containerRegistry.RegisterForNavigation<SignOutDialog>();
            containerRegistry.RegisterForNavigation<ConnectionInfoDialog>();
            containerRegistry.RegisterForNavigation<DarkWebScanDialog>();
            containerRegistry.RegisterForNavigation<LocationInfoDialog>();
            containerRegistry.RegisterForNavigation<SecuredInfoDialog>();
            containerRegistry.RegisterForNavigation<ErrorNotification>();
            containerRegistry.RegisterForNavigation<ErrorNotificationWithAction>();
            containerRegistry.RegisterForNavigation<SuccessNotification>();
        }
    }
}
