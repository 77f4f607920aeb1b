/*
 * Restores a VPN connection after the machine sleeps and wakes. On suspend it records whether the
 * VPN was connected and, if so, the location in use. On resume, when reconnecting is enabled and
 * the VPN was connected, it waits for internet access, drops any connection still reported as
 * connected, then reconnects to the saved location. Initialize must run before power events reach
 * the service.
 */
namespace Vpn.Client.Services.Power {
  using System;
  using System.Globalization;
  using System.Threading;
  using System.Threading.Tasks;

  using Foundation.Annotations;
  using Foundation.Common.Diagnostics;
  using Foundation.Common.Power;
  using Foundation.Vpn;
  using NLog;
  using Vpn.Client.Services.Connection;
  using Vpn.Client.Services.Location;
  using Vpn.Client.Services.NetworkAvailability;

  internal sealed class PowerModeService : IPowerModeService, IDisposable {
    /// <summary>
    /// Lifetime of the resume handler's token, which bounds both the network wait and the delays
    /// between reconnect attempts.
    /// </summary>
    private static readonly TimeSpan WaitForConnectionTimeout = TimeSpan.FromSeconds (60);
    private static readonly TimeSpan ConnectionRetryInterval = TimeSpan.FromSeconds (3);
    /// <summary>
    /// Timeout passed to the connectivity wait itself; the 60-second token can also end that wait.
    /// </summary>
    private static readonly TimeSpan NetworkConnectivityTimeout = TimeSpan.FromSeconds (30);
    private static readonly ILogger _Logger = LogManager.GetCurrentClassLogger ();

    private readonly ReaderWriterLockSlim _gate;
    /// <summary>
    /// Starts as VpnLocation.Any and changes only on a suspend that finds the VPN connected, so a
    /// later resume reconnects to the last location actually saved.
    /// </summary>
    private VpnLocation _locationBeforeSuspension;
    private bool _reconnectAfterResume;
    private bool _vpnConnectedBeforeSuspension;

    private readonly IConnectionStateInfo _connectionStateInfo;
    private readonly IConnectionService _connectionService;
    private readonly ICurrentLocationService _currentLocationService;
    private readonly INetworkAvailabilityChecker _networkAvailabilityChecker;

    public PowerModeService (
      [NotNull] IConnectionService connectionService,
      [NotNull] IConnectionStateInfo connectionStateInfo,
      [NotNull] ICurrentLocationService currentLocationService,
      [NotNull] INetworkAvailabilityChecker networkAvailabilityChecker) {
      this._gate = new ReaderWriterLockSlim ();
      this._locationBeforeSuspension = VpnLocation.Any;

      this._connectionService = Check.NotNull (connectionService, nameof (connectionService));
      this._connectionStateInfo = Check.NotNull (connectionStateInfo, nameof (connectionStateInfo));
      this._currentLocationService = Check.NotNull (currentLocationService, nameof (currentLocationService));
      this._networkAvailabilityChecker = Check.NotNull (networkAvailabilityChecker, nameof (networkAvailabilityChecker));
    }

    private IConnectionStateInfo ConnectionStateInfo => this._connectionStateInfo;
    private IConnectionService ConnectionService => this._connectionService;
    private ICurrentLocationService CurrentLocationService => this._currentLocationService;
    private INetworkAvailabilityChecker NetworkAvailabilityChecker => this._networkAvailabilityChecker;

    public bool ReconnectAfterResume {
      get {
        this._gate.EnterReadLock ();
        try {
          return this._reconnectAfterResume;
        } finally {
          this._gate.ExitReadLock ();
        }
      }
      set {
        this._gate.EnterUpgradeableReadLock ();
        try {
          // Returns under the upgradeable lock when the value is unchanged, and takes the
          // exclusive write lock only for a real change.
          if (this._reconnectAfterResume == value) { return; }
          this._gate.EnterWriteLock ();
          try {
            this._reconnectAfterResume = value;
          } finally {
            this._gate.ExitWriteLock ();
          }
        } finally {
          this._gate.ExitUpgradeableReadLock ();
        }
      }
    }

    public void Initialize () {
      PowerModeEvents.Attach ();
      PowerModeEvents.Resume += this.HandleResume;
      PowerModeEvents.Suspend += OnSuspend;
    }

    /// <summary>
    /// Removes both handlers from the static events before detaching, since those events keep a
    /// reference to this instance until then.
    /// </summary>
    public void Teardown () {
      PowerModeEvents.Resume -= this.HandleResume;
      PowerModeEvents.Suspend -= OnSuspend;
      PowerModeEvents.Detach ();
    }

    public void Dispose () {
      this._gate.Dispose ();
    }

    private void OnSuspend (object sender, EventArgs e) {
      // Overwritten on every suspend, so a resume reconnects only if the VPN was connected at the
      // most recent suspend.
      this._vpnConnectedBeforeSuspension = this.ConnectionStateInfo.State == ConnectionState.Connected;
      if (!this._vpnConnectedBeforeSuspension) { return; }
      this._locationBeforeSuspension = this.CurrentLocationService.CurrentLocation;
    }

    /// <summary>
    /// Being async void, nothing can await this handler, so the outer catch logs and reports every
    /// exception and none escape it.
    /// </summary>
    private async void HandleResume (object sender, EventArgs e) {
      if (this.ReconnectAfterResume && this._vpnConnectedBeforeSuspension) {
        var cancellationTokenSource = new CancellationTokenSource (PowerModeService.WaitForConnectionTimeout);
        try {
          var connectionRestored = await this.NetworkAvailabilityChecker.WaitForInternetConnection (PowerModeService.NetworkConnectivityTimeout, cancellationTokenSource.Token);
          if (!connectionRestored) {
            return;
          }

          // A connection still reported as connected after resume is dropped first, so the
          // reconnect starts from a disconnected state; InvalidOperationException from the
          // disconnect is ignored, and other errors are logged and reported.
          if (this.ConnectionStateInfo.State == ConnectionState.Connected) {
            try {
              await this.ConnectionService.DisconnectAsync (VpnConnectionReason.Sleep);
            } catch (InvalidOperationException) {
            } catch (Exception ex) {
              _Logger.Error (ex, "Received error while disconnecting on resume");
              ex.ReportException ();
            }
          }

          // Makes up to three connect attempts; success breaks out, and each failure is logged as
          // attempt n of 3 and followed by a 3-second delay. If the 60-second token expires during
          // a delay, the loop stops. Example: the network returns at 50 s and the first connect
          // fails at 58 s; the delay is cut off at 60 s, so no second attempt is made.
          for (var retries = 0; retries < 3; retries++) {
            try {
              await this.ConnectionService.ConnectAsync (this._locationBeforeSuspension, VpnConnectionReason.Sleep);
              break;
            } catch (Exception ex) {
              _Logger.Error (ex, CultureInfo.InvariantCulture, "Failed to re-connect on resume, retrying {0}/{1}", retries + 1, 3);
              try {
                await Task.Delay (PowerModeService.ConnectionRetryInterval, cancellationTokenSource.Token);
              } catch (OperationCanceledException oce) {
                _Logger.Error (oce, CultureInfo.InvariantCulture, "Connection Retry Delay Timeout {0}", "3 sec");
                break;
              }
            }
          }
        } catch (Exception ex) {
          _Logger.Error (ex, "Received error while restoring the connection on resume");
          ex.ReportException ();
        } finally {
          cancellationTokenSource.Dispose ();
        }
      }
    }
  }
}
