/*
 * Exercises SplitTunnelingViewModel, AddDomainDialogViewModel and ExcludeDomainsViewModel over
 * user settings from a fresh ClientServices. The split-tunnelling screen keeps the chosen mode in
 * its own properties and writes RouteDomains, ExcludeDomains and the IP-leak settings only in
 * OnNavigatedFrom, and only while the connection is not live. The tests read the settings before
 * and after leaving to tell these stages apart. FixedConnectionStateInfo lets a test switch
 * between Connected and Disconnected, and AnsweringConfirmationDialogService answers the question
 * that routing via the VPN asks while leak prevention is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prism.Regions;
using Vpn.Client.Interface.Common;
using Vpn.Client.Interface.Tracking;
using Vpn.Client.Interface.ViewModels.SplitTunneling;
using Vpn.Client.Services.Connection;
using Vpn.Client.Services.UserSettings;
using Xunit;
using ZenneBex.Executable.Properties;
using ZenneBex.Executable.ViewModels;
using ZenneBex.Executable.ViewModels.Dialogs;
using ZenneBex.Executable.ViewModels.SplitTunneling;

namespace ZenneBex.Executable.Tests
{
    /// <summary>The split-tunnelling screen: one mode at a time, applied to the user settings on leaving.</summary>
    public sealed class SplitTunnelingTests
    {
        /// <summary>
        /// Only the user settings are kept from this container; the exclude-domains test builds its
        /// own container so it can also read the VPN service object.
        /// </summary>
        private readonly IUserSettingsService _userSettings = new ClientServices().UserSettings;
        private readonly AnsweringConfirmationDialogService _confirmations = new AnsweringConfirmationDialogService();
        private readonly FixedConnectionStateInfo _connection = new FixedConnectionStateInfo();
        private readonly SplitTunnelingViewModel _splitTunneling;

        public SplitTunnelingTests()
        {
            _splitTunneling = new SplitTunnelingViewModel(_userSettings, new NoReconnectService(), _confirmations)
            {
                EventTracker = new RecordingMetaEventTracker(),
                ConnectionStateInfo = _connection
            };
            // Leak prevention starts on so that choosing RouteViaVpn raises the confirmation;
            // OnNavigatedTo then loads the screen from these settings.
            _userSettings.PreventIPLeaks.Value = true;
            _splitTunneling.OnNavigatedTo(null);
        }

        [Fact]
        public void RoutingViaTheVpnAsksToDropLeakPreventionAndIsAppliedOnLeaving()
        {
            // Set first to show that the modes exclude each other: confirming RouteViaVpn clears
            // BypassVpn.
            _splitTunneling.BypassVpn = true;
            _confirmations.Answer = true;
            _splitTunneling.RouteViaVpn = true;

            // RouteViaVpn turns true only once the confirmation is answered, so the test spins;
            // RouteDomains stays false in the settings until the screen is left.
            Assert.True(SpinWait.SpinUntil(() => _splitTunneling.RouteViaVpn, TimeSpan.FromSeconds(5)));
            Assert.False(_splitTunneling.BypassVpn);
            Assert.Single(_confirmations.Titles);
            Assert.False(_userSettings.RouteDomains.Value);

            _splitTunneling.OnNavigatedFrom(null);

            Assert.True(_userSettings.RouteDomains.Value);
            Assert.False(_userSettings.ExcludeDomains.Value);
            Assert.False(_userSettings.PreventIPLeaks.Value);
            // Dropping leak prevention this way sets PreventIPLeaksRestore.
            Assert.True(_userSettings.PreventIPLeaksRestore.Value);
        }

        [Fact]
        public void WaitsForAReconnectWhileConnected()
        {
            _connection.State = ConnectionState.Connected;
            _splitTunneling.BypassVpn = true;

            // While connected, the change needs a reconnect and leaving does not write it, so
            // ExcludeDomains stays false.
            Assert.True(_splitTunneling.IsReconnectRequired);
            _splitTunneling.OnNavigatedFrom(null);
            Assert.False(_userSettings.ExcludeDomains.Value);

            _connection.State = ConnectionState.Disconnected;
            // Navigating again reloads the screen from the unchanged settings, so BypassVpn is
            // chosen again before leaving while disconnected.
            _splitTunneling.OnNavigatedTo(null);
            _splitTunneling.BypassVpn = true;
            _splitTunneling.OnNavigatedFrom(null);
            Assert.True(_userSettings.ExcludeDomains.Value);
        }

        [Fact]
        public void TheAddWebsiteDialogHandsOnTheHostOfAHostNameOrAUrlAndRefusesAnInvalidEntry()
        {
            var added = new List<string>();
            var dialog = new AddDomainDialogViewModel { EventTracker = new RecordingMetaEventTracker() };
            // The parameters the selection screen opens the dialog with.
            dialog.OnNavigatedTo(new NavigationContext(null, new Uri("AddDomainDialog", UriKind.Relative), new NavigationParameters
            {
                { Constants.OnApplyDomainKey, new Action<UIEventDescription>(x => added.Add((string)x.Parameter)) },
                { Constants.SplitTunnelingSelectionTypeKey, SplitTunnelingSelectionType.BypassVpn }
            }));

            // A bare host name and a URL with scheme, path and query; the URL's host is handed on
            // with its original case, as the expected list shows.
            foreach (var entry in new[] { "split.example.com", "https://Split.Example.com/page?x=1" })
            {
                dialog.Domain = entry;
                // After handing the host on, the dialog closes through the dialog service, whose
                // members name WPF controls that do not load under Mono: none is set here.
                Assert.Throws<NullReferenceException>(() => dialog.AddCommand.Execute(new UIEventDescription { Action = "add_domain" }));
            }

            // A one-letter last label is refused, and nothing reaches the callback.
            dialog.Domain = "split.example.c";
            dialog.AddCommand.Execute(new UIEventDescription { Action = "add_domain" });

            // Only the two valid entries reached the callback, each before the command threw.
            Assert.Equal(new[] { "split.example.com", "Split.Example.com" }, added);
            Assert.Equal(Resources.SplitTunnelingSelection_InvalidDomain, dialog[nameof(dialog.Domain)]);
        }

        [Fact]
        public void AddsOnlyAValidNewDomainToExcludeAndHandsItToTheServiceOnLeaving()
        {
            var services = new ClientServices();
            var domains = new ExcludeDomainsViewModel
            {
                UserSettingsService = services.UserSettings,
                ReconnectService = new NoReconnectService(),
                EventTracker = new RecordingMetaEventTracker(),
                ConnectionStateInfo = _connection
            };
            domains.OnNavigatedTo(null);
            domains.ExcludeDomains = true;

            // An invalid entry, a new one and a duplicate that differs only in case: only
            // example.com is added, and the duplicate leaves the already-exists error.
            foreach (var entry in new[] { "not a domain", "example.com", "EXAMPLE.com" })
            {
                domains.Domain = entry;
                domains.AddDomainCommand.Execute(new UIEventDescription { Action = "add_domain" });
            }

            Assert.Equal(new[] { "example.com" }, domains.Domains.Select(x => x.Domain).ToArray());
            Assert.Equal(LocalizedResources.ExcludeDomains_DomainAlreadyExists, domains[nameof(domains.Domain)]);
            // Entering the invalid text again replaces that error with the invalid-domain message.
            domains.Domain = "not a domain";
            domains.AddDomainCommand.Execute(new UIEventDescription { Action = "add_domain" });
            Assert.Equal(LocalizedResources.ExcludeDomains_InvalidDomainMessage, domains[nameof(domains.Domain)]);

            // Leaving while disconnected writes the mode and hands the list on to the VPN service
            // object.
            domains.OnNavigatedFrom(null);

            Assert.True(services.UserSettings.ExcludeDomains.Value);
            Assert.Equal(new[] { "example.com" }, services.Service.UserSettings.ExcludeDomainsList);
        }
    }
}
