/*
 * Exposes a CanReconnect flag next to the asynchronous ReconnectAsync operation.
 */
using System.Threading.Tasks;

namespace Vpn.Client.Services.Connection
{
    public interface IReconnectService
    {
        bool CanReconnect { get; }

        Task ReconnectAsync();
    }
}
