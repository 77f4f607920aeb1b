/*
 * An assembly-internal contract that raises BandwidthReset, an event carrying no payload data.
 */
using System;

namespace Vpn.Client.Services.Bandwidth
{
    interface IBandwidthResetWatcher
    {
        event EventHandler BandwidthReset;
    }
}
