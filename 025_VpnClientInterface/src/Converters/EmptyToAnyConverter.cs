using System;
using System.Collections;
using System.Globalization;
using System.Windows.Data;

namespace Vpn.Client.Interface.Converters
{
    /// <summary>
    /// Converts empty enumerables, empty strings and nulls to specified values.
    /// </summary>
    [ValueConversion(typeof(object), typeof(object))]
    public class EmptyToAnyConverter : IValueConverter
    {
        private object _filled;
        private object _empty;

        /// <summary>
        /// Gets or sets the value to return when the binding is unset, empty or null
        /// </summary>
        public object Empty
        {
            get => _empty;
            set => _empty = value;
        }

        /// <summary>
        /// Gets or sets the value to return when the binding is not null or empty
        /// </summary>
        public object Filled
        {
            get => _filled;
            set => _filled = value;
        }

        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            return !IsEmpty(value) ? Filled : Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// An int of zero counts as empty, so a zero count binds like an empty list; other numeric
        /// types count only when null.
        /// </summary>
        private static bool IsEmpty(object o)
        {
            // Cases are tried in order: string comes before IEnumerable so null and empty strings
            // are both caught there.
            return o switch
            {
                int num         => num == 0,
                string text     => string.IsNullOrEmpty(text),
                IEnumerable enm => !enm.GetEnumerator().MoveNext(),
                _               => o == null
            };
        }
    }
}
