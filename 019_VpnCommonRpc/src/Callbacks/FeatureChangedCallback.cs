using System.Runtime.Serialization;
using Foundation.Rpc;
using Foundation.Sdk.Features;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Represents the callback to notify a client about changing the Vpn features.
    /// </summary>
    /// <seealso cref="IVpnManagerCallback.HandleServiceFeatureChangedCallback(FeatureKey,bool)"/>
    [DataContract]
    public sealed class FeatureChangedCallback : Callback
    {
        /// <summary>
        /// <see cref="IVpnManagerCallback.HandleServiceFeatureChangedCallback(FeatureKey,bool)"/>
        /// </summary>
        [DataMember]
        public FeatureKey FeatureKey { get; set; }

        /// <summary>
        /// <see cref="IVpnManagerCallback.HandleServiceFeatureChangedCallback(FeatureKey,bool)"/>
        /// </summary>
        [DataMember]
        public bool IsFeatureEnabled { get; set; }
    }
}
