/*
 * Lists the connection states a client can show: disconnected, connected, connecting or error.
 */
namespace Vpn.Client.Interface.Common
{
    public enum CharacterType
    {
        Disconnected,
        Connected,
        Connecting,
        Error
    }
}
