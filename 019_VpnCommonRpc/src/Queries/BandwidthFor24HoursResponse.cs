/*
 * Data-contract response whose only serialized member is a BandwidthStatus value.
 */
using System.Runtime.Serialization;
using Foundation.Common.Rpc.Subscription;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Queries;

[DataContract]
public sealed class BandwidthFor24HoursResponse : Response
{
    [DataMember]
    public BandwidthStatus BandwidthStatus { get; set; }
}
