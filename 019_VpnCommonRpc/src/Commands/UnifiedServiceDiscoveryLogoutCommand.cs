/*
 * Declares an RPC command with no data members of its own.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;

namespace Vpn.Common.Rpc.Commands
{
    [DataContract]
    public sealed class UnifiedServiceDiscoveryLogoutCommand : Command
    {
    }
}
