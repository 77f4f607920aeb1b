/*
 * Data contract with three init-only members: a linked-device count and sign-in and premium flags,
 * each set only at construction or deserialization.
 */
using System.Runtime.Serialization;

namespace Vpn.Common.Rpc;

[DataContract]
public sealed class SubscriptionInfoData
{
    [DataMember]
    public int LinkedDevices { get; init; }

    [DataMember]
    public bool IsSignedIn { get; init; }

    [DataMember]
    public bool IsPremium { get; init; }
}
