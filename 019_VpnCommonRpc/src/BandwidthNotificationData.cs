/*
 * Carries bandwidth-usage state across the RPC boundary as a data contract. Each [DataMember]
 * property is serialized. The type has no logic or validation, so values arrive exactly as the
 * sender set them.
 */
using System;
using System.Runtime.Serialization;

namespace Vpn.Common.Rpc
{
    [DataContract]
    public sealed class BandwidthNotificationData
    {
        [DataMember] public BandwidthNotificationType NotificationType { get; set; }

        [DataMember] public double Progress { get; set; }

        [DataMember] public long Traffic { get; set; }

        [DataMember] public int Usage { get; set; }

        [DataMember] public long Limit { get; set; }

        [DataMember] public bool IsLimitReached { get; set; }

        [DataMember] public TimeSpan ResetTimeRemaining { get; set; }

        [DataMember] public DateTime NextPeriodStart { get; set; }
    }
}
