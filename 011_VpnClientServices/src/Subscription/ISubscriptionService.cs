/*
 * Events report product-list changes, subscription changes and update requests, while properties
 * expose the current products, SubscriptionInfo and BundleConfig. The two Update methods return
 * plain Tasks, whereas SubmitPayment and QuerySubscriptionConfiguration return their results.
 */
namespace Vpn.Client.Services.Subscription
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Foundation.Common;
    using Foundation.Common.Rpc.Subscription;

    public interface ISubscriptionService
    {
        event ValueEventHandler<IReadOnlyCollection<ProductInfo>> AvailableProductsChanged;

        event EventHandler<SubscriptionChangedEventArgs> SubscriptionInfoChanged;

        event EventHandler SubscriptionInfoUpdateRequested;

        IReadOnlyCollection<ProductInfo> AvailableProducts { get; }

        SubscriptionInfo SubscriptionInfo { get; }

        BundleConfig BundleConfig { get; }

        Task UpdateSubscriptionConfiguration();

        Task UpdateSubscriptionInfo();

        /// <summary>
        /// Takes a plan identifier string plus PaymentDetails and yields a PurchaseReceipt.
        /// </summary>
        Task<PurchaseReceipt> SubmitPayment(string plan, PaymentDetails details);

        Task<SubscriptionConfiguration> QuerySubscriptionConfiguration();
    }
}
