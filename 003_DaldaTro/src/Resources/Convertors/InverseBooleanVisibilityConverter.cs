/*
 * Turns a bool into a Visibility the opposite way from the usual mapping: true hides and false
 * shows, and ConvertBack reverses this.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
namespace DaldaTro.Resources.Convertors
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public sealed class InverseBooleanVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Both outputs can be set, for example from XAML, to replace the Collapsed and Visible
        /// defaults.
        /// </summary>
        public Visibility TrueValue { get; set; }
        public Visibility FalseValue { get; set; }

        public InverseBooleanVisibilityConverter()
        {
            TrueValue = Visibility.Collapsed;
            FalseValue = Visibility.Visible;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value throws instead of falling back to a default.
            if (!(value is bool))
                throw new ArgumentException("The value should be of type bool. Invalid type : " + value?.GetType());

            return (bool)value ? TrueValue : FalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If both properties hold the same Visibility, ConvertBack always yields true.
            if (Equals(value, TrueValue))
                return true;

            if (Equals(value, FalseValue))
                return false;

            throw new ArgumentException("Incorrect data for the value, it cannot be converted back.");
        }
    }
}
