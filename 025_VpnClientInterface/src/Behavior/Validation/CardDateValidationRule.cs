/*
 * Validates a card expiry typed as a month and a two-digit year around a slash, such as 07 / 29.
 * Non-string and empty values pass. The text must first match the exact month/year format. Its
 * month and year parts are then split out and checked separately. Finally the date is rejected if
 * its month has fully passed in UTC, or if its year lies 25 or more years ahead.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace Vpn.Client.Interface.Behavior.Validation;

public class CardDateValidationRule : ValidationRule
{
    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
        if (value is not string str)
        {
            return ValidationResult.ValidResult;
        }

        if (string.IsNullOrEmpty(str))
        {
            return ValidationResult.ValidResult;
        }

        const string format = "MM /yy";
        const DateTimeStyles styles = DateTimeStyles.AssumeUniversal
            | DateTimeStyles.AllowLeadingWhite
            | DateTimeStyles.AllowTrailingWhite
            | DateTimeStyles.AllowInnerWhite;
        const string monthRegex = "^(0?[1-9]|1[012])$";
        const string yearTwoDigitsRegex = @"^\d{2}$";

        // This parse only checks the shape of the text, and its result is overwritten below.
        if (!DateTime.TryParseExact(str, format, CultureInfo.InvariantCulture, styles, out var parsedDate))
        {
            return new ValidationResult(false, Resource.ValidateTextWrongDate);
        }

        (var month, var year) = GetMonthAndYear(str);
        if (!Regex.IsMatch(month, monthRegex))
        {
            return new ValidationResult(false, Resource.ValidateTextExpiredCreditCard);
        }

        if (!Regex.IsMatch(year, yearTwoDigitsRegex))
        {
            return new ValidationResult(false, Resource.ValidateTextNotTwoDigitsYear);
        }

        try
        {
            // We can check card date validity excluding day, since description indicates last day of selected month as a day
            var isoYear = 2000 + int.Parse(year, CultureInfo.InvariantCulture);
            parsedDate = new DateTime(isoYear, int.Parse(month, CultureInfo.InvariantCulture), 1);
            // For example, 03/24 becomes the first day of that March; adding one month makes the
            // card valid through all of March and expired from the first of April UTC.
            if (parsedDate.AddMonths(1) <= DateTime.UtcNow)
            {
                return new ValidationResult(false, Resource.ValidateTextExpiredCreditCard);
            }

            parsedDate = DateTime.UtcNow;
            parsedDate = parsedDate.AddYears(25);
            var borderYear = parsedDate.Year;
            // The border is the current UTC year plus 25, so with a current year of 2030 any year
            // from 55 upward is rejected.
            if (isoYear >= borderYear)
            {
                return new ValidationResult(false, Resource.ValidateTextWrongDate);
            }
        }
        catch (ArgumentOutOfRangeException)
        {
            return new ValidationResult(false, Resource.ValidateTextWrongDate);
        }

        return ValidationResult.ValidResult;
    }

    private static (string month, string year) GetMonthAndYear(string str)
    {
        // All spaces are removed and the text is split on the slash. The exact parse has already
        // succeeded, so the text holds a slash and both parts exist.
        var splitDate = Regex.Split(str.Replace(" ", string.Empty), @"(?:/)");
        var month = splitDate[0].Trim();
        var year = splitDate[1].Trim();

        return (month, year);
    }
}
