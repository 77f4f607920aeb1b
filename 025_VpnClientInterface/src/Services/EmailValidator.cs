/*
 * Checks an email string by parsing it with MailAddress. Any parse exception, including the one
 * for null, yields false.
 */
using System.Net.Mail;

namespace Vpn.Client.Interface.Services
{
    public static class EmailValidator
    {
        public static bool IsValidEmail(string email)
        {
            try
            {
                var address = new MailAddress(email);
                return address.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
