// Stands in for the regions of Vpn.Client.Core in the maker's client layers, which are not
// available.
namespace Vpn.Client.Core.Domain.Navigation
{
    /// <summary>The shell's regions that show one piece of content at a time.</summary>
    public enum Region
    {
        Main,
        Dialog,
        Notifications
    }
}
