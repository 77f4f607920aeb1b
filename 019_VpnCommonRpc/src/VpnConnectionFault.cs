/*
 * RPC fault contract whose only serialized member, FaultType, holds a ConnectionFailedState.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc;

[DataContract]
public class VpnConnectionFault : Fault
{
    [DataMember]
    public ConnectionFailedState FaultType { get; set; }
}
