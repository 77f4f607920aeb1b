/*
 * States the connect button can take; unlike the connection states, it has no error value.
 */
namespace Vpn.Client.Interface.ViewModels.Enums
{
    public enum ConnectButtonState
    {
        Disconnected,
        Connecting,
        Connected
    }
}
