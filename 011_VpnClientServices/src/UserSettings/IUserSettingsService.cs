/*
 * User-facing settings, nearly all as Valuable wrappers: protocol, reconnect and startup flags,
 * IP-leak and kill-switch options, hotspot triggers, domain and process exclusion and routing
 * lists, and Windows launch. IsKillSwitchEnabled is the only plain bool.
 */
using Foundation.Common.Data;

namespace Vpn.Client.Services.UserSettings
{
    public interface IUserSettingsService
    {
        Valuable<string> Protocol { get; }

        Valuable<bool> ReconnectAutomatically { get; }

        Valuable<bool> AutoConnectOnStartup { get; }

        Valuable<bool> PreventIPLeaks { get; }

        Valuable<bool> PreventIPLeaksRestore { get; }

        Valuable<bool> KillSwitch { get; }

        Valuable<bool> ConnectionRating { get; }

        Valuable<bool> TurnOnForUnsafeHotspots { get; }

        Valuable<bool> TurnOnForSafeHotspots { get; }

        Valuable<bool> TurnOnForOtherNetworks { get; }

        Valuable<bool> ExcludeDomains { get; }

        /// <summary>
        /// Exclusion lists are arrays wrapped in Valuable, kept separate from the ExcludeDomains
        /// toggle.
        /// </summary>
        Valuable<ExcludedDomain[]> ExcludedDomainsList { get; }

        Valuable<ExcludedProcess[]> ExcludedProcessesList { get; }

        Valuable<bool> RouteDomains { get; }

        Valuable<RoutedDomain[]> RoutedDomainsList { get; }

        Valuable<RoutedProcess[]> RoutedProcessesList { get; }

        Valuable<bool> RunOnWindowsLaunch { get; }

        Valuable<bool> LocalNetworkProtection { get; }

        bool IsKillSwitchEnabled { get; }
    }
}
