using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Represents the callback to notify a client about changing the bandwidth protection status.
    /// </summary>
    /// <seealso cref="IVpnManagerCallback.HandleBandwidthIsEnabledChanged"/>
    [DataContract]
    public sealed class BandwidthIsEnabledChangedCallback : Callback
    {
        /// <summary>
        /// <see cref="IVpnManagerCallback.HandleBandwidthIsEnabledChanged"/>
        /// </summary>
        [DataMember]
        public bool IsBandwidthEnabled { get; init; }
    }
}
