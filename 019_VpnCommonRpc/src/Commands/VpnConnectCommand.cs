using System.Runtime.Serialization;
using Foundation.Common;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Commands
{
    /// <summary>
    /// Represents command to connect to VPN
    /// </summary>
    /// <seealso cref="VpnManagerApi.ConnectAsync"/>
    [DataContract]
    public sealed class VpnConnectCommand : Command
    {
        /// <summary>
        /// <see cref="VpnManagerApi.ConnectAsync(string,Foundation.Common.Reason)"/>
        /// </summary>
        [DataMember]
        public Reason Reason { get; init; }

        /// <summary>
        /// <see cref="VpnManagerApi.ConnectAsync(string,Foundation.Common.Reason)"/>
        /// </summary>
        [DataMember]
        public string Location { get; set; }
    }
}
