using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Represents the callback corresponding to HandleBandwidthLimit of IVpnManagerCallback.
    /// </summary>
    /// <seealso cref="IVpnManagerCallback.HandleBandwidthLimit"/>
    /// <seealso cref="VpnManagerApi.HandleBandwidthLimit"/>
    [DataContract]
    public sealed class BandwidthNotificationCallback : Callback
    {
        /// <summary>
        /// <see cref="IVpnManagerCallback.HandleBandwidthLimit(BandwidthNotificationInfo)"/>
        /// </summary>
        [DataMember]
        public BandwidthNotificationData BandwidthNotification { get; init; }
    }
}
