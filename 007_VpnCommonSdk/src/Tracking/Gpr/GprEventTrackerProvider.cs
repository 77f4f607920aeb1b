/*
 * Exposes the injected GprEventTracker through the IEventTrackerProvider interface.
 */
using Foundation.Tracking;

namespace Vpn.Common.Sdk.Tracking.Gpr;

internal sealed class GprEventTrackerProvider : IEventTrackerProvider
{
    private readonly IEventTracker _tracker;

    public GprEventTrackerProvider(GprEventTracker gprEventTracker)
    {
        _tracker = gprEventTracker;
    }

    public IEventTracker Tracker => _tracker;
}
