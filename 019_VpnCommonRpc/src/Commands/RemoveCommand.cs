/*
 * Declares an RPC command carrying one file name, set only at initialization.
 */
using System.Runtime.Serialization;

using Foundation.Rpc;

namespace Vpn.Common.Rpc.Commands
{
    [DataContract]
    public sealed class RemoveCommand : Command
    {
        [DataMember]
        public string FileName { get; init; }
    }
}
