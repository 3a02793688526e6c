/*
 * Turns a long flag into an availability label: 1 gives "Tersedia" and any other value "Tidak
 * Tersedia". ConvertBack maps them back to 1 or 0.
 */
using System;
using System.Globalization;
using TorvoNex.Models.PPOB;
using Xamarin.Forms;

namespace TorvoNex.Converters.PPOB
{
    public class ZOToStringConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Value must be a boxed long; a boxed int fails the unboxing cast.
            return (long) value == 1 ? "Tersedia" : "Tidak Tersedia";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Exact, case-sensitive match; any other text gives 0.
            return ((string)value).Equals("Tersedia") ? 1 :0;
        }
    }
}
