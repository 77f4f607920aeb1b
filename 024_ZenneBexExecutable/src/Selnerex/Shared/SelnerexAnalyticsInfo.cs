/*
 * Supplies a fixed analytics tracking identifier through the IAnalyticsInfo contract.
 */
using Vpn.Common.Sdk.Analytics;

namespace Selnerex.Shared
{
    internal sealed class SelnerexAnalyticsInfo : IAnalyticsInfo
    {
        public string TrackingId => "UA-00000000-0";
    }
}
