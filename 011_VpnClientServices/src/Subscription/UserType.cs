/*
 * Two user types; the default zero value is Free.
 */
namespace Vpn.Client.Services.Subscription
{
    public enum UserType
    {
        Free,
        Premium
    }
}
