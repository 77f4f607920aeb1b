using System.Collections.Generic;
using System.Runtime.Serialization;
using Foundation.Common.Rpc;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Represents the callback to notify a client about changing the User Traffic.
    /// </summary>
    [DataContract]
    [KnownType(typeof(UserTrafficStatistics[]))]
    public sealed class UserTrafficChangedCallback : Callback
    {
        /// <summary>
        /// <see cref="IVpnManagerCallback.HandleUserTrafficStatisticsChanged"/>
        /// </summary>
        [DataMember]
        public IReadOnlyList<UserTrafficStatistics> TrafficStatistics { get; set; }
    }
}
