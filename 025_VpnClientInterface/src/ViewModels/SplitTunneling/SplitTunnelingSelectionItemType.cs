/*
 * Kinds of split-tunneling entries, a domain or a process; the explicit values keep stored numbers
 * stable if members are reordered.
 */
namespace Vpn.Client.Interface.ViewModels.SplitTunneling
{
    public enum SplitTunnelingSelectionItemType
    {
        Domain = 0,
        Process = 1
    }
}
