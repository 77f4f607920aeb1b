/*
 * Formats a TimeSpan binding value as elapsed time, using a shorter form under an hour and adding
 * a day count from 24 hours on; ProvideValue returns the converter itself so XAML can use it
 * inline.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenneBex.Executable.Converters
{
	internal sealed class ConnectionTimeConverter : MarkupExtension, IValueConverter
	{
		public override object ProvideValue(IServiceProvider serviceProvider)
			=> this;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Non-TimeSpan values and the infinite timeout give UnsetValue, so the binding uses
			// its fallback.
			if (!(value is TimeSpan time) || time == Timeout.InfiniteTimeSpan)
			{
				return DependencyProperty.UnsetValue;
			}

			if (time < TimeSpan.Zero)
				time = TimeSpan.Zero;

			if (time.TotalHours < 1)
				return time.ToString(@"mm\:ss", CultureInfo.InvariantCulture);
					
			// For 26h 3m 4s, days is 1 and the result is "1 day 02:03:04", because hh holds only
			// the hours left after whole days.
			var days = (int) time.TotalDays;
			if (days < 1)
				return time.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);

			var dayWord = days == 1 ? @"day" : @"days";
			return $"{days} {dayWord} {time:hh\\:mm\\:ss}";
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			=> throw new NotImplementedException();
	}
}
