/*
 * Fails null, empty and whitespace-only strings. A non-null value that is not a string makes the
 * cast throw instead of failing validation.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Vpn.Client.Interface.Behavior.Validation
{
    public class NotEmptyValidationRule : ValidationRule
    {
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            if (String.IsNullOrWhiteSpace((String)value))
            {
                return new ValidationResult(false, "Can't be empty");
            }
            return ValidationResult.ValidResult;
        }


    }
}
