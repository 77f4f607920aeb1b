/*
 * Accepts an empty or missing security code and any string of three or more characters. Shorter
 * strings fail.
 */
using System.Globalization;
using System.Windows.Controls;

namespace Vpn.Client.Interface.Behavior.Validation
{
    public class CardSecurityCodeValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var securityCode = value as string;
            if (string.IsNullOrEmpty(securityCode))
            {
                // There is no digit check and no upper length bound.
                return ValidationResult.ValidResult;
            }
            else if (securityCode.Length >= 3)
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, "Not valid Security Code");
        }
    }
}
