/*
 * Shows the privacy-policy update screen and records that it was accepted. On navigation it takes
 * the "shownWithMainWindow" parameter as Notes and tracks a view event with it. Accept tracks the
 * click, marks the popup as shown and then runs the launch strategy. The other command tracks the
 * click and opens the policy link in the browser.
 */
using Foundation.Annotations;
using Prism.Commands;
using Prism.Regions;
using System.Windows.Input;
using ZenneBex.Executable.Launcher.Strategies;
using ZenneBex.Executable.Services;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels;
using Vpn.Client.Services.PrivacyPolicyUpdate;

namespace ZenneBex.Executable.ViewModels
{
    internal sealed class PrivacyPolicyUpdateViewModel : ClientViewModelBase
    {
        #region Private fields

        private readonly IAppLaunchStrategy applicationLaunchStrategy;
        private readonly IExternalLinkCatalog externalLinkCatalog;
        private readonly IPrivacyPolicyUpdateService privacyPolicyUpdateService;

        #endregion Private fields

        #region Constructors

        public PrivacyPolicyUpdateViewModel(
            IAppLaunchStrategy applicationLaunchStrategy,
            IPrivacyPolicyUpdateService privacyPolicyUpdateService,
            IExternalLinkCatalog externalLinkCatalog)
        {
            // All three dependencies are checked at construction, so the command handlers use them
            // without further null checks.
            this.applicationLaunchStrategy = Check.NotNull(applicationLaunchStrategy, nameof(applicationLaunchStrategy));
            this.privacyPolicyUpdateService = Check.NotNull(privacyPolicyUpdateService, nameof(privacyPolicyUpdateService));
            this.externalLinkCatalog = Check.NotNull(externalLinkCatalog, nameof(externalLinkCatalog));
        }

        #endregion Constructors

        #region Properties

        public ICommand AcceptCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(Accept);
            }
        }

        public ICommand PrivacyPolicyCommand
        {
            get
            {
                return new DelegateCommand<UIEventDescription>(OpenPrivacyPolicy);
            }
        }

        #region Services

        private IAppLaunchStrategy ApplicationLaunchStrategy => applicationLaunchStrategy;
        private IExternalLinkCatalog ExternalLinkCatalog => externalLinkCatalog;
        private IPrivacyPolicyUpdateService PrivacyPolicyUpdateService => privacyPolicyUpdateService;

        #endregion Services

        #endregion Properties

        #region Methods

        public override void OnNavigatedTo(NavigationContext navigationContext)
        {
            Check.NotNull(navigationContext, nameof(navigationContext));
            base.OnNavigatedTo(navigationContext);

            // The parameter value is cast to string, so a non-string value here throws
            // InvalidCastException before the view event is tracked.
            Notes = (string)navigationContext.Parameters["shownWithMainWindow"];

            TrackUIViewEvent("privacy_policy_update", Notes);
        }

        private void Accept(UIEventDescription d)
        {
            TrackUIClickEvent(d);
            // The popup is marked as shown before the launch strategy runs, so the flag is already
            // set even if Execute throws.
            PrivacyPolicyUpdateService.SetPrivacyPolicyPopupShown();
            ApplicationLaunchStrategy.Execute();
        }

        private void OpenPrivacyPolicy(UIEventDescription d)
        {
            TrackUIClickEvent(d);
            // Opens whatever URI the link catalog provides; this path does not mark the popup as
            // shown.
            BrowserService.OpenUrl(ExternalLinkCatalog.PrivacyPolicyUri);
        }

        #endregion
    }
}
