/*
 * Tracks PayPal and card payments; both take a SKU, an error and a trial flag, PayPal adds a
 * result Uri, and card adds the PaymentCard and PurchaseReceipt.
 */
using System;
using Foundation.Common.Rpc.Subscription;

namespace Vpn.Client.Services.Tracking.Purchase
{
    public interface IPaymentTrackingService
    {
        void TrackPayPalPayment(string sku, string error, bool isInTrialMode, Uri resultUrl);
        void TrackCardPayment(string sku, string error, bool isInTrialMode, PaymentCard paymentCard, PurchaseReceipt result);
    }
}
