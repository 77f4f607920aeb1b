/*
 * Data-contract response whose only serialized member is a ConnectionState value.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries;

[DataContract]
public sealed class ConnectionStateResponse : Response
{
    [DataMember]
    public ConnectionState ConnectionState { get; set; }
}
