/*
 * Data-contract query whose single serialized member is a FeatureKey naming the feature being
 * asked about.
 */
using System.Runtime.Serialization;
using Foundation.Rpc;
using Foundation.Sdk.Features;

namespace Vpn.Common.Rpc.Queries;

[DataContract]
public sealed class IsFeatureEnabledQuery : Query
{
    [DataMember]
    public FeatureKey FeatureKey { get; set; }
}
