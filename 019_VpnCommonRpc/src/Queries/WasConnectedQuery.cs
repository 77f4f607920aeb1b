/*
 * Declares a serializable RPC query with no data members of its own.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries
{
    [DataContract]
    public sealed class WasConnectedQuery : Query
    {
        public WasConnectedQuery ( ) { }
    }
}
