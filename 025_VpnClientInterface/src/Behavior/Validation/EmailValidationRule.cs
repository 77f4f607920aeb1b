/*
 * Validates an optional email address in a WPF binding. An empty or null value passes, and
 * anything else must match a case-insensitive pattern.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Vpn.Client.Interface.Behavior.Validation
{
    public class EmailValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var email = value as string;
            if (string.IsNullOrEmpty(email))
            {
                return ValidationResult.ValidResult;
            }
            if (!TestEmailRegex(email))
            {
                return new ValidationResult(false, "Email is incorrect");
            }
            return ValidationResult.ValidResult;
        }

        private static bool TestEmailRegex(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
            {
                return false;
            }
            
            return Regex.IsMatch(email, @"^([a-z0-9_-]+\.)*[a-z0-9_-]+@[a-z0-9_-]+(\.[a-z0-9_-]+)*\.[a-z]+$",
                RegexOptions.IgnoreCase);
        }
    }
}
