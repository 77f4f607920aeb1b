/*
 * Exposes the user's IIPInformation along with a change event typed to deliver updated
 * information.
 */
using Foundation.Common;
using Foundation.Networking.Web;

namespace Vpn.Client.Services.UserIP
{
    public interface IUserIPInformationService
    {
        event ValueEventHandler<IIPInformation> UserIPInformationChanged;

        IIPInformation UserIPInformation { get; }
    }
}
