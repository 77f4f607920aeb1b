using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Transmits the connection state.
    /// The subscribed consumer will receive the notifications about any change in the connection state.
    /// </summary>
    [DataContract]
    public sealed class ConnectionStateChangedCallback : Callback
    {
        /// <summary>
        /// <see cref="IVpnManagerCallback.HandleConnectionStateChanged"/>
        /// </summary>
        [DataMember]
        public ConnectionState ConnectionState { get; set; }
    }
}
