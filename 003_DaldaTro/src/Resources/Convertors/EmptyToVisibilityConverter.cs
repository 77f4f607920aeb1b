/*
 * Shows an element only when the bound value is null or empty, covering strings and collections.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;

namespace DaldaTro.Resources.Convertors
{
    [ValueConversion(typeof(object), typeof(Visibility))]
    public class EmptyToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return IsEmpty(value) ? Visibility.Visible : Visibility.Collapsed;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// String is tested before IEnumerable because a string is one. ICollection uses Count,
        /// other sequences are read only up to their first item, and any other value, such as 0,
        /// counts as non-empty.
        /// </summary>
        private static bool IsEmpty(object value)
        {
            if (value == null)
                return true;

            if (value is string str)
                return string.IsNullOrEmpty(str);

            if (value is ICollection col)
                return col.Count == 0;

            if (value is IEnumerable enumerable)
                return !enumerable.Cast<object>().Any();

            return false;
        }
    }
}
