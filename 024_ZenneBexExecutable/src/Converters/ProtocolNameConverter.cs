/*
 * Maps protocol identifiers, compared by their string form, to labels that name IKEv2 and its UDP
 * port; like the time converter, it returns itself from ProvideValue so XAML can use it inline.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace ZenneBex.Executable.Converters
{
	internal sealed class ProtocolNameConverter : MarkupExtension, IValueConverter
	{
		public override object ProvideValue(IServiceProvider serviceProvider)
			=> this;

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			switch (value?.ToString())
			{
				case "IKEv2":
					return "IKEv2, UDP 500";
				case "IKEv2_4500":
					return "IKEv2, UDP 4500";
				case "IKEv2_9500":
					return "IKEv2, UDP 9500";
				case "IKEv2_3600":
					return "IKEv2, UDP 3600";

				// Null or unrecognised values return Binding.DoNothing, which leaves the target
				// property unchanged.
				default:
					return Binding.DoNothing;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			=> throw new NotImplementedException();
	}
}
