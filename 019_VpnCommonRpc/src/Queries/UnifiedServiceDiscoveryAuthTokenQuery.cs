/*
 * Declares an RPC query that sends service discovery parameters and a response that returns a
 * token string; both values are data members exposed through settable properties.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;
using Foundation.ServiceDiscovery;

namespace Vpn.Common.Rpc.Queries
{
    [DataContract]
    public sealed class UnifiedServiceDiscoveryAuthTokenQuery : Query
    {
        private ServiceDiscoveryParameters parameters;

        [DataMember]
        public ServiceDiscoveryParameters Parameters { get => parameters; set => parameters = value; }
    }

    [DataContract]
    public sealed class UnifiedServiceDiscoveryAuthTokenResponse : Response
    {
        private string token;
        [DataMember]
        public string Token { get => token; set => token = value; }
    }
}
