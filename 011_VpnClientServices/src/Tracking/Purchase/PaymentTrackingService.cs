/*
 * Builds payment telemetry for PayPal and card purchases and sends it through one shared path.
 * Each public method gathers method-specific properties into a dictionary. TrackPayment then adds
 * sku, method id, result status and error details, and posts the event. A call always posts
 * Payment.General, and also posts Payment.Attempt only when the error is null or whitespace.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using Foundation.Annotations;
using Foundation.Common.Rpc.Subscription;
using Foundation.Common.Web;
using Foundation.Tracking;
using Vpn.Client.Services.Subscription;

namespace Vpn.Client.Services.Tracking.Purchase
{
    internal sealed class PaymentTrackingService : IPaymentTrackingService
    {
        private readonly IEventTracker m_tracker;

        public PaymentTrackingService(IEventTracker tracker)
        {
            m_tracker = Check.NotNull(tracker, nameof(tracker));
        }

        public void TrackPayPalPayment(string sku, string error, bool isInTrialMode, System.Uri resultUrl)
        {
            var extraPaymentProperties = new Dictionary<string, object>
            {
                [nameof(isInTrialMode)] = isInTrialMode
            };

            // A payment token is read from the PayPal result URL only when there is no error;
            // resultUrl must then be non-null, since its Query is read.
            if (string.IsNullOrEmpty(error))
            {
                NameValueCollection parsedQueries = UrlUtility.ParseQueryString(resultUrl.Query);
                extraPaymentProperties["paymentToken"] = parsedQueries["paymentToken"];
            }

            TrackPayment(PaymentMethod.Paypal, sku, error, extraPaymentProperties);
        }

        public void TrackCardPayment(string sku, string error, bool isInTrialMode, PaymentCard paymentCard, PurchaseReceipt result)
        {
            var extraPaymentProperties = new Dictionary<string, object>
            {
                ["cardDataQualityDetails"] = ComputeCardDataQualityDetails(sku, paymentCard),
                [nameof(isInTrialMode)] = isInTrialMode
            };

            // A null receipt leaves paymentToken out of the bag.
            if (result != null)
            {
                extraPaymentProperties["paymentToken"] = result.TransactionId;
            }

            TrackPayment(PaymentMethod.PaymentCard, sku, error, extraPaymentProperties);
        }

        /// <summary>
        /// Reports which card fields are filled, never their values, as space-separated name:bool
        /// pairs, e.g. "sku:True ... bin:False"; data must be non-null, while a null BillingAddress
        /// makes all five address flags False.
        /// </summary>
        private static string ComputeCardDataQualityDetails(string sku, PaymentCard data)
        {
            string[] cardDataQualityDetails =
            {
                $"sku:{!string.IsNullOrWhiteSpace(sku)}",
                $"cardHolderName:{true}",
                $"cardholderName:{!string.IsNullOrWhiteSpace(data.CardHolderName)}",
                $"numberLength:{!string.IsNullOrWhiteSpace(data.Number)}",
                $"cscLength:{!string.IsNullOrWhiteSpace(data.Csc)}",
                $"expiryMonth:{true}",
                $"expiryYear:{true}",
                $"address:{ !string.IsNullOrWhiteSpace(data.BillingAddress?.Address) }",
                $"city:{ !string.IsNullOrWhiteSpace(data.BillingAddress?.City) }",
                $"state:{ !string.IsNullOrWhiteSpace(data.BillingAddress?.State) }",
                $"zip:{ !string.IsNullOrWhiteSpace(data.BillingAddress?.Zip) }",
                $"country:{ !string.IsNullOrWhiteSpace(data.BillingAddress?.Country) }",
                $"email:{ !string.IsNullOrWhiteSpace(data.Email) }",
                $"token:{ !string.IsNullOrWhiteSpace(data.StripeToken) }",
                $"bin:{ !string.IsNullOrWhiteSpace(data.Bin)}",
            };

            return string.Join(" ", cardDataQualityDetails);
        }

        private void TrackPayment(PaymentMethod paymentMethod, string sku, string error, IDictionary<string, object> propertyBag)
        {
            bool isSuccess = string.IsNullOrWhiteSpace(error);
            // The caller's bag is copied and the four fixed keys are written after it, so they
            // replace any same-named keys it holds; a null bag starts from empty.
            var parameters = new Dictionary<string, object>(propertyBag ?? ImmutableDictionary<string, object>.Empty)
            {
                ["sku"] = sku,
                ["paymentMethodId"] = (int)paymentMethod,
                ["ResultStatus"] = isSuccess ? 0 : 5,
                ["Details"] = error
            };

            m_tracker.Track("Payment.General", parameters);
            if (isSuccess)
            {
                // Both events carry the same dictionary instance.
                m_tracker.Track("Payment.Attempt", parameters);
            }
        }
    }
}
