/*
 * Sends the client's user settings to the service as one UpdateUserSettingsCommand, both when
 * asked through SynchronizeAsync and whenever any of fourteen watched settings changes. Initialize
 * attaches a handler to each setting's ValueChanged event, and Dispose detaches the same set.
 * Every path ends in SynchronizeUserSettings, which reads all settings at call time, so each send
 * carries the full current state rather than only the value that changed. A
 * ServiceCommunicationException becomes a false result instead of propagating.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Foundation.Annotations;
using Foundation.Rpc;
using Foundation.Rpc.Client;
using Vpn.Client.Infrastructure.Initialization;
using Vpn.Client.Rpc;
using Vpn.Client.Sdk.Synchronization;
using Vpn.Common.Rpc.Commands;

namespace Vpn.Client.Services.UserSettings
{
    internal sealed class UserSettingsSynchronizationService : IServiceSynchronizationAction, IInitializable, IDisposable
    {
        private readonly IUserSettingsService _userSettingsService;
        private readonly IServiceManagement _serviceManagement;

        public UserSettingsSynchronizationService(IUserSettingsService userSettingsService, IServiceManagement serviceManagement)
        {
            Check.NotNull(userSettingsService, nameof(userSettingsService));
            Check.NotNull(serviceManagement, nameof(serviceManagement));

            _userSettingsService = userSettingsService;
            _serviceManagement = serviceManagement;
        }

        /// <summary>
        /// The compiler picks each handler overload from the payload type of the event. Keep this
        /// list in step with Dispose and with the command fields: a setting that is sent but not
        /// subscribed here reaches the service only on the next sync from some other trigger.
        /// </summary>
        public void Initialize()
        {
            _userSettingsService.TurnOnForSafeHotspots.ValueChanged += HandleValueChanged;
            _userSettingsService.TurnOnForUnsafeHotspots.ValueChanged += HandleValueChanged;
            _userSettingsService.TurnOnForOtherNetworks.ValueChanged += HandleValueChanged;
            _userSettingsService.ReconnectAutomatically.ValueChanged += HandleValueChanged;
            _userSettingsService.PreventIPLeaks.ValueChanged += HandleValueChanged;
            _userSettingsService.ExcludeDomains.ValueChanged += HandleValueChanged;
            _userSettingsService.ExcludedDomainsList.ValueChanged += HandleValueChanged;
            _userSettingsService.ExcludedProcessesList.ValueChanged += HandleValueChanged;
            _userSettingsService.RouteDomains.ValueChanged += HandleValueChanged;
            _userSettingsService.RoutedDomainsList.ValueChanged += HandleValueChanged;
            _userSettingsService.RoutedProcessesList.ValueChanged += HandleValueChanged;
            _userSettingsService.Protocol.ValueChanged += HandleValueChanged;
            _userSettingsService.KillSwitch.ValueChanged += HandleValueChanged;
            _userSettingsService.LocalNetworkProtection.ValueChanged += HandleValueChanged;
        }

        /// <summary>
        /// Mirrors Initialize line for line. A missing line leaves that handler attached, so the
        /// settings service keeps a reference to this instance after disposal.
        /// </summary>
        public void Dispose()
        {
            _userSettingsService.TurnOnForSafeHotspots.ValueChanged -= HandleValueChanged;
            _userSettingsService.TurnOnForUnsafeHotspots.ValueChanged -= HandleValueChanged;
            _userSettingsService.TurnOnForOtherNetworks.ValueChanged -= HandleValueChanged;
            _userSettingsService.ReconnectAutomatically.ValueChanged -= HandleValueChanged;
            _userSettingsService.PreventIPLeaks.ValueChanged -= HandleValueChanged;
            _userSettingsService.ExcludeDomains.ValueChanged -= HandleValueChanged;
            _userSettingsService.ExcludedDomainsList.ValueChanged -= HandleValueChanged;
            _userSettingsService.ExcludedProcessesList.ValueChanged -= HandleValueChanged;
            _userSettingsService.RouteDomains.ValueChanged -= HandleValueChanged;
            _userSettingsService.RoutedDomainsList.ValueChanged -= HandleValueChanged;
            _userSettingsService.RoutedProcessesList.ValueChanged -= HandleValueChanged;
            _userSettingsService.Protocol.ValueChanged -= HandleValueChanged;
            _userSettingsService.KillSwitch.ValueChanged -= HandleValueChanged;
            _userSettingsService.LocalNetworkProtection.ValueChanged -= HandleValueChanged;
        }

        /// <summary>
        /// Task.Run moves the blocking send onto a thread-pool thread. The token only stops the
        /// work if it has not started yet; once running, the send completes. The result is true on
        /// success and false on a communication failure, while any other exception faults the task.
        /// </summary>
        public Task<bool> SynchronizeAsync(CancellationToken cancellationToken)
        {
            return Task.Run(() => SynchronizeUserSettings(), cancellationToken);
        }

        private bool SynchronizeUserSettings()
        {
            // For the four list settings, only entries flagged Excluded or Routed are sent,
            // reduced to their bare domain or process values. For example, two excluded-domain
            // entries with only one flagged give a one-element ExcludeDomainsList. The
            // ExcludeDomains and RouteDomains switches are sent separately, so the lists go out
            // even when their switch is off.
            var updateCommand = new UpdateUserSettingsCommand
            {
                VpnProtocol = _userSettingsService.Protocol.Value,
                PreventIPLeaks = _userSettingsService.PreventIPLeaks.Value,
                KillSwitch = _userSettingsService.KillSwitch.Value,
                LocalNetworkProtection = _userSettingsService.LocalNetworkProtection.Value,
                ReconnectAutomatically = _userSettingsService.ReconnectAutomatically.Value,
                TurnOnForOtherNetworks = _userSettingsService.TurnOnForOtherNetworks.Value,
                TurnOnForSafeHotspots = _userSettingsService.TurnOnForSafeHotspots.Value,
                TurnOnForUnsafeHotspots = _userSettingsService.TurnOnForUnsafeHotspots.Value,
                ExcludeDomains = _userSettingsService.ExcludeDomains.Value,
                ExcludeDomainsList = _userSettingsService.ExcludedDomainsList.Value
                    .Where(domain => domain.Excluded)
                    .Select(domain => domain.Domain)
                    .ToArray(),
                ExcludeProcessesList = _userSettingsService.ExcludedProcessesList.Value
                    .Where(process => process.Excluded)
                    .Select(process => process.Process)
                    .ToArray(),
                RouteDomains = _userSettingsService.RouteDomains.Value,
                RouteDomainsList = _userSettingsService.RoutedDomainsList.Value
                    .Where(domain => domain.Routed)
                    .Select(domain => domain.Domain)
                    .ToArray(),
                RouteProcessesList = _userSettingsService.RoutedProcessesList.Value
                    .Where(process => process.Routed)
                    .Select(process => process.Process)
                    .ToArray()
            };

            // Only ServiceCommunicationException is caught. Other exceptions from Execute
            // propagate, and for a change event they reach the code that raised ValueChanged.
            try
            {
                _serviceManagement.Execute(updateCommand);
                return true;
            }
            catch (ServiceCommunicationException)
            {
                return false;
            }
        }

        /// <summary>
        /// There is one overload per event payload type, because the settings' ValueChanged events
        /// differ in argument type. The arguments are ignored because the whole state is resent
        /// each time.
        /// </summary>
        private void HandleValueChanged(object sender, Foundation.Common.ValueEventArgs<bool> args)
        {
            // This runs synchronously on the thread that raised the event. The true/false result
            // is discarded, so a failed send here is not retried until the next change or
            // SynchronizeAsync call.
            SynchronizeUserSettings();
        }

        private void HandleValueChanged(object sender, Foundation.Common.ValueEventArgs<ExcludedDomain[]> args)
        {
            SynchronizeUserSettings();
        }

        private void HandleValueChanged(object sender, Foundation.Common.ValueEventArgs<ExcludedProcess[]> args)
        {
            SynchronizeUserSettings();
        }

        private void HandleValueChanged(object sender, Foundation.Common.ValueEventArgs<RoutedDomain[]> args)
        {
            SynchronizeUserSettings();
        }

        private void HandleValueChanged(object sender, Foundation.Common.ValueEventArgs<RoutedProcess[]> args)
        {
            SynchronizeUserSettings();
        }

        /// <summary>
        /// Covers the string-typed setting among those subscribed in Initialize. Like the other
        /// overloads, it only triggers a full resend.
        /// </summary>
        private void HandleValueChanged(object sender, Foundation.Common.ValueEventArgs<string> args)
        {
            SynchronizeUserSettings();
        }
    }
}
