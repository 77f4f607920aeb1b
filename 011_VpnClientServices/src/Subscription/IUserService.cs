/*
 * Sign-in status and user type, Free or Premium, are each exposed as a property with a matching
 * change event.
 */
namespace Vpn.Client.Services.Subscription
{
    using Foundation.Common;

    public interface IUserService
    {
        event ValueEventHandler<bool> SignedInChanged;

        event ValueEventHandler<UserType> UserTypeChanged;

        bool SignedIn { get; }

        UserType UserType { get; }
    }
}
