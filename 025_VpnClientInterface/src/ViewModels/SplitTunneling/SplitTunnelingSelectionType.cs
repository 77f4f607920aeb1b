/*
 * Whether selected split-tunneling entries bypass the VPN or route through it, with explicit
 * values 0 and 1.
 */
namespace Vpn.Client.Interface.ViewModels.SplitTunneling
{
    public enum SplitTunnelingSelectionType
    {
        BypassVpn = 0,
        RouteViaVpn = 1
    }
}
