/*
 * Raises ManualConnecting with ManualConnectingEventArgs, following the standard EventHandler
 * pattern.
 */
using System;

namespace Vpn.Client.Services.Connection
{
    public interface IConnectionNotify
    {
        event EventHandler<ManualConnectingEventArgs> ManualConnecting;
    }
}
