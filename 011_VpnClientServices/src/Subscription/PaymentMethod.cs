/*
 * Payment methods with explicit numeric values; None is zero, the default.
 */
namespace Vpn.Client.Services.Subscription
{
    public enum PaymentMethod
    {
        None = 0,
        Paypal = 19,
        PaymentCard = 23,
    }
}
