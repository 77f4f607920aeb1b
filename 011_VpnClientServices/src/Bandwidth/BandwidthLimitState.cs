/*
 * Enumerates bandwidth limit states; the default zero value is Limited, not Unlimited.
 */
namespace Vpn.Client.Services.Bandwidth
{
    public enum BandwidthLimitState
    {
        Limited,
        Reached50Limit,
        Reached80Limit,
        Reached100Limit,
        Unlimited
    }
}
