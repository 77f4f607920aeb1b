/*
 * Maps the RPC connection state onto the client's ConnectionState as an extension method, one to
 * one by name; any other value throws InvalidEnumArgumentException.
 */
using System.ComponentModel;

using Vpn.Common.Rpc;

namespace Vpn.Client.Services.Connection
{
    internal static class ConnectionStateExtensions
    {
        public static ConnectionState ToConnectionState(this Vpn.Common.Rpc.ConnectionState state)
        {
            switch (state)
            {
                case Vpn.Common.Rpc.ConnectionState.Disconnected:
                    return ConnectionState.Disconnected;
                case Vpn.Common.Rpc.ConnectionState.Connected:
                    return ConnectionState.Connected;
                case Vpn.Common.Rpc.ConnectionState.Connecting:
                    return ConnectionState.Connecting;
                case Vpn.Common.Rpc.ConnectionState.Disconnecting:
                    return ConnectionState.Disconnecting;
                default:
                    // The message names the value, e.g. an out-of-range value 7 gives
                    // "Unsupported: 7".
                    throw new InvalidEnumArgumentException(@"Unsupported: " + state);
            }
        }
    }
}
