/*
 * Tests the client's account services for a free user's purchases, sign-in, sign-out and e-mail
 * linking through LinkingService, banner campaigns, user settings sent to the service, and the
 * first run after an update. Each test builds its own ClientServices, resolves the services it
 * needs, and then checks what ClientServices exposes: Aura accounts, the settings the service
 * received, shown alerts and tracked events. Effects that happen later are polled with
 * ClientServices.Eventually instead of being checked at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Foundation.Common.Rpc.Subscription;
using Foundation.Vpn;
using Newtonsoft.Json.Linq;
using Vpn.Client.Services.ApplicationSettings;
using Vpn.Client.Services.FirstRun;
using Vpn.Client.Services.Linking;
using Vpn.Client.Services.Promotion;
using Vpn.Client.Services.Subscription;
using Vpn.Client.Services.UserSettings;
using Vpn.Common.Rpc.Commands;
using Xunit;

namespace Vpn.Client.Services.Tests
{
    public sealed class AccountTests
    {
        [Fact]
        public async Task FreeUser_StaysFree_AndAPurchaseIsNotPaid()
        {
            // The services are disposed when the test ends, so each test starts from its own set.
            using var services = new ClientServices();
            var subscription = services.Resolve<ISubscriptionService>();

            await subscription.UpdateSubscriptionInfo();
            // The payment sits between two refreshes, so the assertions see the subscription as
            // read after the attempt: still Free, with an error other than None.
            var receipt = await subscription.SubmitPayment("premium_1m", new PaymentDetails());
            await subscription.UpdateSubscriptionInfo();

            Assert.NotEqual(PurchaseError.None, receipt.Error);
            Assert.Equal(UserType.Free, subscription.SubscriptionInfo.UserType);
            Assert.Equal(UserType.Free, services.Resolve<IUserService>().UserType);
            Assert.NotEmpty(subscription.AvailableProducts);
        }

        [Fact]
        public async Task SignInAndSignOut_ThroughLinking_ChangeTheAccountTheServicesSee()
        {
            using var services = new ClientServices();
            using var linking = services.Resolve<LinkingService>();
            var settings = services.Resolve<IApplicationSettingsService>();
            var subscription = services.Resolve<ISubscriptionService>();
            var user = services.Resolve<IUserService>();
            // The account has to exist before SignIn, which uses the same e-mail and password.
            services.Aura.AddAccount("user@example.com", "secret");

            var info = await linking.SignIn("user@example.com", "secret");

            Assert.True(info.IsSignedIn);
            Assert.True(user.SignedIn);
            Assert.Equal("user@example.com", subscription.SubscriptionInfo.Email);
            Assert.Equal(DeviceLinkingStatus.Confirmed, settings.LinkingStatus.Value);
            // Finding "user_info" among the tracked events shows that sign-in reported the user.
            Assert.Contains("user_info", services.Tracker.Events);

            // Unlinking undoes what sign-in set: the user is signed out, linking falls back to
            // NotLinked and the stored e-mail becomes empty.
            await linking.UnlinkDevice();

            Assert.False(user.SignedIn);
            Assert.False(subscription.SubscriptionInfo.IsSignedIn);
            Assert.Equal(DeviceLinkingStatus.NotLinked, settings.LinkingStatus.Value);
            Assert.Equal(string.Empty, settings.UserEmailAddress.Value);
        }

        /// <summary>
        /// A campaign with the banner template is offered as the banner only; signing in re-evaluates
        /// the campaigns for a free user.
        /// </summary>
        [Fact]
        public async Task BannerCampaign_IsShownAsBanner_AndNeverFullScreen()
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // The campaign took effect 60 seconds ago and ends 3600 seconds from now, so it is
            // active when read. For example, at now = 1000 its window runs from 940 to 4600.
            var campaign = new JObject { ["Id"] = "spring", ["TemplateId"] = PromotionPresentationTemplate.Banner, ["EffectiveUnixDate"] = now - 60, ["ExpirationUnixDate"] = now + 3600 };
            // configure replaces the Promotions list before the services start, so this campaign
            // is the only one offered.
            using var services = new ClientServices(configure: x => x["Promotions"]["Promotions"] = new JArray(campaign));
            var promotions = services.Resolve<IPromotionService>();
            var fullScreen = 0;
            // Counts full-screen requests; a count of zero proves the banner template never goes
            // full screen.
            promotions.FullPromotionRequested += (_, _) => fullScreen++;
            using var linking = services.Resolve<LinkingService>();
            services.Aura.AddAccount("user@example.com", "secret");

            await linking.SignIn("user@example.com", "secret");

            // The banner appears only after sign-in re-evaluates the campaigns, so it is polled
            // rather than checked at once.
            Assert.True(await ClientServices.Eventually(() => promotions.VisibleBanner != null));
            Assert.Equal("spring", promotions.VisibleBanner.Id);
            Assert.Equal(0, fullScreen);
        }

        [Fact]
        public async Task LinkingByEmail_WaitsForConfirmation_ThenTheDeviceIsLinked()
        {
            using var services = new ClientServices();
            using var linking = services.Resolve<LinkingService>();
            // failure starts as a non-null marker, so the Null assertion passes only if LinkDevice
            // called back with null.
            string failure = "none";

            await linking.LinkDevice("other@example.com", x => failure = x);

            Assert.Null(failure);
            Assert.Equal(new[] { "LinkingCheckInbox" }, services.Alerts.Shown);
            Assert.Equal(DeviceLinkingStatus.WaitingForConfirmation, services.Resolve<IApplicationSettingsService>().LinkingStatus.Value);
            Assert.Equal("other@example.com", services.Resolve<ISubscriptionService>().SubscriptionInfo.Email);
        }

        [Fact]
        public async Task UserSettings_ReachTheService_AndAProtocolWithoutKillSwitchTurnsItOff()
        {
            using var services = new ClientServices();
            var settings = services.Resolve<IUserSettingsService>();

            settings.KillSwitch.Value = true;
            Assert.True(services.Service.UserSettings.KillSwitch);

            settings.ExcludedDomainsList.Value = new[]
            {
                new ExcludedDomain { Domain = "bank.example", Excluded = true },
                new ExcludedDomain { Domain = "news.example", Excluded = false },
            };
            // The protocol is set after the kill switch. IKEv2 then turns the kill switch off,
            // both in what is sent and in the local setting.
            settings.Protocol.Value = "IKEv2";

            var sent = services.Service.UserSettings;
            Assert.Equal("IKEv2", sent.VpnProtocol);
            Assert.False(sent.KillSwitch);
            Assert.False(settings.KillSwitch.Value);
            // Only entries with Excluded set are sent, so news.example is left out.
            Assert.Equal(new[] { "bank.example" }, sent.ExcludeDomainsList);
        }

        [Fact]
        public async Task FirstRunAfterUpdate_ReconnectsWhenTheServiceWasConnected_AndClearsTheFlags()
        {
            using var services = new ClientServices(initialize: false);
            // Connecting to GB and then stopping the service sets up a service that was connected
            // before the update.
            services.Service.Execute(new VpnConnectCommand { Location = "GB", Reason = VpnConnectionReason.UI });
            services.Service.Stop();
            var flags = Path.Combine(services.DataPath, nameof(FirstRun));
            Directory.CreateDirectory(flags);
            // The flag is written before Initialize so that the first-run service sees it on
            // start. Its folder is named after the FirstRun namespace through nameof.
            File.WriteAllText(Path.Combine(flags, "FirstRunAfterUpdate"), string.Empty);

            services.Initialize();
            var firstRun = services.Resolve<IFirstRunService>();
            Assert.True(firstRun.FirstRunAfterUpdate);
            Assert.False(firstRun.FirstRun);

            services.Service.Start();
            // The restarted service must synchronize before the reconnect can be expected.
            Assert.True(await services.Synchronization.SynchronizeAsync());

            Assert.True(await ClientServices.Eventually(() => services.Service.State == Common.Rpc.ConnectionState.Connected));
            // The flag file is deleted once it has been handled, so a later start is no longer a
            // first run after an update.
            Assert.True(await ClientServices.Eventually(() => !File.Exists(Path.Combine(flags, "FirstRunAfterUpdate"))));
        }
    }
}
