/*
 * Signs in with an email and password for SubscriptionInfo, links a device by email with a
 * string-taking tracking callback, and unlinks the device.
 */
using System.Threading.Tasks;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Linking
{
   public interface ILinkingService
    {
        Task<SubscriptionInfo> SignIn(string email, string password);

        Task LinkDevice(string email, System.Action<string> trackingAction);

        Task UnlinkDevice();
    }
}
