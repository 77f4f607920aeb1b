/*
 * A read-only view of the connection: the current ConnectionState with its change event, the
 * LastConnectionInfo, and a FailedToConnect event carrying ConnectionFailedState.
 */
using Foundation.Common;
using Vpn.Common.Rpc;
using Vpn.Common.Rpc.Queries;

namespace Vpn.Client.Services.Connection
{
    public interface IConnectionStateInfo
    {
        ConnectionState State { get; }

        event ValueEventHandler<ConnectionState> StateChanged;

        LastConnectionInfo LastConnectionInfo { get; }

        event ValueEventHandler<ConnectionFailedState> FailedToConnect;
    }
}
