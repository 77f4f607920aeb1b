/*
 * Shows a privacy-policy update screen at launch when a notice window is open and the notice has
 * not been shown in it; otherwise it hands off to the next strategy. On a first run the popup is
 * marked as shown and the next strategy runs, so new installations skip the notice. Any exception
 * is logged and the next strategy runs instead, so a failure here does not block startup.
 */
using System;

using NLog;

using Vpn.Client.Infrastructure.Navigation;
using Vpn.Client.Services.FirstRun;
using Vpn.Client.Services.PrivacyPolicyUpdate;

using Foundation.Annotations;

namespace ZenneBex.Executable.Launcher.Strategies
{
    internal sealed class PrivacyPolicyUpdateLaunchStrategy : IAppLaunchStrategy
    {
        private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

        private readonly IAppLaunchStrategy _nextStrategy;
        private readonly INavigationService _navigationService;
        private readonly IPrivacyPolicyUpdateService _privacyPolicyUpdateService;
        private readonly IFirstRunService _firstRunService;

        public PrivacyPolicyUpdateLaunchStrategy(
            IAppLaunchStrategy nextStrategy,
            IFirstRunService firstRunService,
            INavigationService navigationService,
            IPrivacyPolicyUpdateService privacyPolicyUpdateService)
        {
            _nextStrategy = Check.NotNull(nextStrategy, nameof(nextStrategy));
            _navigationService = Check.NotNull(navigationService, nameof(navigationService));
            _firstRunService = Check.NotNull(firstRunService, nameof(firstRunService));
            _privacyPolicyUpdateService = Check.NotNull(privacyPolicyUpdateService, nameof(privacyPolicyUpdateService));
        }

        private IAppLaunchStrategy NextStrategy => _nextStrategy;
        private INavigationService NavigationService => _navigationService;
        private IPrivacyPolicyUpdateService PrivacyPolicyUpdateService => _privacyPolicyUpdateService;
        private IFirstRunService FirstRunService => _firstRunService;

        public void Execute()
        {
            try
            {
                // The query runs before the first-run check. If it throws, even a first run goes
                // to the catch block, and the popup is not marked as shown.
                PrivacyPolicyUpdateInfo info = PrivacyPolicyUpdateService.QueryPrivacyPolicyUpdateInfo();

                if (FirstRunService.FirstRun)
                {
                    PrivacyPolicyUpdateService.SetPrivacyPolicyPopupShown();
                    NextStrategy.Execute();
                }
                else if (DateTimeOffset.UtcNow > info.EnableDate &&
                         DateTimeOffset.UtcNow < info.EffectiveDate &&
                         info.LastShownDate < info.EnableDate)
                {
                    // All three tests are strict: now must be after EnableDate and before
                    // EffectiveDate, and the last display must be before EnableDate. Example:
                    // enable day 1, effective day 30, now day 10 and last shown day 0 navigates
                    // here, while last shown day 5 runs the next strategy. On this path the next
                    // strategy is not run.
                    NavigationService.Navigate(Constants.NAVIGATION_REGION_MAIN, Constants.MODULENAME_PRIVACYPOLICYUPDATE);
                }
                else
                {
                    NextStrategy.Execute();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Failed to serve Privacy Policy Update.");
                NextStrategy.Execute();
            }
        }
    }
}
