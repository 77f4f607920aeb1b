/*
 * Keeps the current update wall in step with configuration and reacts to it. A non-null wall is
 * stored and announced through UpdateWallRequested, after first forcing a disconnect if the wall
 * is a blocker and the connection is not already down. A null wall clears the state and raises
 * UpdateWallCanceled. The first fetch in Initialize and later change notifications both go through
 * UpdateUpdateWall. The constructor subscribes to those notifications and Dispose removes the
 * subscription.
 */
using System;
using Foundation.Annotations;
using Foundation.Vpn;
using Foundation.Common;
using Foundation.Common.Rpc.Update;
using Foundation.Promotions.Configuration;
using Vpn.Client.Services.Connection;
using Vpn.Client.Infrastructure.Initialization;

namespace Vpn.Client.Services.UpdateWall
{
    /// <summary>
    /// Service that handles the <see cref="UpdateWall">update wall</see> for the currently connected server.
    /// </summary>
    public sealed class UpdateWallService : IUpdateWallService, IInitializable, IDisposable
    {
        private readonly IConnectionStateInfo _connectionStateInfo;
        private readonly IConnectionService _connectionService;
        private readonly IUpdateWallConfiguration _updateWallConfiguration;


        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateWallService"/> class.
        /// </summary>
        /// <param name="connectionService">The connection service to use.</param>
        /// <param name="connectionStateInfo">Provides details about the current connection state.</param>
        /// <param name="updateWallConfiguration">The update wall configuration to use.</param>
        public UpdateWallService(IConnectionService connectionService, IConnectionStateInfo connectionStateInfo, IUpdateWallConfiguration updateWallConfiguration)
        {
            _connectionStateInfo = Check.NotNull(connectionStateInfo, nameof(connectionStateInfo));
            _connectionService = Check.NotNull(connectionService, nameof(connectionService));
            _updateWallConfiguration = Check.NotNull(updateWallConfiguration, nameof(updateWallConfiguration));

            // Subscribing here means a change notification can arrive before or during Initialize,
            // and both paths write the same properties.
            _updateWallConfiguration.UpdateWallChanged += OnUpdateWallConfigurationUpdateWallChanged;
        }

        /// <inheritdoc />
        public event ValueEventHandler<Foundation.Common.Rpc.Update.UpdateWall> UpdateWallRequested;

        /// <inheritdoc />
        public event EventHandler UpdateWallCanceled;

        /// <inheritdoc />
        public bool IsUpdateWallRequested { get; private set; }

        /// <inheritdoc />
        public Foundation.Common.Rpc.Update.UpdateWall UpdateWall { get; private set; }

        /// <inheritdoc />
        public async void Initialize()
        {
            // Initialize returns to its caller at this await, so UpdateWall stays unset until the
            // configuration fetch completes.
            var updateWall = await _updateWallConfiguration.GetUpdateWallAsync();
            UpdateUpdateWall(updateWall);
        }

        private void OnUpdateWallConfigurationUpdateWallChanged(object sender, ValueEventArgs<Foundation.Common.Rpc.Update.UpdateWall> e)
        {
            UpdateUpdateWall(e.Value);
        }

        private void UpdateUpdateWall(Foundation.Common.Rpc.Update.UpdateWall updateWall)
        {
            // Properties are assigned before any event is raised, so handlers see the new wall. A
            // null value means there is no wall.
            UpdateWall = updateWall;
            IsUpdateWallRequested = updateWall != null;

            if (IsUpdateWallRequested)
            {
                // A blocking wall forces a disconnect in any state other than Disconnected, for
                // example while Connecting.
                if (_connectionStateInfo.State != ConnectionState.Disconnected && updateWall.IsBlocker)
                {
                    // The disconnect is not awaited, so UpdateWallRequested is raised without
                    // waiting for the disconnect to finish.
                    _connectionService.DisconnectAsync(VpnConnectionReason.AutomaticOther);
                }

                UpdateWallRequested.SafeEmit(this, updateWall);
            }
            else
            {
                // Raised on every null update, even when no wall was set before.
                UpdateWallCanceled?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            // Detaches the handler added in the constructor so configuration changes no longer
            // reach this instance.
            _updateWallConfiguration.UpdateWallChanged -= OnUpdateWallConfigurationUpdateWallChanged;
        }
    }
}
