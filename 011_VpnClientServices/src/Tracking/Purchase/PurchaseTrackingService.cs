/*
 * Records purchase analytics in two events. BeginTrackPurchase returns a token whose constructor
 * immediately tracks a "purchase" event with a fresh id, the sku and the payment method. The
 * caller then gives the token a receipt or an exception. Disposing the token tracks one
 * "purchase-result" event built from a copy of the same base properties, so both events carry the
 * same id. DismissResponse suppresses that second event. Repeated Dispose calls do nothing after
 * the first.
 */
using Foundation.Annotations;
using Foundation.Tracking;
using System;
using System.Collections.Generic;

namespace Vpn.Client.Services.Tracking.Purchase
{
    internal class PurchaseTrackingService : IPurchaseTrackingService
    {
        private readonly IEventTracker _tracker;

        public PurchaseTrackingService(IEventTracker tracker)
        {
            _tracker = Check.NotNull(tracker, nameof(tracker));
        }

        public IPurchaseTrackingToken BeginTrackPurchase(string sku, Subscription.PaymentMethod paymentMethod)
        {
            // The payment method is not checked here. An unsupported value makes the token
            // constructor throw instead.
            Check.NotNull(sku, nameof(sku));

            return new PurchaseTrackingToken(_tracker, sku, paymentMethod);
        }

        private sealed class PurchaseTrackingToken : IPurchaseTrackingToken, IDisposable
        {
            private readonly IEventTracker _eventsTracker;
            private readonly Dictionary<string, object> _baseProperies;

            private Foundation.Common.Rpc.Subscription.PurchaseReceipt? _result;
            private Exception? _exception;
            private bool _requestResponse;
            private bool _disposed;

            public PurchaseTrackingToken(IEventTracker e, string o, Subscription.PaymentMethod p)
            {
                _eventsTracker = e;
                // The result event is wanted by default. Only DismissResponse turns it off.
                _requestResponse = true;

                var purchaseId = Guid.NewGuid();
                // Building these properties calls GetPaymentMethod. If that throws, the
                // constructor fails before any event is tracked.
                _baseProperies = new Dictionary<string, object>
                {
                    { "id", GetId(purchaseId) },
                    { "type", "legacy" },
                    { "sku", o },
                    { "payment_method", GetPaymentMethod(p) }
                };

                _eventsTracker.Track("purchase", _baseProperies);
            }

            private static string GetPaymentMethod(Subscription.PaymentMethod e) =>
                e switch
                {
                    Subscription.PaymentMethod.Paypal => "paypal",
                    Subscription.PaymentMethod.PaymentCard => "card",
                    _ => throw new InvalidOperationException("Unknown payment method."),
                };

            /// <summary>
            /// Formats the guid in its default hyphenated form, adds a dot and a two-digit counter,
            /// and uppercases the result. The only call passes no counter, so the suffix is ".00",
            /// giving for example "&lt;GUID&gt;.00".
            /// </summary>
            private static string GetId(Guid e, int o = 0)
            {
                Check.InRange(ref o, lowerBound: 0, upperBound: 99);
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.{1:00}", e, o).ToUpperInvariant();
            }

            public void Dispose()
            {
                if (_disposed)
                {
                    return;
                }

                // When a receipt was set, it wins over any exception. When neither was set,
                // TrackError runs with a null exception, and the event still has code 999 and a
                // null message.
                if (_requestResponse)
                {
                    if (_result != null)
                    {
                        TrackResult(_result);
                    }
                    else
                    {
                        TrackError(_exception);
                    }
                }
                // The flag is set even when the result event is dismissed, so a later Dispose
                // cannot report afterward.
                _disposed = true;
            }

            public void SetPurchaseResult(Foundation.Common.Rpc.Subscription.PurchaseReceipt e)
            {
                Check.NotNull(e, nameof(e));
                _result = e;
            }

            public void SetPurchaseResult(Exception e)
            {
                Check.NotNull(e, nameof(e));
                _exception = e;
            }

            /// <summary>
            /// Returns the same token so the call can be chained before disposal.
            /// </summary>
            public IPurchaseTrackingToken DismissResponse()
            {
                _requestResponse = false;
                return this;
            }

            private void TrackResult(Foundation.Common.Rpc.Subscription.PurchaseReceipt e)
            {
                // Copying keeps the base dictionary unchanged for the earlier purchase event.
                var properties = new Dictionary<string, object>(_baseProperies);

                bool success = e.Error == Foundation.Common.Rpc.Subscription.PurchaseError.None;
                // A receipt with PurchaseError.None yields code 0 and an empty message. Any other
                // error yields the enum's numeric value and its name.
                int errorCode = success ? 0 : (int)e.Error;
                string errorMessage = success ? string.Empty : e.Error.ToString();
                properties.Add("code", errorCode);
                properties.Add("message", errorMessage);

                // The transaction id is added only on success.
                if (success)
                {
                    properties.Add("adapty_id", e.TransactionId);
                }

                _eventsTracker.Track("purchase-result", properties);
            }

            private void TrackError(Exception e)
            {
                var properties = new Dictionary<string, object>(_baseProperies);
                // The fixed code 999 sets exception results apart from receipt error codes.
                properties.Add("code", 999);
                properties.Add("message", e?.Message);

                _eventsTracker.Track("purchase-result", properties);
            }
        }
    }
}
