using System.Runtime.Serialization;
using Foundation.Common.Rpc.Subscription;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// The blocked content notification is transmitted on Notification Subscription Callback Interface if the content transmitted on the VPN Client's network stack is blocked. A DNS request for a malicious/porn website is an example of such scenario.
    /// </summary>
    [DataContract]
    public sealed class ContentBlockedNotificationCallback : Callback
    {
        /// <summary>
        /// The blocked content information.
        /// </summary>
        [DataMember]
        public ContentBlockedInfo ContentBlockedInfo { get; init; }
    }
}
