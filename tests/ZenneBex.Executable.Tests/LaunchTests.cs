/*
 * Checks which first screen the app launcher picks and when it connects at start. CreateLauncher
 * builds a new chain on each call: AppLauncher over the privacy-policy strategy, which wraps the
 * default strategy. Both read settable subscription, update-wall, first-run and privacy-policy
 * services and navigate through a recording service that Screens flattens into region/view
 * strings. xUnit builds a new class instance per test, so every test starts with empty navigation
 * history and zero counts.
 */
using System;
using System.Linq;
using System.Threading;
using Foundation.Common.Data.Persistence;
using Vpn.Client.Services.UserSettings;
using Xunit;
using ZenneBex.Executable.Launcher;
using ZenneBex.Executable.Launcher.Strategies;

namespace ZenneBex.Executable.Tests
{
    /// <summary>The launcher over its strategy chain, as InterfaceModule registers it.</summary>
    public sealed class LaunchTests
    {
        private readonly RecordingNavigationService _navigation = new RecordingNavigationService();
        private readonly SettableSubscriptionService _subscription = new SettableSubscriptionService();
        private readonly FixedUpdateWallService _updateWall = new FixedUpdateWallService();
        private readonly FixedFirstRunService _firstRun = new FixedFirstRunService();
        private readonly CountingConnectOnAppStartService _connect = new CountingConnectOnAppStartService();
        private readonly FixedPrivacyPolicyUpdateService _privacyPolicy = new FixedPrivacyPolicyUpdateService();
        /// <summary>
        /// User settings come from a fully built ClientServices, so the launcher reads the settings
        /// service it registers, including AutoConnectOnStartup.
        /// </summary>
        private readonly IUserSettingsService _userSettings = new ClientServices().UserSettings;

        private IAppLauncher CreateLauncher()
        {
            var defaultStrategy = new DefaultAppLaunchStrategy(_navigation, _subscription, _updateWall, _firstRun, _userSettings, _connect);
            return new AppLauncher(new PrivacyPolicyUpdateLaunchStrategy(defaultStrategy, _firstRun, _navigation, _privacyPolicy));
        }

        /// <summary>
        /// Each navigation becomes Region/View, for example ContentRegion/SignInView, so asserts
        /// compare the whole ordered list.
        /// </summary>
        private string[] Screens => _navigation.Navigations.Select(x => x.Region + "/" + x.View).ToArray();

        [Fact]
        public void SendsANewUserToSignInAndFollowsTheSubscription()
        {
            CreateLauncher().Launch();
            Assert.Equal(new[] { "ContentRegion/SignInView" }, Screens);

            // Changes after launch make the chain navigate again: the free info leads to the
            // paywall, premium to the main view, and an empty info back to sign-in.
            _subscription.SubscriptionInfo = TestSupport.Free("user@example.com");
            _subscription.SubscriptionInfo = TestSupport.Premium("user@example.com");
            _subscription.SubscriptionInfo = new Vpn.Client.Services.Subscription.SubscriptionInfo();

            Assert.Equal(new[] { "ContentRegion/SignInView", "ContentRegion/PaywallView", "ContentRegion/MainView", "ContentRegion/SignInView" }, Screens);
            Assert.Equal(0, _connect.Connects);
        }

        [Fact]
        public void SendsAFreeUserToTheNoLicenceScreen()
        {
            _subscription.SubscriptionInfo = TestSupport.Free("user@example.com");

            CreateLauncher().Launch();

            Assert.Equal(new[] { "ContentRegion/PaywallView" }, Screens);
            Assert.Equal(0, _connect.Connects);
        }

        [Fact]
        public void SendsAPremiumUserHomeAndConnectsUnlessItIsTheFirstRun()
        {
            _subscription.SubscriptionInfo = TestSupport.Premium("user@example.com");

            CreateLauncher().Launch();

            Assert.Equal(new[] { "ContentRegion/MainView" }, Screens);
            // The connect runs on the thread pool, so the count is awaited with SpinUntil for up
            // to five seconds.
            Assert.True(SpinWait.SpinUntil(() => _connect.Connects == 1, TimeSpan.FromSeconds(5)));

            _firstRun.FirstRunAfterUpdate = true;
            CreateLauncher().Launch();
            // The connect runs on the pool and reads the first-run state there.
            Thread.Sleep(200);
            _userSettings.AutoConnectOnStartup.Value = false;
            _firstRun.FirstRunAfterUpdate = false;
            CreateLauncher().Launch();

            Thread.Sleep(200);
            // The count is still 1 after both later launches, so neither a first run after an
            // update nor AutoConnectOnStartup set to false starts a connect; the sleeps give any
            // pooled connect time to be counted first.
            Assert.Equal(1, _connect.Connects);
        }

        [Fact]
        public void ShowsTheUpdateWallBeforeAnythingElse()
        {
            _subscription.SubscriptionInfo = TestSupport.Premium("user@example.com");
            _updateWall.IsUpdateWallRequested = true;

            CreateLauncher().Launch();

            Assert.Equal(new[] { "ContentRegion/UpdateWallView" }, Screens);
        }

        [Fact]
        public void ShowsThePrivacyPolicyUpdateOnlyInsideItsWindow()
        {
            var now = DateTimeOffset.UtcNow;
            // By this test's own comments the dates are the enable date, the effective date and
            // the last display: the window runs from a day ago to a day ahead, and the last
            // display, two days ago, falls before it, so the notice is shown.
            _privacyPolicy.Info = FixedPrivacyPolicyUpdateService.Dates(now.AddDays(-1), now.AddDays(1), now.AddDays(-2));

            CreateLauncher().Launch();
            Assert.Equal(new[] { "ContentRegion/PrivacyPolicyUpdateView" }, Screens);

            // Already shown since it was enabled: the launch goes on to the first screen.
            _navigation.Navigations.Clear();
            _privacyPolicy.Info = FixedPrivacyPolicyUpdateService.Dates(now.AddDays(-1), now.AddDays(1), now);
            CreateLauncher().Launch();
            Assert.Equal(new[] { "ContentRegion/SignInView" }, Screens);

            // Past its effective date.
            _navigation.Navigations.Clear();
            // The whole window lies in the past, so the launch goes straight to sign-in and the
            // popup is never marked shown.
            _privacyPolicy.Info = FixedPrivacyPolicyUpdateService.Dates(now.AddDays(-2), now.AddDays(-1), now.AddDays(-3));
            CreateLauncher().Launch();
            Assert.Equal(new[] { "ContentRegion/SignInView" }, Screens);
            Assert.False(_privacyPolicy.PopupShown);
        }

        [Fact]
        public void CountsTheNoticeAsShownOnAFirstRun()
        {
            var now = DateTimeOffset.UtcNow;
            _privacyPolicy.Info = FixedPrivacyPolicyUpdateService.Dates(now.AddDays(-1), now.AddDays(1), now.AddDays(-2));
            // On a first run the notice is marked shown without navigating to it, so the launch
            // goes straight to sign-in.
            _firstRun.FirstRun = true;

            CreateLauncher().Launch();

            Assert.True(_privacyPolicy.PopupShown);
            Assert.Equal(new[] { "ContentRegion/SignInView" }, Screens);
        }
    }
}
