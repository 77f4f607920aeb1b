using System.Runtime.Serialization;
using Foundation.Common;
using Foundation.Rpc;

namespace Vpn.Common.Rpc.Commands
{
    /// <summary>
    /// Represents command to disconnect from VPN
    /// </summary>
    /// <seealso cref="VpnManagerApi.Disconnect"/>
    [DataContract]
    public sealed class VpnDisconnectCommand : Command
    {
        /// <summary>
        /// <see cref="VpnManagerApi.Disconnect"/>
        /// </summary>
        [DataMember]
        public Reason Reason { get; init; }
    }
}
