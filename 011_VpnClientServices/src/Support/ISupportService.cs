/*
 * Sends email, contacts support, and synchronously queries the SupportChatConfig.
 */
using Foundation.Common.Rpc.Subscription;

namespace Vpn.Client.Services.Support
{
    public interface ISupportService
    {
        void SendEmail();

        void ContactSupport();

        SupportChatConfig QuerySupportChatConfig();
    }
}
