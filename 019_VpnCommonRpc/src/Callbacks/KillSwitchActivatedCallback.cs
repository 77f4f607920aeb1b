using System.Runtime.Serialization;
using Foundation.Common;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Represents the callback to notify a client about VPN disconnection caused by enabled kill switch
    /// </summary>
    [DataContract]
    public sealed class KillSwitchActivatedCallback : Callback
    {
        /// <summary>
        /// The reason for terminating the VPN session (e.g. Unavailable network).
        /// </summary>
        [DataMember]
        public Reason SessionTerminationReason { get; set; }
    }
}
