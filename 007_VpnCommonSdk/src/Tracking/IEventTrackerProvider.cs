/*
 * Exposes an event tracker through a read-only property, visible only inside this assembly.
 */
using Foundation.Tracking;

namespace Vpn.Common.Sdk.Tracking
{
	internal interface IEventTrackerProvider
	{
		IEventTracker Tracker { get; }
	}
}
