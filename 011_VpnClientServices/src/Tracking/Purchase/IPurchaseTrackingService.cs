/*
 * Begins tracking a purchase for a SKU and PaymentMethod, returning a tracking token.
 */
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Tracking.Purchase
{
    public interface IPurchaseTrackingService
    {
        IPurchaseTrackingToken BeginTrackPurchase(string sku, PaymentMethod paymentMethod);
    }
}
