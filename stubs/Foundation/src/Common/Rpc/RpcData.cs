// Stands in for the data types of Foundation.Common.Rpc in the maker's SDK, which is not available:
// what the VPN service sends its clients.
using System;
using System.Runtime.Serialization;

namespace Foundation.Common.Rpc
{
    /// <summary>
    /// Bytes received (Rx) and sent (Tx) over one interface.
    /// </summary>
    [DataContract]
    public sealed class UserTrafficStatistics
    {
        [DataMember]
        public long Rx { get; set; }

        [DataMember]
        public long Tx { get; set; }
    }
}

namespace Foundation.Common.Rpc.Subscription
{
    /// <summary>
    /// Traffic used and allowed in the current 24-hour period.
    /// </summary>
    [DataContract]
    public sealed class BandwidthStatus
    {
        [DataMember]
        public long Consumed { get; set; }

        [DataMember]
        public long Limit { get; set; }

        [DataMember]
        public bool IsLimitReached { get; set; }

        /// <summary>How long until the limit starts over.</summary>
        [DataMember]
        public TimeSpan ResetTimeRemaining { get; set; }
    }

    /// <summary>
    /// Settings of the support chat.
    /// </summary>
    [DataContract]
    public sealed class SupportChatConfig
    {
    }

    /// <summary>
    /// What the VPN client's network stack blocked.
    /// </summary>
    [DataContract]
    public sealed class ContentBlockedInfo
    {
    }
}
