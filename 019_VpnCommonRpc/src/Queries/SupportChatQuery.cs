/*
 * Declares a parameterless RPC query and a response carrying one support chat configuration, which
 * is read and written through the SupportChatConfig property.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries
{
    [DataContract]
    public sealed class SupportChatQuery : Query
    {
        public SupportChatQuery ( ) { }
    }

    [DataContract]
    public sealed class SupportChatResponse : Response
    {
        /// <summary>
        /// Null until SupportChatConfig is set.
        /// </summary>
        private Foundation.Common.Rpc.Subscription.SupportChatConfig config;

        [DataMember]
        public Foundation.Common.Rpc.Subscription.SupportChatConfig SupportChatConfig { get => config; set => config = value; }
    }
}
