using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
namespace DaldaTro.Resources.Convertors
{
    /// <summary>
    /// This Convetor use for Change TextBox border color when user click Activate option
    /// </summary>
    public class TextBoxBoolToErrorBrushConverter : IValueConverter
    {
        /// <summary>
        /// TrueBrush use for TextBox when user press Activate Button but does not fill any text box after press Activate validation show 
        /// </summary>
        SolidColorBrush TrueBrush;

        /// <summary>
        /// FalseBrush use for TextBox when user press Activate Button but does fill the Text after press Activate But does not valid after press valid this text box get 
        /// </summary>
        SolidColorBrush FalseBrush;

        /// <summary>
        /// This Constructor for trun the color
        /// </summary>
        public TextBoxBoolToErrorBrushConverter()
        {
            // Both brushes get the same colour, so true, false and non-bool input all look alike
            // until one of them is changed.
            TrueBrush = GetBrushFromHex("#F85050");
            FalseBrush = GetBrushFromHex("#F85050");
        }
        /// <summary>
        /// method is used to convert value to solidColer Brush
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool isErrorOrWarning = (bool)value;
                if (!isErrorOrWarning)
                    return FalseBrush;
                else
                    return TrueBrush;
            }
            else
            {
                // A null or non-bool value gets the same brush as true.
                return TrueBrush;
            }

        }
        /// <summary>
        /// This method is using for back convertor
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// private method for convert Hex to Brush
        /// </summary>
        private SolidColorBrush GetBrushFromHex(string hexColor)
        {
            // Takes RRGGBB or AARRGGBB, with or without a leading '#'. For example "#F85050" gives
            // alpha 255, red 0xF8=248, green 0x50=80, blue 0x50=80.
            hexColor = hexColor.Replace("#", string.Empty);
            byte a = (byte)(255);
            // These three reads run before the length check, so a string shorter than six digits
            // throws here even when it was meant to be eight digits long.
            byte r = (byte)(byte.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber));
            byte g = (byte)(byte.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber));
            byte b = (byte)(byte.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
            if (hexColor.Length == 8)
            {
                // For eight digits the first pair is alpha, so every channel is read again shifted
                // by two characters.
                a = (byte)(byte.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber));
                r = (byte)(byte.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber));
                g = (byte)(byte.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber));
                b = (byte)(byte.Parse(hexColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber));
            }
            return new SolidColorBrush(Color.FromArgb(a, r, g, b));
        }
    }
}
