/*
 * Publishes client connection changes as an event carrying a boolean value.
 */
using System;
using Foundation.Common;

namespace Foundation.Rpc.Server
{
    public interface IServiceClientCommunicationInfo
    {
        event EventHandler<ValueEventArgs<bool>> ClientConnectionChanged;
    }
}
