/*
 * Exposes one read-only flag reporting whether any tunnel connections are active.
 */
namespace Vpn.Client.Services.ActiveTunnelConnections
{
    public interface IActiveTunnelConnectionsChecker
    {
        bool HasActiveTunnelConnections { get; }
    }
}
