/*
 * Adds an awaitable Flush method returning a Task to the event tracker contract, for use inside
 * this assembly only.
 */
using System.Threading.Tasks;
using Foundation.Tracking;

namespace Vpn.Common.Sdk.Tracking
{
	internal interface IFlushableEventTracker : IEventTracker
	{
		Task Flush();
	}
}
