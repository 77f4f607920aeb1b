/*
 * Checks card numbers typed into a WPF binding in two ways. The number's prefix and length must
 * fit one entry of a fixed table, and its digits must pass the Luhn checksum. Validate runs both
 * checks and gives one error message for any failure. The public IsLengthDoesNotExceedLimit uses
 * the same table to judge a partly typed number. It only checks that the number is not already too
 * long for its matched prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using Foundation.Annotations;
using Foundation.Common.Extensions;

namespace Vpn.Client.Interface.Behavior.Validation
{
    public class CardNumberValidationRule : ValidationRule
    {
        /// <summary>
        /// Each entry pairs a list of prefixes with a list of allowed lengths. Either side may be a
        /// single value or an inclusive "a-b" range. Order matters to IsLengthDoesNotExceedLimit,
        /// which uses only the first entry with a matching prefix.
        /// </summary>
        private static readonly IList<(IEnumerable<string> CardPrefixes, IEnumerable<string> CardNumberLengths)> CardTypesValidationParameters =
            new List<(IEnumerable<string> CardPrefixes, IEnumerable<string> CardNumberLengths)>
            {
                (new[] {"4532", "4556"}, new[] {"13-16"}),
                (new[] {"5103", "5112"}, new[] {"16"}),
                (new[] {"4916"}, new[] {"14", "16", "12-19"}),
                (new[] {"340", "370"}, new[] {"15"}),
                (new[] {"6011"}, new[] {"16"}),
                (new[] {"300-305", "36", "38", "2014"}, new[] { "16" }),
                (new[] {"622126-622925"}, new[] { "16" }),
                (new[] {"504444", "504620", "504645", "504681", "504753", "507889", "508125", "508159", "508164"}, new[] { "16" }),
            };

        /// <summary>
        /// Spaces are removed first. An empty result passes, and any other non-digit character
        /// fails. A digit string whose prefix matches no entry also passes. If a prefix does match,
        /// the first matching entry decides. For example, "4532 1234" becomes "45321234", matches
        /// the first entry, and passes because 8 &lt;= 16.
        /// </summary>
        public static bool IsLengthDoesNotExceedLimit(string number)
        {
            Check.NotNull(number, nameof(number));
            number = number.Replace(" ", string.Empty);

            if (number.IsEmpty())
            {
                return true;
            }

            var isValid = Regex.IsMatch(number, @"^[0-9]+$");
            if (isValid)
            {
                foreach (var (prefixList, lengthRange) in CardTypesValidationParameters)
                {
                    if (prefixList.Any(prefix => IsPrefixMatch(number, prefix)))
                    {
                        // Returns at the first prefix hit, so later entries are never consulted
                        // even if they share a prefix.
                        return lengthRange.Any(l => IsLengthNotExceeded(number.Length, l));
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Unlike the limit check, this needs both a prefix match and an exact length from the same
        /// entry. For example, a 15-digit number starting "340" passes through the "340"/"15"
        /// entry.
        /// </summary>
        private static bool IsNumberValid(string number)
        {
            number = number.Replace(" ", string.Empty);

            foreach (var (prefix, lengthRange) in CardTypesValidationParameters)
            {
                if (prefix.Any(p => IsPrefixMatch(number, p)) &&
                    lengthRange.Any(l => IsLengthCorrect(number.Length, l)))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IsLengthCorrect(int length, string lengthRange)
        {
            return lengthRange.Contains("-") ?
                length >= int.Parse(lengthRange.Split('-')[0], System.Globalization.CultureInfo.InvariantCulture) &&
                length <= int.Parse(lengthRange.Split('-')[1], System.Globalization.CultureInfo.InvariantCulture) :
                length == int.Parse(lengthRange, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// For a range the two bounds are joined with OR, so a length passes when it is at most
        /// either bound. With the lower bound not above the upper, this means at most the upper
        /// bound: 17 against "13-16" fails.
        /// </summary>
        private static bool IsLengthNotExceeded(int length, string lengthRange)
        {
            return lengthRange.Contains("-") ?
                length <= int.Parse(lengthRange.Split('-')[0], System.Globalization.CultureInfo.InvariantCulture) ||
                length <= int.Parse(lengthRange.Split('-')[1], System.Globalization.CultureInfo.InvariantCulture) :
                length <= int.Parse(lengthRange, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static bool IsPrefixMatch(string number, string prefix)
        {
            if (!prefix.Contains("-"))
            {
                return number.StartsWith(prefix);
            }

            var (startPrefixRange, endPrefixRange) = ParsePrefixRange(prefix);
            return IsPrefixInRange(number, startPrefixRange, endPrefixRange);
        }

        private static (int startPrefixRange, int endPrefixRange) ParsePrefixRange(string prefixRange)
        {
            var parts = prefixRange.Split('-');
            return (int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Compares the number's leading digits, taken as many as the range bounds have, against
        /// the range numerically. For example, with "622126-622925" the number "6221501234567890"
        /// yields 622150, which is in range. Numbers shorter than the bounds never match.
        /// </summary>
        private static bool IsPrefixInRange(string number, int rangeStart, int rangeEnd)
        {
            var prefixLength = rangeStart.ToString(CultureInfo.InvariantCulture).Length;
            var rangeLength = rangeEnd.ToString(CultureInfo.InvariantCulture).Length;
            Check.Condition(() => prefixLength == rangeLength, "prefixRange", "The lengths of the start and end of the prefix range must be equal.");
            if (number.Length < prefixLength)
            {
                return false;
            }

            var numberPrefixString = number.Substring(0, prefixLength);
            if (!int.TryParse(numberPrefixString, out var numberPrefix))
            {
                return false;
            }
            return (numberPrefix >= rangeStart) && (numberPrefix <= rangeEnd);
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var s = value as string;
            // A non-string value becomes null through the as cast and fails here. The table check
            // runs before the checksum.
            if (string.IsNullOrWhiteSpace(s) || !IsNumberValid(s) || !IsValid(s))
            {
                return new ValidationResult(false, "Not valid Card Number");
            }

            return ValidationResult.ValidResult;
        }

        /// <summary>
        /// Luhn checksum over the digits only. Working from the right, every second digit is
        /// doubled, with 9 subtracted when the result exceeds 9. For example, "79927398713" sums to
        /// 70, so it is valid.
        /// </summary>
        private static bool IsValid(string number)
        {
            var notNumberRegex = new Regex(@"[^\d]");
            number = notNumberRegex.Replace(number, string.Empty);
            var sum = 0;
            var isOddDigit = false;
            for (var i = number.Length - 1; i >= 0; i--)
            {
                var digit = number[i] - '0';
                if (isOddDigit)
                {
                    digit = digit * 2;
                    if (digit > 9)
                    {
                        digit = digit - 9;
                    }
                }

                sum += digit;
                isOddDigit = !isOddDigit;
            }

            return sum % 10 == 0;
        }
    }
}
