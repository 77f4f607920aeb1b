/*
 * Picks, from a multi-binding's values, the first one that is neither null nor WPF's unset marker,
 * and reports unset when none qualifies so the binding's fallback applies.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Vpn.Client.Interface.Converters
{
    /// <summary>
    /// Returns the first non-null value
    /// </summary>
    public class AnyNotNullConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // For example, values {UnsetValue, null, "a", "b"} give "a", while an empty array
            // gives UnsetValue.
            return values
                .FirstOrDefault(o => o != DependencyProperty.UnsetValue && o != null)
                ?? DependencyProperty.UnsetValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
