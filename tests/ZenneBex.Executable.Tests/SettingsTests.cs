/*
 * Drives SettingsViewModel's setters and checks where each change lands: in the
 * IUserSettingsService values, in the VPN service object's UserSettings reached through the
 * synchronization service, and in the click events kept by the recording tracker. xUnit makes a
 * new class instance for each test, so each test gets its own container, settings directory and
 * tracker. The kill-switch test flips AnsweringConfirmationDialogService.Answer between two
 * attempts, because the view model asks before turning the switch on.
 */
using System;
using System.Linq;
using System.Threading;
using Foundation.Common.Data.Persistence;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Services.UserSettings;
using Xunit;
using ZenneBex.Executable.ViewModels;

namespace ZenneBex.Executable.Tests
{
    /// <summary>The toggles of the settings screen, as the screen's view model sets them, up to the VPN service stand-in.</summary>
    public sealed class SettingsTests
    {
        private readonly ClientServices _services = new ClientServices();
        private readonly IUserSettingsService _userSettings;
        private readonly AnsweringConfirmationDialogService _confirmations = new AnsweringConfirmationDialogService();
        private readonly RecordingMetaEventTracker _tracker = new RecordingMetaEventTracker();
        private readonly SettingsViewModel _settings;

        public SettingsTests()
        {
            _userSettings = _services.UserSettings;
            _settings = new SettingsViewModel(_userSettings, _services.Resolve<Foundation.Sdk.IProductInstance>(), _confirmations, new NoReconnectService())
            {
                EventTracker = _tracker
            };
        }

        /// <summary>
        /// Joins each click event's Action and Notes as "action=notes" in tracked order; OfType
        /// drops meta events that are not clicks.
        /// </summary>
        private string[] TrackedSwitches => _tracker.Events.OfType<IUIClickEvent>().Select(x => x.Action + "=" + x.Notes).ToArray();

        [Fact]
        public void TogglesReachTheUserSettingsAndAreTracked()
        {
            // Inverts the stored value so the assignment is a real change whatever the default is;
            // the value read back next is what the tracked notes must show.
            _settings.RunOnWindowsLaunch = !_userSettings.RunOnWindowsLaunch.Value;
            var runOnLaunch = _userSettings.RunOnWindowsLaunch.Value;
            _settings.ConnectionRating = false;
            // Turning AlwaysOnVpn off is expected to clear both ReconnectAutomatically and
            // AutoConnectOnStartup, as the asserts below check.
            _settings.AlwaysOnVpn = false;

            Assert.False(_userSettings.ConnectionRating.Value);
            Assert.False(_userSettings.ReconnectAutomatically.Value);
            Assert.False(_userSettings.AutoConnectOnStartup.Value);
            Assert.False(_settings.AlwaysOnVpn);

            // The VPN service object only sees the setting through the synchronization service, so
            // this checks that it crossed the link and did not just stay in the local store.
            Assert.False(_services.Service.UserSettings.ReconnectAutomatically);

            _settings.AlwaysOnVpn = true;
            Assert.True(_userSettings.ReconnectAutomatically.Value && _userSettings.AutoConnectOnStartup.Value);
            Assert.True(_services.Service.UserSettings.ReconnectAutomatically);

            // The three setters above and then the second AlwaysOnVpn, in that order; the launch
            // toggle's notes use the lower-case bool, so True becomes "true".
            Assert.Equal(
                new[]
                {
                    "switch_on_windows_launch=" + runOnLaunch.ToString().ToLowerInvariant(),
                    "switch_connection_rating=false",
                    "switch_always_on_vpn=false",
                    "switch_always_on_vpn=true"
                },
                TrackedSwitches);
        }

        [Fact]
        public void TheKillSwitchIsTurnedOnOnlyWhenConfirmed()
        {
            _confirmations.Answer = false;
            _settings.KillSwitch = true;
            // The question may finish after the setter returns, so the test spins until the dialog
            // has been asked once and then checks that the refusal left the setting off.
            Assert.True(SpinWait.SpinUntil(() => _confirmations.Titles.Count == 1, TimeSpan.FromSeconds(5)));
            Assert.False(_userSettings.KillSwitch.Value);

            _confirmations.Answer = true;
            _settings.KillSwitch = true;
            Assert.True(SpinWait.SpinUntil(() => _userSettings.KillSwitch.Value, TimeSpan.FromSeconds(5)));
            Assert.True(_services.Service.UserSettings.KillSwitch);

            // Turning it off asks nothing.
            _settings.KillSwitch = false;
            Assert.False(_userSettings.KillSwitch.Value);
            Assert.False(_services.Service.UserSettings.KillSwitch);
            // Two titles, one for the refused attempt and one for the confirmed attempt; turning
            // the switch off added none.
            Assert.Equal(2, _confirmations.Titles.Count);
        }
    }
}
