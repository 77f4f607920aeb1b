/*
 * Declares the account calls: status, signup, login, token refresh, logout, several activation
 * routes, email confirmation and identity enrolment. Most calls return a success flag paired with
 * the updated EliteStatus or a string, and the rest return a plain Boolean. LastErrorDescription
 * is the only member that exposes error text.
 */
using System;

namespace DaldaTro.Interfaces.Services
{
    public interface IEliteBackend
    {
        Tuple<Boolean, EliteStatus> Status();

        Tuple<Boolean, EliteStatus> Signup(String User, String Pass);

        Tuple<Boolean, EliteStatus> Login(String User, String Pass);

        Tuple<Boolean, EliteStatus> TokenRefresh(String Token);

        Boolean Logout();

        Tuple<Boolean, EliteStatus> ActivateByLicense(String License);

        Boolean ActivateByEmail(String Email);

        Boolean ActivateBySharedLicense(String Email, String Pass);

        Tuple<Boolean, EliteStatus> ConfirmEmail(String Code);

        String LastErrorDescription();

        String DeviceHash();

        Boolean SetJwtRefresh(String Token);

        Tuple<Boolean, String> IdentityStatus();

        Tuple<Boolean, String> IdentityEnroll(string firstName, string lastName, string email);
    }
}
