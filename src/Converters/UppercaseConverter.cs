/*
 * Uppercases a string for display, and null passes through unchanged. ToUpper uses the current
 * culture, not the culture argument.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TorvoNex.Converters
{
    public class UppercaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-null value that is not a string becomes null through as, so ToUpper throws.
            return value == null ? value : (value as string).ToUpper();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns Unicode-normalized text; the original casing is not restored.
            return (value as string).Normalize();
        }
    }
}
