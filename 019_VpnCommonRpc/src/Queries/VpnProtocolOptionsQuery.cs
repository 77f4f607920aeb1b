/*
 * Declares a parameterless RPC query and a response that lists protocol names as a sequence of
 * strings.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries
{
    [DataContract]
    public sealed class VpnProtocolOptionsQuery : Query
    {
        public VpnProtocolOptionsQuery ( ) { }
    }

    [DataContract]
    public sealed class VpnProtocolOptionsResponse : Response
    {
        /// <summary>
        /// Null until Protocols is set.
        /// </summary>
        private IEnumerable<string> protocols;

        [DataMember]
        public IEnumerable<string> Protocols { get => protocols; set => protocols = value; }
    }

}
