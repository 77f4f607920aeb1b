/*
 * Pairs an availability flag with an asynchronous alert fetch and a per-email query whose Task
 * carries no value.
 */
using System.Threading.Tasks;
using Vpn.Client.Services.Api.IdentityGuard.Responses;

namespace Vpn.Client.Services.Api.IdentityGuard
{
    public interface IIdentityGuardApi
    {
        bool IsAvailable { get; }

        Task<AlertsResponse> GetAlertsAsync();

        Task QueryResultAsync(string email);
    }
}
