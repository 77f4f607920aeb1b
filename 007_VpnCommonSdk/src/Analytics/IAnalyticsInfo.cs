/*
 * Exposes a single read-only tracking identifier string for analytics code.
 */
namespace Vpn.Common.Sdk.Analytics
{
	public interface IAnalyticsInfo
	{
		string TrackingId { get; }
	}
}
