/*
 * Connection lifecycle states; the default zero value is Disconnected, and Canceling is distinct
 * from Disconnecting.
 */
namespace Vpn.Client.Services.Connection
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
        Canceling
    }
}
