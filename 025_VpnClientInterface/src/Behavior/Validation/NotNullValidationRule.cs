/*
 * Fails only a null value. An empty string passes here, though the error message matches the one
 * NotEmptyValidationRule uses.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Vpn.Client.Interface.Behavior.Validation
{
    public class NotNullValidationRule : ValidationRule
    {
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            if (value == null)
            {
                return new ValidationResult(false, "Can't be empty");
            }

            return ValidationResult.ValidResult;
        }


    }
}
