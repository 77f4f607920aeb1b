/*
 * Data-contract response whose only serialized member is the IsBandwidthEnabled flag.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries;

[DataContract]
public sealed class BandwidthIsEnabledResponse : Response
{
    [DataMember]
    public bool IsBandwidthEnabled { get; set; }
}
