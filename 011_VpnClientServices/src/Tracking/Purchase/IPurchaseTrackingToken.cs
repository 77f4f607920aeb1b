/*
 * A disposable purchase-tracking token that takes either a receipt or an exception as its result;
 * DismissResponse returns a token, so calls can be chained.
 */
using System;
using Foundation.Common.Rpc.Subscription;

namespace Vpn.Client.Services.Tracking.Purchase
{
    public interface IPurchaseTrackingToken : IDisposable
    {
        void SetPurchaseResult(PurchaseReceipt receipt);

        void SetPurchaseResult(Exception error);

        IPurchaseTrackingToken DismissResponse();
    }
}
