/*
 * Exposes one parameterless asynchronous Connect operation that is awaited through the returned
 * Task.
 */
using System.Threading.Tasks;

namespace Vpn.Client.Services.ConnectOnAppLaunch
{
    public interface IConnectOnAppStartService
    {
        Task Connect();
    }
}
