using System.Runtime.Serialization;
using Foundation.Common.Rpc.Subscription;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Transmits the bandwidth protection status. 
    /// The subscribed consumer will receive the notifications about any change in the bandwidth protection status.
    /// This includes notification about bandwidth-disabled-by-account-status which is enabled by default.
    /// </summary>
    [DataContract]
    public sealed class BandwidthStatusChangedCallback : Callback
    {
        /// <summary>
        /// The bandwidth status.
        /// </summary>
        [DataMember]
        public BandwidthStatus BandwidthStatus { get; init; }
    }
}
