/*
 * Reports network availability immediately, or awaits an internet connection up to a timeout with
 * an optional cancellation token, returning a boolean.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Vpn.Client.Services.NetworkAvailability
{
    public interface INetworkAvailabilityChecker
    {
        bool IsNetworkAvailable { get; }

        Task<bool> WaitForInternetConnection(TimeSpan timeout, CancellationToken cancellationToken = default);
    }
}
