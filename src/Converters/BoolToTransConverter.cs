using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Opacity for an item that may be unavailable: true gives 1 (opaque), false or null gives 0.5
    /// (faded).
    /// </summary>
    public class BoolToTransConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? 1.0 : 0.5;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is double opacity && opacity >= 1.0;
        }
    }
}
