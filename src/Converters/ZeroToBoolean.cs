/*
 * Treats a value as zero when its trimmed text form is exactly "0". It returns false for zero and
 * true otherwise, or the reverse when the parameter is "inv".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    public class ZeroToBoolean : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null)
            {
                // With no parameter, a value of 0 gives false, while null or " 5 " gives true.
                return !$"{value}".Trim().Equals("0");
            }

            // Any other string parameter acts like none, and a non-string parameter throws on the
            // cast.
            return ((string) parameter).Equals("inv")
                ? $"{value}".Trim().Equals("0")
                : !$"{value}".Trim().Equals("0");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Always returns 0, whatever the boolean.
            return 0;
        }
    }
}
