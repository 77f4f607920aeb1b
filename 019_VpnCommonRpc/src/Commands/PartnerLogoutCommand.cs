/*
 * Declares a serializable RPC command with no data of its own.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;

namespace Vpn.Common.Rpc.Commands
{
    [DataContract]
    public sealed class PartnerLogoutCommand : Command
    {
        public PartnerLogoutCommand ( ) { }
    }
}
