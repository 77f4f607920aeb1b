/*
 * Reports whether the machine can reach the internet by asking an injected connectivity provider,
 * and turns a cancelled wait for connectivity into a false result instead of an exception.
 */
namespace Vpn.Client.Services.NetworkAvailability {
  using System;
  using System.Threading;
  using System.Threading.Tasks;
  using Foundation.Annotations;
  using Foundation.Networking;

  internal sealed class NetworkAvailabilityChecker : INetworkAvailabilityChecker {
    private readonly INetworkConnectivityProvider _networkConnectivityProvider;

    public NetworkAvailabilityChecker ([NotNull] INetworkConnectivityProvider networkConnectivityProvider) {
      this._networkConnectivityProvider = Check.NotNull (networkConnectivityProvider, nameof (networkConnectivityProvider));
    }

    private INetworkConnectivityProvider NetworkConnectivityProvider => this._networkConnectivityProvider;

    public bool IsNetworkAvailable => this.NetworkConnectivityProvider.IsConnectedToInternet;

    public async Task<bool> WaitForInternetConnection (TimeSpan timeout, CancellationToken cancellationToken = default) {
      try {
        return await this.NetworkConnectivityProvider.WaitForInternetConnection (timeout, cancellationToken);
      } catch (OperationCanceledException) {
        return false;
      }
    }
  }
}
