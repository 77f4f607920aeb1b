/*
 * A string counts as an email only if MailAddress parses it to exactly the same address; any parse
 * exception returns false.
 */
using System.Net.Mail;

namespace ZenneBex.Executable.ViewModels.Dialogs
{
	internal static class EmailValidator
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
