/*
 * Supplies read-only operating system version and description strings to tracking code.
 */
namespace Vpn.Common.Sdk.Tracking
{
	public interface IEnvironmentInfoProvider
	{
		string OSVersion { get; }

		string OSDescription { get; }
	}
}
