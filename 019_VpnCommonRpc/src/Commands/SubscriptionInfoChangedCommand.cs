/*
 * Declares an RPC command carrying the subscription info before and after a change; both values
 * are init-only data members.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;
namespace Vpn.Common.Rpc.Commands
{
    [DataContract]
    public sealed class SubscriptionInfoChangedCommand : Command
    {
        [DataMember]
        public SubscriptionInfoData OldValue { get; init; }
        [DataMember]
        public SubscriptionInfoData NewValue { get; init; }
    }
}
