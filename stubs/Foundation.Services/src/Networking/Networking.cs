// Stands in for Foundation.Networking of the maker's SDK, which is not available: whether this
// machine reaches the network, read from its adapters.
using System;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Foundation.Networking
{
    public interface INetworkConnectivityProvider
    {
        bool IsConnectedToInternet { get; }

        /// <summary>True once the network is there, false when the time is up first.</summary>
        Task<bool> WaitForInternetConnection(TimeSpan timeout, CancellationToken cancellationToken);
    }

    public sealed class NetworkConnectivityProvider : INetworkConnectivityProvider
    {
        private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);

        public bool IsConnectedToInternet => NetworkInterface.GetIsNetworkAvailable();

        public async Task<bool> WaitForInternetConnection(TimeSpan timeout, CancellationToken cancellationToken)
        {
            var deadline = DateTime.UtcNow + timeout;
            while (!IsConnectedToInternet)
            {
                var left = deadline - DateTime.UtcNow;
                if (left <= TimeSpan.Zero)
                {
                    return false;
                }

                await Task.Delay(left < PollInterval ? left : PollInterval, cancellationToken).ConfigureAwait(false);
            }

            return true;
        }
    }
}
