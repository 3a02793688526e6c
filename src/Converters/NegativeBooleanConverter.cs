using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    /// <summary>
    /// Returns the opposite bool; null counts as false, so it gives true.
    /// </summary>
    public class NegativeBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
