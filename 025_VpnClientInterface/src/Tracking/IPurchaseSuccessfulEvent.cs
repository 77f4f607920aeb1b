/*
 * Tracking event named "purchase_successful" that records where a purchase happened and from what
 * source, plus its transaction id and product SKU.
 */
using Foundation.Tracking;
using Foundation.Tracking.Declarative;

namespace Vpn.Client.Interface.Tracking
{
    [EventMetadata("purchase_successful")]
    public interface IPurchaseSuccessfulEvent : IMetaEvent<IPurchaseSuccessfulEvent>
    {
        string Placement { get; set; }
        string Source { get; set; }
        string TransactionId { get; set; }
        string Sku { get; set; }
    }
}
