using System;
using System.Globalization;
using System.Windows.Data;

namespace DaldaTro.Resources.Convertors
{
    /// <summary>
    /// Joins a group of radio buttons to one enum value: a button is checked while the value equals
    /// its parameter, and checking it writes the parameter back; unchecking writes nothing.
    /// </summary>
    public class EnumToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Equals(value, true) ? parameter : Binding.DoNothing;
        }
    }
}
