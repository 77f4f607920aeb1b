using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Vpn.Client.Interface.Converters
{
    /// <summary>
    /// Converter that compares all bound values of a MultiBindung and
    /// returns a custom value depending on the result.
    /// </summary>
    public sealed class EqualsToAnyConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Defaults make the converter return a plain bool when neither result property is set.
        /// </summary>
        private object _equalValue = true;

        private object _notEqualValue = false;

        /// <summary>
        /// Gets or sets the value to return if all objects of a MultiBinding are equal.
        /// </summary>
        public object EqualValue
        {
            get => _equalValue;
            set => _equalValue = value;
        }

        /// <summary>
        /// Gets or sets the value to return if any of the objects of a MultiBinding are not equal.
        /// </summary>
        public object NotEqualValue
        {
            get => _notEqualValue;
            set => _notEqualValue = value;
        }

        /// <summary>
        /// Returning itself lets the converter be declared inline in XAML as a markup extension,
        /// with a new instance per use.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // With no values or a single value there is nothing to compare, so EqualValue is
            // returned.
            if (values != null && values.Length > 1)
            {
                var firstvalue = values[0];
                for (var i = 1; i < values.Length; i++)
                {
                    // Every value is compared to the first with object.Equals; for example 1, 1, 2
                    // stops at the third value and returns NotEqualValue. A boxed int and a boxed
                    // long of the same number are not equal.
                    if (!Equals(firstvalue, values[i])) return NotEqualValue;
                }
            }

            return EqualValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
