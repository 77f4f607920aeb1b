/*
 * Extends ISubscriptionService with SubscriptionConfiguration, which is visible only inside this
 * assembly.
 */
namespace Vpn.Client.Services.Subscription
{
    using Foundation.Common.Rpc.Subscription;

    internal interface ISubscriptionServiceInternal : ISubscriptionService
    {
        SubscriptionConfiguration SubscriptionConfiguration { get; }
    }
}
