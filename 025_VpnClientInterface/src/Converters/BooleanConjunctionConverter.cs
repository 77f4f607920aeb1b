/*
 * Combines a multi-binding's values with a logical AND and returns the result as a boxed bool.
 */
using System;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using System.Windows.Data;

namespace Vpn.Client.Interface.Converters
{
    public sealed class BooleanConjunctionConverter
        : IMultiValueConverter
    {
        public object Convert([NotNull] object[] values, [CanBeNull] Type targetType, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
        {
            // Only values that really are a true bool count, so null, UnsetValue or any non-bool
            // makes the result false; an empty array gives true because All holds when there is
            // nothing to test.
            return values.All(x => x is bool b && b);
        }

        public object[] ConvertBack([CanBeNull] object value, [NotNull] Type[] targetTypes, [CanBeNull] object parameter, [CanBeNull] CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
