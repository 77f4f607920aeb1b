/*
 * Converts a bool to a Visibility and back for WPF bindings, inverted by default so true hides the
 * element and false shows it. Both target values can be changed through the properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DaldaTro.Diagnostics.Resources.Convertors
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class InverseBooleanVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Defaults give the inverse mapping: true becomes Collapsed and false becomes Visible.
        /// </summary>
        public InverseBooleanVisibilityConverter()
        {
            TrueValue = Visibility.Collapsed;
            FalseValue = Visibility.Visible;
        }

        public Visibility TrueValue { get; set; }

        public Visibility FalseValue { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null or any non-bool value throws here, so a binding must supply a real bool. For
            // null the message shows an empty type name.
            if (!(value is bool))
                throw new ArgumentException("The value should be of type bool. Invalid type : " + value?.GetType());

            return (bool)value ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // TrueValue is tested first, so if both properties hold the same Visibility, that
            // value always converts back to true.
            if (Equals(value, TrueValue))
                return true;

            if (Equals(value, FalseValue))
                return false;

            throw new ArgumentException("Incorrect data for the value, it cannot be converted back.");
        }
    }
}
