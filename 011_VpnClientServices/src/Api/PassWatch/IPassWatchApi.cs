/*
 * Two read-only flags report availability and redemption; Activate runs asynchronously and returns
 * no value.
 */
using System.Threading.Tasks;

namespace Vpn.Client.Services.Api.PassWatch
{
    public interface IPassWatchApi
    {
        bool IsAvailable { get; }

        bool IsRedeemed { get; }

        Task Activate();
    }
}
