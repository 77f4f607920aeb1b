using System.Runtime.Serialization;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Callbacks
{
    /// <summary>
    /// Transits the actual and public IP address based on the VPN connection status.
    /// The subscribed consumer will be notified on any update in the VPN connection.
    /// The subscribed consumer will receive the the actual IP address when the VPN connection is disconnected and public IP- during connected VPN.
    /// </summary>
    [DataContract]
    public sealed class IPInformationChangedCallback : Callback
    {
        /// <summary>
        /// <see cref="IVpnManagerCallback.HandleActualAndPublicIPAddressChanged(IPInformation)"/>
        /// </summary>
        [DataMember]
        public IPInformation IPInformation { get; set; }
    }
}
