/*
 * Turns a bound byte array into a frozen bitmap for WPF image bindings, and returns the unset
 * marker when there are no bytes so the binding's fallback value is shown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using JetBrains.Annotations;

namespace Vpn.Client.Interface.Converters
{
    [ValueConversion(typeof(byte[]), typeof(ImageSource))]
    public class BytesToImageConverter : IValueConverter
    {
        [CanBeNull]
        private static ImageSource FromBytes([CanBeNull] byte[] imageBytes)
        {
            // Null or zero-length input yields no image instead of attempting a decode.
            if (imageBytes == null || imageBytes.Length == 0) return null;
            var result = new BitmapImage();
            using (var stream = new MemoryStream(imageBytes))
            {
                result.BeginInit();
                result.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad makes the decoder read all the pixels during EndInit, which is why the
                // stream can be disposed as soon as the using block ends.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();
            }

            // A frozen image is read-only and can be used from threads other than the one that
            // created it.
            result.Freeze();
            return result;
        }

        public object Convert([CanBeNull] object value, [CanBeNull] [UsedImplicitly] Type targetType, [CanBeNull] object parameter, [CanBeNull] [UsedImplicitly] CultureInfo culture)
        {
            // Values that are not byte arrays become null through "as" and so also end up as
            // UnsetValue.
            return FromBytes(value as byte[]) ?? DependencyProperty.UnsetValue;
        }

        public object ConvertBack([CanBeNull] [UsedImplicitly] object value, [CanBeNull]  [UsedImplicitly] Type targetType, [CanBeNull] [UsedImplicitly] object parameter, [CanBeNull] [UsedImplicitly] CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
