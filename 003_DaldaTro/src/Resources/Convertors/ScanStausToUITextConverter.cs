using System;
using System.Globalization;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DaldaTro.Models;
using DaldaTro.Models.AVModels;

namespace DaldaTro.Resources.Convertors
{
    /// <summary>
    /// Shows a title only while a scan is running or paused; every other status, and any value that
    /// is not a ScanStatus, gives an empty string so the text block shows nothing.
    /// </summary>
    public class ScanStausToUITextConverter : IValueConverter
    {
        private readonly ResourceManager _resourceManager;

        public ScanStausToUITextConverter()
        {
            _resourceManager = Properties.Resources.ResourceManager;
        }

        /// <summary>
        /// method is used to convert scan status to UI text
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ScanStatus)
            {
                ScanStatus status = (ScanStatus)value;

                if (status == ScanStatus.Running)
                    return _resourceManager.GetString("Scanning_Process_Title");
                else if (status == ScanStatus.Paused)
                    return _resourceManager.GetString("Scanning_Process_Paused_Title");
            }
            // Any status other than Running or Paused falls through to here as well.
            return string.Empty;
        }

        /// <summary>
        /// This method is using for back convertor
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }

}
