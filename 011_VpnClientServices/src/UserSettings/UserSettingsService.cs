/*
 * Keeps the client's user settings as Valuable objects opened from one "Client_UserSettings" data
 * container, each created with a default value. The constructor builds every valuable once: flags
 * and the protocol through CreateSecureValuable, and the domain and process lists through
 * CreateDataContractValuable. Properties hand out those same instances, so callers read, write and
 * subscribe to them directly. A handler on Protocol changes clears KillSwitch when the new
 * protocol is neither Auto nor Smart.
 */
using System;
using Foundation.Annotations;
using Foundation.Common;
using Foundation.Common.Data;
using Foundation.Common.Data.Persistence;
using Prism.Ioc;
using Vpn.Client.Infrastructure;
using Vpn.Client.Rpc;

namespace Vpn.Client.Services.UserSettings
{
    sealed class UserSettingsService : IUserSettingsService
    {
        readonly Valuable<bool> _killSwitch;
        readonly Valuable<bool> _preventIpLeaks;
        readonly Valuable<bool> _preventIpLeaksRestore;
        readonly Valuable<string> _protocol;
        readonly Valuable<bool> _reconnectAutomatically;
        readonly Valuable<bool> _autoConnectOnStartup;
        readonly Valuable<bool> _treatUnknownNetworkNotSafeHotspot;
        readonly Valuable<bool> _treatSafeNetworkAsWiFiHotspot;
        readonly Valuable<bool> _treatUnsafeNetworkAsWiFiHotspot;

        readonly Valuable<bool> _excludeDomains;
        readonly Valuable<ExcludedDomain[]> _exclusions;
        readonly Valuable<ExcludedProcess[]> _excludedProcesses;

        readonly Valuable<bool> _withDomainRouting;
        readonly Valuable<RoutedDomain[]> _routedDomains;
        readonly Valuable<RoutedProcess[]> _routedProcesses;

        readonly Valuable<bool> _connectionRating;
        readonly Valuable<bool> _runOnWindowsLaunch;

        readonly Valuable<bool> _localNetworkProtection;

        /// <summary>
        /// The shared static empty arrays are the defaults for the four list settings, so a fresh
        /// container yields empty lists rather than null.
        /// </summary>
        static readonly ExcludedDomain[] DefaultExcludedDomains = Array.Empty<ExcludedDomain>();

        static readonly ExcludedProcess[] DefaultExcludedProcesses = Array.Empty<ExcludedProcess>();

        static readonly RoutedDomain[] DefaultRoutedDomains = Array.Empty<RoutedDomain>();

        static readonly RoutedProcess[] DefaultRoutedProcesses = Array.Empty<RoutedProcess>();

        public UserSettingsService(IDataContainer dataContainer)
        {
            Check.NotNull(dataContainer, nameof(dataContainer));
            // Every setting below is keyed inside this one container, so two settings given the
            // same key name would collide.
            var settings = dataContainer.Open("Client_UserSettings");

            _killSwitch = settings.CreateSecureValuable(nameof(KillSwitch), false);
            _preventIpLeaks = settings.CreateSecureValuable(nameof(PreventIPLeaks), true);
            _preventIpLeaksRestore = settings.CreateSecureValuable(nameof(PreventIPLeaksRestore), true);
            _reconnectAutomatically = settings.CreateSecureValuable(nameof(ReconnectAutomatically), true);
            _autoConnectOnStartup = settings.CreateSecureValuable(nameof(AutoConnectOnStartup), true);
            // The storage key comes from the public property name, not the field name. Renaming
            // TurnOnForOtherNetworks therefore changes the key this setting is stored under.
            _treatUnknownNetworkNotSafeHotspot = settings.CreateSecureValuable(nameof(TurnOnForOtherNetworks), false);
            _treatSafeNetworkAsWiFiHotspot = settings.CreateSecureValuable(nameof(TurnOnForSafeHotspots), false);
            _treatUnsafeNetworkAsWiFiHotspot = settings.CreateSecureValuable(nameof(TurnOnForUnsafeHotspots), false);

            // The list settings are keyed by the private field names, unlike the scalar ones.
            // Renaming _exclusions or the other list fields changes their keys, even though the
            // public property names stay the same.
            _exclusions = settings.CreateDataContractValuable(nameof(_exclusions), DefaultExcludedDomains);
            _excludedProcesses = settings.CreateDataContractValuable(nameof(_excludedProcesses), DefaultExcludedProcesses);
            _excludeDomains = settings.CreateSecureValuable(nameof(ExcludeDomains), false);

            _routedDomains = settings.CreateDataContractValuable(nameof(_routedDomains), DefaultRoutedDomains);
            _routedProcesses = settings.CreateDataContractValuable(nameof(_routedProcesses), DefaultRoutedProcesses);
            _withDomainRouting = settings.CreateSecureValuable(nameof(RouteDomains), false);

            // The default protocol comes from Vpn.Client.Sdk.Protocol.Smart, while
            // IsKillSwitchEnabled compares against Foundation.Vpn.Common.Protocol values.
            _protocol = settings.CreateSecureValuable(nameof(Protocol), Vpn.Client.Sdk.Protocol.Smart);
            _connectionRating = settings.CreateSecureValuable(nameof(ConnectionRating), true);
            _runOnWindowsLaunch = settings.CreateSecureValuable(nameof(RunOnWindowsLaunch), true);
            _localNetworkProtection = settings.CreateSecureValuable(nameof(LocalNetworkProtection), false);

            // subscribing to this event ensures that the killswitch cannot remain enabled when using a non-killswitch protocol
            Protocol.ValueChanged += OnProtocolChanged;
        }

        public Valuable<bool> KillSwitch => _killSwitch;
        public Valuable<bool> PreventIPLeaks => _preventIpLeaks;
        public Valuable<bool> PreventIPLeaksRestore => _preventIpLeaksRestore;
        public Valuable<string> Protocol => _protocol;
        public Valuable<bool> ReconnectAutomatically => _reconnectAutomatically;
        public Valuable<bool> AutoConnectOnStartup => _autoConnectOnStartup;
        /// <summary>
        /// The three hotspot properties are backed by fields with different names. Their keys
        /// follow the property names given in the constructor.
        /// </summary>
        public Valuable<bool> TurnOnForOtherNetworks => _treatUnknownNetworkNotSafeHotspot;
        public Valuable<bool> TurnOnForSafeHotspots => _treatSafeNetworkAsWiFiHotspot;
        public Valuable<bool> TurnOnForUnsafeHotspots => _treatUnsafeNetworkAsWiFiHotspot;

        public Valuable<bool> ExcludeDomains => _excludeDomains;
        public Valuable<ExcludedDomain[]> ExcludedDomainsList => _exclusions;
        public Valuable<ExcludedProcess[]> ExcludedProcessesList => _excludedProcesses;

        public Valuable<bool> RouteDomains => _withDomainRouting;
        public Valuable<RoutedDomain[]> RoutedDomainsList => _routedDomains;
        public Valuable<RoutedProcess[]> RoutedProcessesList => _routedProcesses;
        public Valuable<bool> ConnectionRating => _connectionRating;
        public Valuable<bool> RunOnWindowsLaunch => _runOnWindowsLaunch;
        public Valuable<bool> LocalNetworkProtection => _localNetworkProtection;

        /// <summary>
        /// This is true only when the current protocol string equals Auto or Smart. For any other
        /// protocol value it is false, whatever KillSwitch holds.
        /// </summary>
        public bool IsKillSwitchEnabled => Protocol.Value == Foundation.Vpn.Common.Protocol.Auto ||
                                           Protocol.Value == Foundation.Vpn.Common.Protocol.Smart;

        /// <summary>
        /// The handler only ever turns the kill switch off. For example, changing the protocol from
        /// Smart to another value while KillSwitch is true sets it to false. Changing back to Smart
        /// later leaves it false. If KillSwitch is already false, nothing is written.
        /// </summary>
        void OnProtocolChanged(object sender, ValueEventArgs<string> e)
        {
            if (KillSwitch.Value && !IsKillSwitchEnabled)
            {
                KillSwitch.Value = false;
            }
        }
    }
}
